/*
 * Shows a page bound to its view model that asks the user to confirm before leaving and lets a
 * code typed into a popup be passed to the view model.
 */
namespace Lantano.PELREVO.Mobile.Views;

public partial class ViscoseReceiptPage : BasePage<ViewModels.ViscoseReceiptViewModel>
{
    public ViscoseReceiptPage(ViewModels.ViscoseReceiptViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }


    /// <summary>
    /// Leaving is allowed only when the user answers yes to the stop-loading question.
    /// </summary>
    public override async Task<bool> UserCanLeavePage()
    {
        return await Code.Utils.DisplayQuestion(Lantano.PELREVO.Mobile.Resources.AppRes.StopLoadingBatchQuestion);
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, Models.EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A cancelled popup sends nothing; otherwise the typed code reaches the view model wrapped
        // in a DataWedgeMessage.
        if (!result.Result.IsCanceled)
            BindingContext.Receive(new Messages.DataWedgeMessage(result.Result.Code));
    }
}
