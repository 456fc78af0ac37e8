/*
 * Builds the app. It registers the UI libraries, the popup defaults and the fonts, then the
 * services, and hands the built provider to the resolver before returning it.
 */
using CommunityToolkit.Maui;
using Maui.NullableDateTimePicker;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.Core.Hosting;

namespace Lantano.LORBELIA.MAUI;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureSyncfusionCore()
            .ConfigureNullableDateTimePicker()
            .UseMauiCommunityToolkit(options =>
            {
                // Popups opened without their own options cannot be closed by tapping outside,
                // which is the same rule as Global.DefaultPopupOptions.
                options.SetPopupDefaults(new DefaultPopupSettings
                {
                    CanBeDismissedByTappingOutsideOfPopup = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = 10,
                    Padding = 4
                });
            })
            .ConfigureFonts(fonts =>
            {
                // The second argument is the alias that styles use as FontFamily.
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });

        // The navigation service and the API client are singletons, so every page and view model
        // shares one instance. View models, pages and popups are transient, so each resolution
        // builds a new one, as App does for its start page.
        builder.Services
            .AddSingleton<INavigationService, NavigationService>()
            .AddSingleton<IFABSRestApiClient, FABSRestApiClient>()
            .AddTransientAllDescendantsOf<BaseViewModel>()
            .AddTransientAllDescendantsOf<BasePage>()
            .AddTransientPopup<PopupChangePasswordPage>()
            .AddTransientPopup<PopupECEditStatusPage>()
            .AddTransientPopup<PopupEditQuotationPage>()
            .AddTransientPopup<PopupFilterPage>()
            .AddTransientPopup<PopupNewECClaim>()
            .AddTransientPopup<PopupScanPage>()
            .AddTransientPopup<PopupScanBarcodePage>()
            .AddTransientPopup<PopupReportParamsPage>();

        var app = builder.Build();
        // Pages, view models and models resolve their services through the resolver in their
        // constructors, so it is set before any of them is created.
        Extensions.UseResolver(app.Services);

        return app;
    }
}
