/*
 * Builds the MAUI app: registers the App class, Syncfusion, the nullable date picker, toolkit
 * popup defaults and fonts, then registers services and passes the built provider to a static
 * resolver.
 */
using CommunityToolkit.Maui;

using Maui.NullableDateTimePicker;

using Microsoft.Extensions.Logging;

using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.ViewModels;
using Lantano.PELREVO.Mobile.Views;

using Syncfusion.Maui.Core.Hosting;

namespace Lantano.PELREVO.Mobile;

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
				// Popups default to centered, and tapping outside them does not close them, so
				// each popup must be closed from its own controls.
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
				// The second argument is the alias that XAML uses to refer to the font file.
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});

		// Singletons share one instance for the app's lifetime, while view models, pages and
		// popups are transient, so each resolve creates a new one.
		builder.Services
			.AddSingleton<INavigationService, NavigationService>()
			.AddSingleton<IKCCLRestApiClient, PELREVORestApiClient>()
			.AddSingleton<IDataWedgeService, DataWedgeService>()

		// adds all descendants of BaseViewModel with 'Transient' dependency scope, for example: services.AddTransient<MyViewModel>()
		.AddTransientAllDescendantsOf<BaseViewModel>()
		.AddTransientAllDescendantsOf<BasePage>()

		// popups
		.AddTransientPopup<PopupAddNewBatchPage>()
		.AddTransientPopup<PopupAddNewPackagePage>()
		.AddTransientPopup<PopupCutterStartPage>()
		.AddTransientPopup<PopupCutterStopPage>()
		.AddTransientPopup<PopupEditPackagePage>()
		.AddTransientPopup<PopupEnterCodePage>()
		.AddTransientPopup<PopupLogUserByBarcodePage>()
		.AddTransientPopup<PopupNotificationIDPage>()
		.AddTransientPopup<PopupReturnPackagePage>();

		var app = builder.Build();
		// This runs after Build because the service provider exists only once Build returns.
		Extensions.UseResolver(app.Services);

		return app;
	}
}
