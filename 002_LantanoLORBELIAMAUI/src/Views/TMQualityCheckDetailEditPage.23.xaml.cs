using Microsoft.Maui.Handlers;
using Syncfusion.Maui.ImageEditor;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<ViewModels.TMQualityCheckDetailEditViewModel>
{
    /// <summary>
    /// The view model comes in through the constructor and is handed to BasePage, which holds it
    /// for the page.
    /// </summary>
    public TMQualityCheckDetailEditPage(ViewModels.TMQualityCheckDetailEditViewModel vm) : base(vm)
    {
        // Loads the XAML tree. The view model is passed to base first, so compiled bindings see it
        // on first load.
        InitializeComponent();
    }
}
