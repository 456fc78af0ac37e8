// Stand-in for a device: the little of MAUI's platform layer the app needs to run — the platform
// application (IPlatformApplication), a handler that carries a MauiContext for the application and the
// window, and the window's service provider with the dialog services. Nothing is drawn. No app logic.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;

namespace MauiHost;

/// <summary>What Android's MauiApplication is to MAUI: the app's services and its IApplication.</summary>
sealed class HostPlatformApplication(IServiceProvider services, IApplication application) : IPlatformApplication
{
    public IServiceProvider Services { get; } = services;
    public IApplication Application { get; } = application;
}

/// <summary>A handler with no platform view: it only ties an element to its MauiContext.</summary>
sealed class HostHandler(IMauiContext context) : IElementHandler
{
    public object? PlatformView { get; } = new();
    public IElement? VirtualView { get; private set; }
    public IMauiContext? MauiContext { get; private set; } = context;

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

    public void SetVirtualView(IElement view) => VirtualView = view;

    public void UpdateValue(string property) { }

    public void Invoke(string command, object? args = null) { }

    public void DisconnectHandler() => VirtualView = null;
}

/// <summary>A MauiContext over a service provider.</summary>
sealed class HostMauiContext(IServiceProvider services) : IMauiContext
{
    public IServiceProvider Services { get; } = services;
    public IMauiHandlersFactory Handlers => Services.GetRequiredService<IMauiHandlersFactory>();
}

/// <summary>The window's services: the window scope, plus keyed services the host adds (the dialogs).</summary>
sealed class WindowServices(IServiceProvider inner) : IServiceProvider, IKeyedServiceProvider
{
    readonly Dictionary<(Type, object), object> keyed = [];

    public void AddKeyed<T>(object key, T service) where T : notnull => keyed[(typeof(T), key)] = service;

    public object? GetService(Type serviceType) => inner.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) =>
        serviceKey is not null && keyed.TryGetValue((serviceType, serviceKey), out var service)
            ? service
            : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey)
            ?? throw new InvalidOperationException($"No keyed service {serviceType} for {serviceKey}.");
}
