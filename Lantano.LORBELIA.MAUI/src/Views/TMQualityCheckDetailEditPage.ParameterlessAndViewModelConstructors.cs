/*
 * Gives this XAML-compiled page two constructors, with or without a view model, and both load the
 * page markup.
 */
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
	public TMQualityCheckDetailEditPage()
	{
		InitializeComponent();
	}
	/// <summary>
	/// The view model is passed to the base page before the markup loads.
	/// </summary>
	public TMQualityCheckDetailEditPage(TMQualityCheckDetailEditViewModel vm) : base(vm)
	{
		InitializeComponent();
	}
}
