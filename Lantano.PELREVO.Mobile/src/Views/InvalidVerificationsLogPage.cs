/*
 * MAUI page with build-time compiled XAML that hands its view model to BasePage.
 */
using Microsoft.Maui.Controls.Xaml;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvalidVerificationsLogPage : BasePage<InvalidVerificationsLogViewModel>
{
	public InvalidVerificationsLogPage(InvalidVerificationsLogViewModel viewModel)
		: base(viewModel)
	{
		// Generated from the XAML, this creates the controls declared there.
		InitializeComponent();
	}
}
