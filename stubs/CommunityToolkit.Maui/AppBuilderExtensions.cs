// Stand-in for CommunityToolkit.Maui's UseMauiCommunityToolkit, Options, DefaultPopupSettings and
// AddTransientPopup.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    /// <summary>Registers IPopupService and applies the given options.</summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder, Action<Options>? options = null)
    {
        options?.Invoke(new Options());
        builder.Services.AddSingleton<IPopupService, PopupService>();
        return builder;
    }

    /// <summary>Registers a popup view so IPopupService can create it.</summary>
    public static IServiceCollection AddTransientPopup<TPopupView>(this IServiceCollection services)
        where TPopupView : View
        => services.AddTransient<TPopupView>();
}

public class Options
{
    internal static DefaultPopupSettings PopupDefaults { get; private set; } = new();

    /// <summary>Sets the values a popup gets for the settings it does not set itself.</summary>
    public void SetPopupDefaults(DefaultPopupSettings settings) => PopupDefaults = settings;
}

public record DefaultPopupSettings
{
    public bool CanBeDismissedByTappingOutsideOfPopup { get; init; } = true;
    public LayoutOptions HorizontalOptions { get; init; } = LayoutOptions.Center;
    public LayoutOptions VerticalOptions { get; init; } = LayoutOptions.Center;
    public Thickness Margin { get; init; }
    public Thickness Padding { get; init; }
}
