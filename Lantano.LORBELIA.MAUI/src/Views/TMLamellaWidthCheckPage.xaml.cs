/*
 * Code-behind for the lamella width check page that passes its two events to the view model:
 * picking a wool material variant reloads the width check detail, and Save runs the view model's
 * save.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMLamellaWidthCheckPage : BasePage<TMLamellaWidthCheckViewModel>
{
    public TMLamellaWidthCheckPage(TMLamellaWidthCheckViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void WoolMaterialVariantCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Each variant has its own number of rows to measure.
        await BindingContext.LoadWidthCheckDetail();
    }

    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
