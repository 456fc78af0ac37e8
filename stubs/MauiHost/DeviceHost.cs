// Stand-in for a device: boots a MAUI app the way Android's MauiApplication and MainActivity would
// (UI thread and dispatcher, Essentials, the app's MauiProgram, its IApplication and window, the
// dialogs), and hands back a Phone to look at the screen and touch it. Used by the console program and
// by tests. No app logic here.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace MauiHost;

/// <summary>How the phone waits for the app to settle after each touch, and what it hands the app.</summary>
public sealed class DeviceOptions
{
    /// <summary>The UI has settled once it has done nothing for this long.</summary>
    public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

    /// <summary>...or for this long while an async command is still running (e.g. waiting for the server).</summary>
    public TimeSpan BusyQuiet { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>The longest wait.</summary>
    public TimeSpan Cap { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>The push token handed to the app at start (null: none).</summary>
    public string? PushToken { get; set; } = "mauihost-push-token";

    /// <summary>The back end's address this phone was set up with (the apps' "service_site_rest"
    /// preference), so that no call leaves the machine before the user types one (null: none).</summary>
    public string? ServiceSite { get; set; }
}

/// <summary>The host refused a command: no such item, a disabled view, no dialog open, ...</summary>
public sealed class HostException(string message) : InvalidOperationException(message);

public static class DeviceHost
{
    /// <summary>Boots the app of <paramref name="profile"/> with its data (preferences, files) under
    /// <paramref name="dataDir"/>, and waits until its first page has settled.</summary>
    public static Phone Boot(AppProfile profile, string dataDir, DeviceOptions? options = null) =>
        Boot(profile.CreateMauiApp(), dataDir, profile, options);

    /// <summary>Boots the app that <paramref name="create"/> builds (its MauiProgram.CreateMauiApp).</summary>
    public static Phone Boot(Func<MauiApp> create, string dataDir, AppProfile? profile = null, DeviceOptions? options = null)
    {
        profile ??= new AppProfile { Name = "App", MauiProgram = create.Method.DeclaringType?.AssemblyQualifiedName ?? "" };
        UiThread.Instance.ForgetAsyncOperations();
        // A new phone: what apps booted earlier in this process registered for messages is gone with them.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
        var phone = new Phone(UiThread.Instance, Path.GetFullPath(dataDir), profile, options ?? new DeviceOptions());
        phone.Start(create);
        return phone;
    }
}

/// <summary>A booted app on the stand-in phone: its window and pages, what the screen shows, and the
/// user's touches. Every touch runs on the UI thread and then waits until the app has settled.</summary>
public sealed class Phone : IDisposable
{
    readonly UiThread ui;
    readonly DeviceOptions options;
    readonly Screen screen = new();
    readonly Dialogs dialogs;
    readonly PlatformParts parts;
    readonly object noteGate = new();
    readonly List<string> notes = [];
    readonly List<Exception> errors = [];
    IServiceScope? windowScope;
    EventInfo? toastEvent;
    Delegate? toastHandler;
    List<ScreenItem> shown = [];

    internal Phone(UiThread ui, string dataDir, AppProfile profile, DeviceOptions options)
    {
        this.ui = ui;
        this.options = options;
        DataDir = dataDir;
        Profile = profile;
        dialogs = new Dialogs();
        Files = new FileRequests();
        parts = new PlatformParts(profile, () => Services, Note);
    }

    public AppProfile Profile { get; }
    public string DataDir { get; }
    public MauiApp App { get; private set; } = null!;
    /// <summary>The application's services (application scope).</summary>
    public IServiceProvider Services { get; private set; } = null!;
    public Application Application { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    /// <summary>The page on top: the last modal page, else the current page of the window's navigation.</summary>
    public Page? CurrentPage => ui.Invoke(() => Screen.TopPage(Window), false);
    /// <summary>The alert, action sheet or prompt waiting for an answer, if any.</summary>
    public Dialog? PendingDialog => dialogs.Current;
    /// <summary>The camera, photo or file picker waiting for a file, if any.</summary>
    public string? PendingFileRequest => Files.Current;
    /// <summary>The touchable items of the last Render.</summary>
    public IReadOnlyList<ScreenItem> Items => shown;
    /// <summary>Exceptions the app left unhandled on the UI thread.</summary>
    public IReadOnlyList<Exception> Errors { get { lock (noteGate) return errors.ToList(); } }
    public UiThread UiThread => ui;
    internal FileRequests Files { get; }

    void Note(string text)
    {
        lock (noteGate)
            notes.Add(text);
    }

    /// <summary>What happened outside the page since the last call: toasts, clipboard, e-mail, dialer,
    /// launcher, scanner and background task reports, unhandled exceptions.</summary>
    public IReadOnlyList<string> TakeNotes()
    {
        lock (noteGate)
        {
            var taken = notes.ToList();
            notes.Clear();
            return taken;
        }
    }

    void OnUnhandled(Exception e)
    {
        lock (noteGate)
            errors.Add(e);
        var lines = e.ToString().Split('\n').Take(12).Select(l => l.TrimEnd('\r'));
        Note("unhandled exception: " + string.Join(Environment.NewLine + "    ", lines));
    }

    // Start --------------------------------------------------------------------------------------

    internal void Start(Func<MauiApp> create)
    {
        Directory.CreateDirectory(DataDir);
        ui.UnhandledException += OnUnhandled;
        try
        {
            ui.Invoke(() => Launch(create));
        }
        catch
        {
            ui.UnhandledException -= OnUnhandled;
            throw;
        }
        Settle();
    }

    /// <summary>On the UI thread: what MauiApplication.OnCreate and MainActivity.OnCreate do.</summary>
    void Launch(Func<MauiApp> create)
    {
        DispatcherProvider.SetCurrent(ui);
        Essentials.Install(DataDir, Profile.Name, Note, Files, ui);
        if (options.ServiceSite is { } site && !Microsoft.Maui.Storage.Preferences.Default.ContainsKey("service_site_rest"))
            Microsoft.Maui.Storage.Preferences.Default.Set("service_site_rest", site);
        HookToast();
        parts.PointScannerImportFolder(DataDir);
        if (options.PushToken is { } pushToken)
            parts.StorePushToken(pushToken);

        App = create();

        // Application scope, IPlatformApplication.Current, the IApplication and its handler.
        var rootContext = new HostMauiContext(App.Services);
        var applicationContext = MakeApplicationScope(rootContext);
        Services = applicationContext.Services;
        var application = Services.GetRequiredService<IApplication>();
        IPlatformApplication.Current = new HostPlatformApplication(Services, application);
        Application = (Application)application;
        Application.Handler = new HostHandler(applicationContext);

        // Window scope with the dialog services, then the window through the app's CreateWindow.
        windowScope = Services.CreateScope();
        var windowServices = new WindowServices(windowScope.ServiceProvider);
        windowServices.AddKeyed<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", dialogs.Alert);
        windowServices.AddKeyed<Func<Page, ActionSheetArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayActionSheet", dialogs.ActionSheet);
        windowServices.AddKeyed<Func<Page, PromptArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayPrompt", dialogs.Prompt);
        _ = windowScope.ServiceProvider.GetService<IDispatcher>();
        var windowContext = new HostMauiContext(windowServices);

        Window = (Window)application.CreateWindow(new ActivationState(windowContext));
        Window.DescendantAdded += (_, e) => { if (e.Element is Page page) page.IsPlatformEnabled = true; };
        Window.Handler = new HostHandler(windowContext);
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Window)!;
        var subscribe = alertManager.GetType().GetMethod("Subscribe", BindingFlags.Public | BindingFlags.Instance, System.Type.EmptyTypes)!;
        subscribe.Invoke(alertManager, null);
        // MAUI drops the alert subscription when the window's page is replaced (an app that resets
        // its page, e.g. for a new culture); a phone keeps showing alerts, so subscribe again.
        Window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
                ui.Post(() => subscribe.Invoke(alertManager, null));
        };
        EnablePages();

        IWindow window = Window;
        window.Created();
        window.Activated();

        parts.Register();
        if (options.PushToken is { } token)
            parts.HandOverPushToken(token);
    }

    static IMauiContext MakeApplicationScope(IMauiContext root)
    {
        var make = typeof(IMauiContext).Assembly.GetType("Microsoft.Maui.MauiContextExtensions")
            ?.GetMethod("MakeApplicationScope", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        var scoped = make?.Invoke(null, [root, new object()]) as IMauiContext;
        return scoped ?? root;
    }

    /// <summary>The toolkit's Toast (stand-in) tells who listens what it shows.</summary>
    void HookToast()
    {
        var toast = AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType("CommunityToolkit.Maui.Alerts.Toast", false)).FirstOrDefault(t => t is not null)
            ?? System.Type.GetType("CommunityToolkit.Maui.Alerts.Toast, CommunityToolkit.Maui", false);
        toastEvent = toast?.GetEvent("Shown", BindingFlags.Public | BindingFlags.Static);
        if (toastEvent?.EventHandlerType != typeof(EventHandler<string>))
            return;
        toastHandler = new EventHandler<string>((_, text) => Note($"toast: {text}"));
        toastEvent.AddEventHandler(null, toastHandler);
    }

    /// <summary>A popup or picker page on top waits for the user, like an alert.</summary>
    bool PopupWaits() =>
        Window?.Page?.Navigation.ModalStack.LastOrDefault() is { } top
        && (top.GetType().Name is "PopupPage" or "NullableDateTimePickerPage");

    /// <summary>Shown pages are attached to the platform: their alerts may be shown.</summary>
    bool EnablePages()
    {
        var changed = false;
        void Enable(Element element)
        {
            if (element is Page { IsPlatformEnabled: false } page)
            {
                page.IsPlatformEnabled = true;
                changed = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<Page>())
                Enable(child);
        }
        if (Window?.Page is { } root)
            Enable(root);
        foreach (var modal in Window?.Navigation.ModalStack ?? [])
            Enable(modal);
        return changed;
    }

    // Settling -----------------------------------------------------------------------------------

    /// <summary>Whether the last wait ended with the app settled (false: still busy at the cap).</summary>
    public bool LastSettled { get; private set; } = true;

    /// <summary>Waits until the app has settled (see DeviceOptions); returns false if it was still busy at the cap.</summary>
    public bool Settle()
    {
        var settled = false;
        for (var round = 0; round < 10; round++)
        {
            settled = ui.WaitQuiet(options.Quiet, options.BusyQuiet, options.Cap,
                () => dialogs.Current is not null || Files.Current is not null || ui.Invoke(PopupWaits, false));
            var attached = ui.Invoke(() => EnablePages() | parts.AttachCameras(Screen.TopPage(Window)), false);
            if (!attached)
                break;
        }
        parts.ReportScannerImports();
        LastSettled = settled;
        return settled;
    }

    /// <summary>Runs <paramref name="action"/> on the UI thread, then lets the app settle. What the host
    /// rejects (no such item, disabled, ...) is thrown as a HostException; an exception from the app's own
    /// code is what a crash would be on the device: it is kept in Errors and in the notes.</summary>
    public void Do(Action action)
    {
        ui.Invoke(() =>
        {
            try
            {
                action();
            }
            catch (Exception e) when (Unwrap(e) is not HostException)
            {
                OnUnhandled(Unwrap(e));
            }
        });
        Settle();
    }

    static Exception Unwrap(Exception e) => e is TargetInvocationException { InnerException: { } inner } ? Unwrap(inner) : e;

    /// <summary>Runs <paramref name="func"/> on the UI thread and returns its result (no settling).</summary>
    public T Run<T>(Func<T> func) => ui.Invoke(func);

    public void Run(Action action) => ui.Invoke(action);

    // The screen ---------------------------------------------------------------------------------

    /// <summary>The screen as text, touchable items numbered; a pending dialog or picker is shown below.</summary>
    public string Render()
    {
        var (text, items) = ui.Invoke(() => screen.Render(Window), false);
        shown = items;
        if (dialogs.Current is { } dialog)
            text += Environment.NewLine + dialog;
        if (Files.Current is { } file)
            text += Environment.NewLine + $"+-- {file} is open   answer: file PATH (or just: file, to cancel)";
        return text;
    }

    /// <summary>The item numbered <paramref name="number"/> in the last Render.</summary>
    public ScreenItem Item(int number)
    {
        if (shown.Count == 0)
            Render();
        return shown.FirstOrDefault(i => i.Number == number)
            ?? throw new HostException($"There is no item {number} on the screen.");
    }

    /// <summary>The first item (of a fresh Render) whose text contains <paramref name="text"/> (case-insensitive).</summary>
    public ScreenItem Item(string text)
    {
        Render();
        return shown.FirstOrDefault(i => i.Text.Contains(text, StringComparison.OrdinalIgnoreCase))
            ?? throw new HostException($"Nothing on the screen says \"{text}\".");
    }

    // Touches ------------------------------------------------------------------------------------

    public void Tap(int number) => Tap(Item(number));

    public void Tap(string text) => Tap(Item(text));

    public void Tap(ScreenItem item)
    {
        NoDialog();
        Do(() => Touch.Tap(item));
    }

    /// <summary>Types <paramref name="text"/> into an entry, editor or search bar (then Completed), or sets a
    /// date (yyyy-MM-dd), time (HH:mm), stepper or slider.</summary>
    public void Type(int number, string text) => Type(Item(number), text);

    public void Type(string itemText, string text) => Type(Item(itemText), text);

    public void Type(ScreenItem item, string text)
    {
        NoDialog();
        Do(() => Touch.Type(item, text));
    }

    /// <summary>Picks choice <paramref name="choice"/> (its index, or its text) of a picker.</summary>
    public void Pick(int number, string choice) => Pick(Item(number), choice);

    public void Pick(int number, int index) => Pick(Item(number), index.ToString());

    public void Pick(ScreenItem item, string choice)
    {
        NoDialog();
        Do(() => Touch.Pick(item, choice));
    }

    /// <summary>The back button: cancels an open dialog; else the top page's OnBackButtonPressed, and if it
    /// does not handle it, pops the top modal page or the navigation page.</summary>
    public void Back()
    {
        if (dialogs.Current is { } dialog)
        {
            dialog.TryAnswer(null);
            Settle();
            return;
        }
        if (Files.Current is not null)
        {
            Files.Answer(null);
            Settle();
            return;
        }
        Do(() =>
        {
            var modal = Window.Navigation.ModalStack.LastOrDefault();
            if (modal is not null)
            {
                if (!modal.SendBackButtonPressed())
                    _ = Window.Navigation.PopModalAsync();
                return;
            }
            if (Window.Page is { } page && !page.SendBackButtonPressed())
            {
                var navigation = (Screen.TopPage(Window) ?? page).Navigation;
                if (navigation.NavigationStack.Count > 1)
                    _ = navigation.PopAsync();
                else
                    Note("back at the first page: the app would go to the background");
            }
        });
    }

    /// <summary>The device scanner reads <paramref name="code"/> (PELREVO: DataWedge; LORBELIA: the camera view).</summary>
    public void Scan(string code) => Do(() => parts.Scan(code, Screen.TopPage(Window)));

    /// <summary>Answers the open camera, photo or file picker with a file (null: cancel).</summary>
    public void File(string? path)
    {
        Files.Answer(path);
        Settle();
    }

    /// <summary>Answers the open dialog: alerts "ok", "yes"/"no" (or the button's text); action sheets a
    /// choice's text or number (or cancel); prompts the text (null: cancel).</summary>
    public void Answer(string? answer)
    {
        var dialog = dialogs.Current ?? throw new HostException("No dialog is open.");
        if (dialog.Kind == DialogKind.Prompt && answer is not null && dialog.Cancel is not null
            && string.Equals(answer.Trim(), dialog.Cancel.Trim(), StringComparison.OrdinalIgnoreCase))
            answer = null;
        if (!dialog.TryAnswer(answer))
            throw new HostException($"\"{answer}\" does not answer the {dialog.Kind}.");
        Settle();
    }

    void NoDialog()
    {
        if (dialogs.Current is not null)
            throw new HostException("A dialog is open: answer it first (or back).");
    }

    public void Dispose()
    {
        ui.UnhandledException -= OnUnhandled;
        if (toastEvent is not null && toastHandler is not null)
            toastEvent.RemoveEventHandler(null, toastHandler);
        try
        {
            ui.Invoke(() =>
            {
                parts.Unregister();
                if (Window is IWindow window && Window.IsActivated)
                {
                    window.Deactivated();
                    window.Stopped();
                }
            }, false);
        }
        catch (Exception e)
        {
            Note($"shutdown: {e.Message}");
        }
        windowScope?.Dispose();
        (App as IDisposable)?.Dispose();
    }
}
