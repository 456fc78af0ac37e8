/*
 * Page that wires two buttons to its view model: one opens a code-entry popup and forwards the
 * code, the other awaits the view model's Prepare.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;


public partial class OtherMaterialPickingPreparePage : BasePage<OtherMaterialPickingPrepareViewModel>
{
    public OtherMaterialPickingPreparePage(OtherMaterialPickingPrepareViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    async private void EnterCode_Clicked(object sender, EventArgs e)
    {
        var codeResult = await PopupService.ShowPopupAsync<PopupEnterCodePage, Models.EnterCodeParam>(
            Navigation, Global.DefaultPopupOptions);

        // A canceled popup sends nothing, so the view model receives only confirmed codes.
        if (!codeResult.Result.IsCanceled)
        {
            // Wrapping the typed code in a DataWedgeMessage lets manual entry reuse the view
            // model's Receive path.
            BindingContext.Receive(new DataWedgeMessage(codeResult.Result.Code));
        }
    }

    async private void PrepareButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.Prepare();
    }
}
