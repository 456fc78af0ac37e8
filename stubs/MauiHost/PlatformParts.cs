// Stand-in for a device: the Android parts the apps hand work to — the scanner (Zebra DataWedge, or
// the camera view's barcode detection), the background task service, and the push service's token.
// Each only passes the event to the app's own code, found by the names in the AppProfile. No app logic.
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace MauiHost;

sealed class PlatformParts(AppProfile profile, Func<IServiceProvider> services, Action<string> note)
{
    readonly object recipient = new();

    /// <summary>Android's MainActivity registers for the background task messages; so does the host.</summary>
    public void Register()
    {
        if (profile.StartBackgroundTaskMessage is { } start)
        {
            if (Type.GetType(start, throwOnError: false) is { } type)
                Listen(type, _ => RunBackgroundTasks());
            else
                note($"background tasks: the app has no {start} yet; nothing will start them");
        }
        if (profile.StopBackgroundTaskMessage is { } stop && Type.GetType(stop, throwOnError: false) is { } stopType)
            Listen(stopType, _ => note("background tasks: stop requested"));
    }

    public void Unregister() => WeakReferenceMessenger.Default.UnregisterAll(recipient);

    void Listen(Type messageType, Action<object> handler) =>
        typeof(PlatformParts).GetMethod(nameof(ListenFor), BindingFlags.NonPublic | BindingFlags.Instance)!
            .MakeGenericMethod(messageType).Invoke(this, [handler]);

    void ListenFor<TMessage>(Action<object> handler) where TMessage : class =>
        WeakReferenceMessenger.Default.Register<object, TMessage>(recipient, (_, message) => handler(message));

    /// <summary>What Android's BackgroundTaskService does when started: runs the app's processing.</summary>
    async void RunBackgroundTasks()
    {
        var spec = profile.BackgroundTaskRunner;
        var (type, name) = spec is null ? (null, "") : AppProfile.Member(spec);
        var method = type?.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance, Type.EmptyTypes);
        if (method is null)
        {
            note($"background tasks: start requested; the app has no {spec ?? "runner"} to run them");
            return;
        }
        note("background tasks: started");
        try
        {
            var target = method.IsStatic ? null : ActivatorUtilities.GetServiceOrCreateInstance(services(), type!);
            if (method.Invoke(target, null) is Task task)
                await task;
            note("background tasks: finished");
        }
        catch (Exception e)
        {
            note($"background tasks: failed: {(e is TargetInvocationException { InnerException: { } inner } ? inner : e).Message}");
        }
    }

    /// <summary>Firebase's OnNewToken: hands the app its push token.</summary>
    public void HandOverPushToken(string token)
    {
        if (profile.PushTokenMethod is not { } spec)
            return;
        var (type, name) = AppProfile.Member(spec);
        var method = type?.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, [typeof(string)]);
        if (method is null)
        {
            note($"push token: the app has no {spec} yet");
            return;
        }
        method.Invoke(null, [token]);
    }

    /// <summary>The platform's push service that keeps its token in the app's preference (before the app starts).</summary>
    public void StorePushToken(string token)
    {
        if (profile.PushTokenPreference is { } key)
            Microsoft.Maui.Storage.Preferences.Default.Set(key, token);
    }

    string? importFolder;
    readonly HashSet<string> imported = [];

    /// <summary>DataWedge's auto-import folder is on this device under the data folder; the app's setting
    /// that names it is pointed there (before the app starts).</summary>
    public void PointScannerImportFolder(string dataDir)
    {
        if (profile.ScanImportFolderPreference is not { } key)
            return;
        importFolder = Path.Combine(dataDir, "datawedge", "autoimport");
        Microsoft.Maui.Storage.Preferences.Default.Set(key, importFolder);
    }

    /// <summary>Reports the profiles the app has written to DataWedge's import folder since the last look.</summary>
    public void ReportScannerImports()
    {
        if (importFolder is null || !Directory.Exists(importFolder))
            return;
        foreach (var file in Directory.GetFiles(importFolder).Select(Path.GetFileName).Order())
            if (imported.Add(file!))
                note($"scanner: DataWedge imported profile {file}");
    }

    /// <summary>The device scanner read <paramref name="code"/>.</summary>
    public void Scan(string code, Page? top)
    {
        switch (profile.Scanner)
        {
            case ScannerKind.DataWedge:
                ScanDataWedge(code);
                break;
            case ScannerKind.Camera:
                ScanCamera(code, top);
                break;
            default:
                throw new HostException("This app has no scanner.");
        }
    }

    void ScanDataWedge(string code)
    {
        var messageType = profile.ScanMessage is { } m ? Type.GetType(m, throwOnError: false) : null;
        if (messageType is null)
            throw new HostException($"The app has no {profile.ScanMessage} yet.");
        if (!ProfileEnabled())
        {
            note($"scanner: {code} read, but the app's DataWedge profile is not enabled: nothing sent");
            return;
        }
        var message = Activator.CreateInstance(messageType, code)!;
        typeof(PlatformParts).GetMethod(nameof(Send), BindingFlags.NonPublic | BindingFlags.Static)!
            .MakeGenericMethod(messageType).Invoke(null, [message]);
    }

    static void Send<TMessage>(TMessage message) where TMessage : class => WeakReferenceMessenger.Default.Send(message);

    /// <summary>DataWedgeService.IsProfileEnabled: a static property, or one of the service registered in the app.</summary>
    bool ProfileEnabled()
    {
        if (profile.ScanProfileService is not { } name)
            return true; // the app has no profile to enable
        var type = Type.GetType(name, throwOnError: false);
        var property = type?.GetProperty("IsProfileEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
        if (type is null || property is null)
            return false;
        if (property.GetMethod!.IsStatic)
            return property.GetValue(null) is true;
        var provider = services();
        var instance = provider.GetService(type)
            ?? type.GetInterfaces().Select(provider.GetService).FirstOrDefault(i => i is not null && type.IsInstanceOfType(i));
        return instance is not null && property.GetValue(instance) is true;
    }

    void ScanCamera(string code, Page? top)
    {
        var camera = top is null ? null : Find(top, e => e.GetType().GetMethod("ReportBarcode") is not null);
        if (camera is null)
        {
            note($"scanner: {code} seen, but no camera view is open");
            return;
        }
        var report = camera.GetType().GetMethod("ReportBarcode")!;
        var args = report.GetParameters().Select((p, i) => i == 0 ? code : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        if (report.Invoke(camera, args) is false)
            note($"scanner: {code} seen, but the camera is not detecting barcodes (not started, detection off or another format)");
    }

    /// <summary>Camera views get the device's cameras once shown (Camera.MAUI lists them when it attaches).</summary>
    public bool AttachCameras(Page? top)
    {
        var attached = false;
        if (top is null)
            return false;
        foreach (var view in All(top).Where(e => e.GetType().GetMethod("LoadCameras") is not null))
        {
            if (view.GetType().GetProperty("Cameras")?.GetValue(view) is System.Collections.ICollection { Count: > 0 })
                continue;
            view.GetType().GetMethod("LoadCameras")!.Invoke(view, [new[] { "Back camera" }]);
            attached = true;
        }
        return attached;
    }

    static Element? Find(Element root, Func<Element, bool> match) => All(root).FirstOrDefault(match);

    static IEnumerable<Element> All(Element root)
    {
        yield return root;
        var children = (root as Microsoft.Maui.IVisualTreeElement)?.GetVisualChildren().OfType<Element>() ?? [];
        foreach (var child in children)
            foreach (var e in All(child))
                yield return e;
    }
}
