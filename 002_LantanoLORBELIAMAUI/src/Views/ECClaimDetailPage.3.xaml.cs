namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ViewModels.ECClaimDetailViewModel>
{
    //--------------------------------------------------------------------------------------------
 
    private async void btnEditStatus_Clicked(object sender, EventArgs e)
    {
        // The shared dictionary is cleared first so the popup sees only the current claim's
        // status, not keys left by earlier popups.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("StatusID", BindingContext.Claim!.StatusID);

        var options = Global.DefaultPopupOptions;

        // show EDIT STATUS popup
        var result = await PopupService.ShowPopupAsync<PopupECEditStatusPage, Models.GuidRecord>(Navigation, options);

        // A dismissed popup gives no ID, so nothing is posted and the status stays unchanged.
        if (result.Result?.ID is not null)
        {
            await BindingContext.EditStatus(result.Result!);  // doing the post
        }
    }

    //--------------------------------------------------------------------------------------------
}
