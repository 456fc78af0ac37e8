// Stand-in for a device: which app the phone runs and which of the app's own hooks the phone's
// platform parts call (the scanner, the background task service, the push token). Only names here,
// found by reflection so that the host builds while an app is still being brought in. No app logic.
using System.Reflection;

namespace MauiHost;

public enum ScannerKind
{
    /// <summary>No scanner.</summary>
    None,
    /// <summary>A Zebra DataWedge scan, sent as the app's DataWedgeMessage while its profile is enabled (PELREVO).</summary>
    DataWedge,
    /// <summary>A barcode seen by the camera view on the top page (LORBELIA).</summary>
    Camera
}

/// <summary>What the host needs to know about an app: its MauiProgram and its platform hooks.</summary>
public sealed class AppProfile
{
    /// <summary>The app's name (AppInfo.Name).</summary>
    public required string Name { get; init; }

    /// <summary>Assembly-qualified name of the class with <c>static MauiApp CreateMauiApp()</c>.</summary>
    public required string MauiProgram { get; init; }

    public ScannerKind Scanner { get; init; }

    /// <summary>DataWedge: the message the scanner's intent becomes (constructor taking the code).</summary>
    public string? ScanMessage { get; init; }

    /// <summary>DataWedge: the class whose (static or service instance) bool IsProfileEnabled gates scans.</summary>
    public string? ScanProfileService { get; init; }

    /// <summary>DataWedge: the app's preference (key) that names the folder DataWedge imports profiles from;
    /// the host points it at "datawedge/autoimport" under its data folder and reports what lands there.</summary>
    public string? ScanImportFolderPreference { get; init; }

    /// <summary>The message on WeakReferenceMessenger.Default that asks the platform to run the background tasks.</summary>
    public string? StartBackgroundTaskMessage { get; init; }

    /// <summary>The message that asks the platform to stop them.</summary>
    public string? StopBackgroundTaskMessage { get; init; }

    /// <summary>"Namespace.Type.Method": the app's own background task processing, run when the start message
    /// comes (static, or an instance from the app's services); void or Task, no parameters.</summary>
    public string? BackgroundTaskRunner { get; init; }

    /// <summary>"Namespace.Type.Method(string)": where the push service hands over its token (once at start).</summary>
    public string? PushTokenMethod { get; init; }

    /// <summary>The app's preference (key) where its platform push service stores the token; the host
    /// stores its token there (before the app starts).</summary>
    public string? PushTokenPreference { get; init; }

    public static AppProfile Lorbelia { get; } = new()
    {
        Name = "LORBELIA",
        MauiProgram = "Lantano.LORBELIA.MAUI.MauiProgram, Lantano.LORBELIA.MAUI",
        Scanner = ScannerKind.Camera,
        StartBackgroundTaskMessage = "Lantano.LORBELIA.MAUI.StartBackgroundTaskMessage, Lantano.LORBELIA.MAUI",
        StopBackgroundTaskMessage = "Lantano.LORBELIA.MAUI.StopBackgroundTaskMessage, Lantano.LORBELIA.MAUI",
        // Android's BackgroundTaskService calls the app's processing; this names it.
        BackgroundTaskRunner = "Lantano.LORBELIA.MAUI.Services.BackgroundTaskService.RunAsync, Lantano.LORBELIA.MAUI",
        PushTokenMethod = "Lantano.LORBELIA.MAUI.Utils.NotificationRefreshToken, Lantano.LORBELIA.MAUI",
    };

    public static AppProfile Pelrevo { get; } = new()
    {
        Name = "PELREVO",
        MauiProgram = "Lantano.PELREVO.Mobile.MauiProgram, Lantano.PELREVO.Mobile",
        Scanner = ScannerKind.DataWedge,
        ScanMessage = "Lantano.PELREVO.Mobile.Messages.DataWedgeMessage, Lantano.PELREVO.Mobile",
        ScanProfileService = "Lantano.PELREVO.Mobile.Services.DataWedgeService, Lantano.PELREVO.Mobile",
        ScanImportFolderPreference = "datawedge_import_folder",
        PushTokenPreference = "cm_token",
    };

    /// <summary>A profile by name ("lorbelia", "pelrevo"), or for an app assembly given by its path (.dll):
    /// its MauiProgram, and the hooks found in it by the same simple names.</summary>
    public static AppProfile Get(string nameOrPath)
    {
        switch (nameOrPath.ToLowerInvariant())
        {
            case "lorbelia": return Lorbelia;
            case "pelrevo": return Pelrevo;
        }
        if (!nameOrPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || !File.Exists(nameOrPath))
            throw new ArgumentException($"Unknown app '{nameOrPath}': use lorbelia, pelrevo or the path of an app's .dll.");

        var assembly = Assembly.LoadFrom(Path.GetFullPath(nameOrPath));
        Type[] types;
        try { types = assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t is not null).ToArray()!; }
        string? Find(string simpleName) => types.FirstOrDefault(t => t.Name == simpleName)?.AssemblyQualifiedName;
        string? Method(string typeName, string method) =>
            types.FirstOrDefault(t => t.Name == typeName && t.GetMethod(method) is not null) is { } t ? $"{t.FullName}.{method}, {assembly.FullName}" : null;

        var program = Find("MauiProgram") ?? throw new ArgumentException($"{nameOrPath} has no MauiProgram class.");
        var scanMessage = Find("DataWedgeMessage");
        return new AppProfile
        {
            Name = assembly.GetName().Name ?? "App",
            MauiProgram = program,
            Scanner = scanMessage is not null ? ScannerKind.DataWedge : ScannerKind.Camera,
            ScanMessage = scanMessage,
            ScanProfileService = Find("DataWedgeService"),
            StartBackgroundTaskMessage = Find("StartBackgroundTaskMessage"),
            StopBackgroundTaskMessage = Find("StopBackgroundTaskMessage"),
            BackgroundTaskRunner = Method("BackgroundTaskService", "RunAsync"),
            PushTokenMethod = Method("Utils", "NotificationRefreshToken"),
        };
    }

    /// <summary>This profile with another scanner.</summary>
    public AppProfile With(ScannerKind scanner) => new()
    {
        Name = Name, MauiProgram = MauiProgram, Scanner = scanner, ScanMessage = ScanMessage,
        ScanProfileService = ScanProfileService, ScanImportFolderPreference = ScanImportFolderPreference,
        StartBackgroundTaskMessage = StartBackgroundTaskMessage,
        StopBackgroundTaskMessage = StopBackgroundTaskMessage, BackgroundTaskRunner = BackgroundTaskRunner,
        PushTokenMethod = PushTokenMethod, PushTokenPreference = PushTokenPreference,
    };

    /// <summary>The app's <c>MauiProgram.CreateMauiApp</c>.</summary>
    public Func<Microsoft.Maui.Hosting.MauiApp> CreateMauiApp()
    {
        var type = Type.GetType(MauiProgram, throwOnError: false)
            ?? throw new InvalidOperationException($"{MauiProgram} is not there: is the app built and referenced?");
        var method = type.GetMethod("CreateMauiApp", BindingFlags.Public | BindingFlags.Static)
            ?? throw new MissingMethodException(type.FullName, "CreateMauiApp");
        return () => (Microsoft.Maui.Hosting.MauiApp)method.Invoke(null, null)!;
    }

    /// <summary>Splits "Namespace.Type.Method, Assembly" into the type and the method name.</summary>
    internal static (Type? Type, string Method) Member(string spec)
    {
        var comma = spec.IndexOf(',');
        var name = comma < 0 ? spec : spec[..comma];
        var assembly = comma < 0 ? "" : spec[comma..];
        var dot = name.LastIndexOf('.');
        return (Type.GetType(name[..dot] + assembly, throwOnError: false), name[(dot + 1)..]);
    }
}
