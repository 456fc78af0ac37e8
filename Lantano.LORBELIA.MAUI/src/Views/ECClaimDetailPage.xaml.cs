/*
 * Code-behind for the claim detail screen: it passes tapped list rows to the view model's click
 * handlers and runs two popups. The add button puts the edit rights into the shared
 * Global.PopupDictionary and shows a chooser popup. It then opens the edit page for the chosen
 * item type, passing a freshly created record and the current claim's ID. The status button passes
 * the current status ID the same way and sends the picked record to the view model.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using CommunityToolkit.Maui.Core;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage(ECClaimDetailViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    async void ImageButton_Clicked(System.Object sender, System.EventArgs e)
    {
        // Clearing first means the shared dictionary holds only this popup's "Rights" entry, with
        // nothing left over from an earlier popup.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Rights", BindingContext.EditRights);

        // The returned string selects the new item type; any other value, null included, matches
        // no branch and no page opens.
        var result = await PopupService.ShowPopupAsync<PopupNewECClaim, String>(this.Navigation, Global.DismisablePopupOptions);

        if (result.Result == "NewAction")
        {
            // Each new record gets a fresh Guid and IsNew = true. It is handed to its edit page
            // under its type name, together with the claim ID.
            var action = new ECAction
            {
                ID = Guid.NewGuid(),
                IsNew = true
            };

            await NavigationService.ShowPageEx<ECActionEditPage>(BindingContext.Claim.ID, new Dictionary<string, object> { {"ECAction", action} }, true);
        }
        else if (result.Result == "NewRootCause")
        {
            var root = new ECRootCause
            {
                ID = Guid.NewGuid(),
                IsNew = true
            };

            await NavigationService.ShowPageEx<ECRootCauseEditPage>(BindingContext.Claim.ID, new Dictionary<string, object> { {"ECRootCause", root} }, true);
        }
        else if (result.Result == "NewRequest")
        {
            // A new request also starts with status code "N".
            var request = new ECRequest
            {
                ID = Guid.NewGuid(),
                IsNew = true,
                StatusCode = "N"
            };

            await NavigationService.ShowPageEx<ECRequestEditPage>(BindingContext.Claim.ID, new Dictionary<string, object> { {"ECRequest", request} }, true);
        }
        else if (result.Result == "NewCommunication")
        {
            var comm = new ECCommunication
            {
                ID = Guid.NewGuid(),
                IsNew = true,
                DateAndTime = DateTime.Now
            };

            await NavigationService.ShowPageEx<ECCommunicationEditPage>(BindingContext.Claim.ID, new Dictionary<string, object> { {"ECCommunication", comm} }, true);
        }
        else if (result.Result == "NewDocument")
        {
            // No new record is made for documents; the claim's existing DMS collection is passed
            // instead.
            await NavigationService.ShowPageEx<DMSEditPage>(BindingContext.Claim.ID, new Dictionary<string, object> { {"DMSFiles", BindingContext.DMS} }, true);
        }
    }

    /// <summary>
    /// Each tap handler casts the gesture parameter to its row type; the ! only silences the
    /// nullable warning and does not guard against null.
    /// </summary>
    async void OrderRow_Tapped(System.Object sender, TappedEventArgs e)
    {
        await BindingContext.OrderRowClicked((ECOrderRow)e.Parameter!);
    }

    async void RootCause_Tapped(System.Object sender, TappedEventArgs e)
    {
        await BindingContext.RootCauseClicked((ECRootCause)e.Parameter!);
    }

    async void Action_Tapped(System.Object sender, TappedEventArgs e)
    {
        await BindingContext.ActionClicked((ECAction)e.Parameter!);
    }

    async void Request_Tapped(System.Object sender, TappedEventArgs e)
    {
        await BindingContext.RequestClicked((ECRequest)e.Parameter!);
    }

    async void Communication_Tapped(System.Object sender, TappedEventArgs e)
    {
        await BindingContext.CommunicationClicked((ECCommunication)e.Parameter!);
    }

    private async void btnEditStatus_Clicked(object sender, EventArgs e)
    {
        Global.PopupDictionary.Clear();
        // Claim is assumed non-null here; the current status ID reaches the popup through the
        // shared dictionary.
        Global.PopupDictionary.Add("StatusID", BindingContext.Claim!.StatusID);

        var options = Global.DefaultPopupOptions;

        // show EDIT STATUS popup
        var result = await PopupService.ShowPopupAsync<PopupECEditStatusPage, Models.GuidRecord>(Navigation, options);

        // EditStatus gets only a result whose ID is not null.
        if (result.Result?.ID is not null)
        {
            await BindingContext.EditStatus(result.Result!);  // doing the post
        }
    }
}
