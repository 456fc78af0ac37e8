// Stand-in for a device: the phone's Essentials services (preferences, app info, clipboard, file
// system, e-mail, SMS, dialer, launcher, camera/photo/file pickers, device info) and the platform
// services MAUI asks DependencyService for (named font sizes, system resources). They are installed
// through Essentials' own internal SetDefault/SetCurrent methods, as each platform does. Whatever the
// app asks the phone to do outside itself is written to the host's notes. No app logic here.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

// The DependencyService platform services below are marked obsolete in MAUI, yet XAML's FontSize="Large"
// and resource look-ups still ask for them.
#pragma warning disable CS0612

namespace MauiHost;

static class Essentials
{
    /// <summary>Installs every service through Essentials' internal setters (reflection).</summary>
    public static void Install(string dataDir, string appName, Action<string> note, FileRequests files, UiThread ui)
    {
        Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataDir, "preferences.json")));
        Set(typeof(AppInfo), "SetCurrent", new HostAppInfo(appName, note));
        Set(typeof(Clipboard), "SetDefault", new HostClipboard(note));
        Set(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataDir));
        Set(typeof(Email), "SetDefault", new HostEmail(note));
        Set(typeof(Sms), "SetDefault", new HostSms(note));
        Set(typeof(PhoneDialer), "SetDefault", new HostDialer(note));
        Set(typeof(Launcher), "SetDefault", new HostLauncher(note));
        Set(typeof(MediaPicker), "SetDefault", new HostMediaPicker(files));
        Set(typeof(FilePicker), "SetDefault", new HostFilePicker(files));
        Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Set(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());

        // What each platform registers with DependencyService: named font sizes (Android's values) and
        // the system resources (none here).
        Microsoft.Maui.Controls.DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new HostFontSizes());
        Microsoft.Maui.Controls.DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.ISystemResourcesProvider>(new HostSystemResources());

        // MainThread on plain net10.0 has no platform part; it gets the UI thread.
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [(Func<bool>)(() => ui.IsOnThread), (Action<Action>)(a => ui.Post(a))]);
    }

    static void Set(Type holder, string method, object implementation)
    {
        var setter = holder.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(holder.FullName, method);
        setter.Invoke(null, [implementation]);
    }
}

/// <summary>Preferences kept in a JSON file: { sharedName: { key: value-as-invariant-text } }.</summary>
sealed class FilePreferences : IPreferences
{
    readonly string path;
    readonly object gate = new();
    readonly Dictionary<string, Dictionary<string, string>> stores;

    public FilePreferences(string path)
    {
        this.path = path;
        stores = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? []
            : [];
    }

    Dictionary<string, string> Store(string? sharedName)
    {
        var name = sharedName ?? "";
        if (!stores.TryGetValue(name, out var store))
            stores[name] = store = [];
        return store;
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var temp = path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(stores, new JsonSerializerOptions { WriteIndented = true }));
        File.Move(temp, path, true);
    }

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (gate)
            return Store(sharedName).ContainsKey(key);
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (gate)
        {
            if (Store(sharedName).Remove(key))
                Save();
        }
    }

    public void Clear(string? sharedName = null)
    {
        lock (gate)
        {
            Store(sharedName).Clear();
            Save();
        }
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (gate)
        {
            // As on the platforms, setting null removes the key.
            if (value is null)
                Store(sharedName).Remove(key);
            else
                Store(sharedName)[key] = ToText(value);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (gate)
        {
            if (!Store(sharedName).TryGetValue(key, out var text))
                return defaultValue;
            try
            {
                return (T)FromText(text, typeof(T));
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
            {
                return defaultValue;
            }
        }
    }

    static string ToText(object value) => value switch
    {
        DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
        DateTimeOffset d => d.ToString("O", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? ""
    };

    static object FromText(string text, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (target == typeof(string))
            return text;
        if (target == typeof(DateTime))
            return DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
        if (target == typeof(DateTimeOffset))
            return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
    }
}

sealed class HostAppInfo(string name, Action<string> note) : IAppInfo
{
    public string PackageName => "host." + name.ToLowerInvariant();
    public string Name => name;
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public string BuildString => "1";
    /// <summary>
    /// ShowSettingsUI only writes a note here, while the real AppInfo opens the app's page in the
    /// system settings.
    /// </summary>
    public void ShowSettingsUI() => note("app settings opened");
    /// <summary>
    /// The theme is fixed at Light here, while the real AppInfo reports the device's current theme
    /// setting.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class HostClipboard(Action<string> note) : IClipboard
{
    /// <summary>
    /// The clipboard text lives only in this field, so other programs cannot see it and it is gone
    /// when the host exits, unlike the system-wide clipboard of a device.
    /// </summary>
    string? text;

    public bool HasText => !string.IsNullOrEmpty(text);

    public Task SetTextAsync(string? value)
    {
        text = value;
        note($"clipboard: {value}");
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string?> GetTextAsync() => Task.FromResult(text);

    public event EventHandler<EventArgs>? ClipboardContentChanged;
}

sealed class HostFileSystem : IFileSystem
{
    public HostFileSystem(string dataDir)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(dataDir, "appdata")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(dataDir, "cache")).FullName;
    }

    public string CacheDirectory { get; }
    public string AppDataDirectory { get; }

    // The app package: files copied next to the host (raw assets), as a package would hold them.
    static string? Find(string filename) =>
        new[] { Path.Combine(AppContext.BaseDirectory, filename), Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", filename) }
            .FirstOrDefault(File.Exists);

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Find(filename) ?? throw new FileNotFoundException("Not in the app package.", filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(Find(filename) is not null);
}

sealed class HostEmail(Action<string> note) : IEmail
{
    public bool IsComposeSupported => true;

    /// <summary>
    /// No mail composer opens and nothing is sent here: the message is only written to a note, and
    /// a null message is shown with no recipients. A device would open its mail app.
    /// </summary>
    public Task ComposeAsync(EmailMessage? message)
    {
        var m = message ?? new EmailMessage();
        var parts = new List<string> { $"to {string.Join(", ", m.To ?? [])}" };
        if (m.Cc is { Count: > 0 }) parts.Add($"cc {string.Join(", ", m.Cc)}");
        if (m.Bcc is { Count: > 0 }) parts.Add($"bcc {string.Join(", ", m.Bcc)}");
        parts.Add($"subject \"{m.Subject}\"");
        parts.Add($"body \"{m.Body}\"");
        if (m.Attachments is { Count: > 0 }) parts.Add($"attachments {string.Join(", ", m.Attachments.Select(a => a.FullPath))}");
        note("e-mail composed: " + string.Join("; ", parts));
        return Task.CompletedTask;
    }
}

sealed class HostSms(Action<string> note) : ISms
{
    public bool IsComposeSupported => true;

    public Task ComposeAsync(SmsMessage? message)
    {
        note($"SMS composed: to {string.Join(", ", message?.Recipients ?? [])}; body \"{message?.Body}\"");
        return Task.CompletedTask;
    }
}

sealed class HostDialer(Action<string> note) : IPhoneDialer
{
    /// <summary>
    /// Always reports support here, whatever the device; Open only writes the number to a note,
    /// where a device would show its dialer.
    /// </summary>
    public bool IsSupported => true;

    public void Open(string number) => note($"dialer opened: {number}");
}

sealed class HostLauncher(Action<string> note) : ILauncher
{
    /// <summary>
    /// Any URI counts as openable here, while the real Launcher checks whether an installed app
    /// handles it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        note($"opened: {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        note($"opened file: {request.File?.FullPath} ({request.Title})");
        return Task.FromResult(true);
    }

    /// <summary>
    /// Always gives true here, where the real TryOpenAsync gives false when no app can open the
    /// URI.
    /// </summary>
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

sealed class HostMediaPicker(FileRequests files) : IMediaPicker
{
    public bool IsCaptureSupported => true;

    public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => files.Request("photo picker", options?.Title);
    public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => files.Request("camera (photo)", options?.Title);
    public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => files.Request("video picker", options?.Title);
    public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => files.Request("camera (video)", options?.Title);

    /// <summary>
    /// Gives at most one file here, while a device's picker lets the user choose several; a
    /// cancelled request gives an empty list.
    /// </summary>
    public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) =>
        await files.Request("photo picker", options?.Title) is { } file ? [file] : [];

    public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) =>
        await files.Request("video picker", options?.Title) is { } file ? [file] : [];
}

sealed class HostFilePicker(FileRequests files) : IFilePicker
{
    public Task<FileResult?> PickAsync(PickOptions? options = null) => files.Request("file picker", options?.PickerTitle);

    public async Task<IEnumerable<FileResult?>> PickMultipleAsync(PickOptions? options = null) =>
        await files.Request("file picker", options?.PickerTitle) is { } file ? [file] : [];
}

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "MauiHost";
    public string Manufacturer => "stand-in";
    public string Name => "MauiHost device";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    /// <summary>
    /// The value is only stored here; a device would also keep its display awake while it is true.
    /// </summary>
    public bool KeepScreenOn { get; set; }
    /// <summary>
    /// A fixed portrait display of 1080 by 2400 at density 2.75, built anew on each read.
    /// </summary>
    public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    /// <summary>
    /// Handlers are dropped, so this event never fires here; the real DeviceDisplay raises it when
    /// the display's size or orientation changes.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

/// <summary>Named font sizes as Android gives them.</summary>
sealed class HostFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        Microsoft.Maui.Controls.NamedSize.Micro => 10,
        Microsoft.Maui.Controls.NamedSize.Small => 14,
        Microsoft.Maui.Controls.NamedSize.Medium => 17,
        Microsoft.Maui.Controls.NamedSize.Large => 22,
        Microsoft.Maui.Controls.NamedSize.Body => 16,
        Microsoft.Maui.Controls.NamedSize.Caption => 12,
        Microsoft.Maui.Controls.NamedSize.Header => 96,
        Microsoft.Maui.Controls.NamedSize.Title => 24,
        Microsoft.Maui.Controls.NamedSize.Subtitle => 16,
        _ => 14
    };
}

/// <summary>The platform's own resources: none.</summary>
sealed class HostSystemResources : Microsoft.Maui.Controls.Internals.ISystemResourcesProvider
{
    public Microsoft.Maui.Controls.Internals.IResourceDictionary GetSystemResources() => new Microsoft.Maui.Controls.ResourceDictionary();
}
