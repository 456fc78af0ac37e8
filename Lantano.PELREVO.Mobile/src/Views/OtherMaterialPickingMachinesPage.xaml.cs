/*
 * Code-behind for a page whose view model is passed in through the constructor and handed to the
 * generic base page before the compiled XAML layout is loaded.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.PELREVO.Mobile.ViewModels;
using Syncfusion.Maui.Buttons;
using Lantano.PELREVO.Mobile.Resources;
using Microsoft.Maui;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OtherMaterialPickingMachinesPage : BasePage<OtherMaterialPickingMachinesViewModel>
{
    public OtherMaterialPickingMachinesPage(OtherMaterialPickingMachinesViewModel viewModel)
        : base(viewModel)
    {
        // Builds the controls declared in the page's XAML, which are compiled at build time.
        InitializeComponent();
    }
}
