// Stand-in for CommunityToolkit.Maui's UseMauiCommunityToolkit, Options and DefaultPopupSettings.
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
