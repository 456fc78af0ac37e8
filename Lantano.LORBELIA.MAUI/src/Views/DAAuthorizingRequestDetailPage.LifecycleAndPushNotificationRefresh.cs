/*
 * Part of a page class that shows one delegation authorization request and keeps it current. On
 * appearing it stores the shown request in shared static data, its buttons open approve or reject
 * pages in the default browser, and size changes swap the header layout between landscape and
 * portrait. Push notifications and app resume both lead to RefreshAuthDelegationDetail, which
 * fetches the request again through APIGateway and compares its status with the one held locally.
 * If the status has changed, it shows a toast and an alert and then navigates to the request
 * listing.
 */
using CommunityToolkit.Maui.Layouts;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Layouts;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

#nullable disable

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
    #region Events         
    protected override void OnBaseAppPaused_Handler()
    {
    }
    protected override void OnBaseAppDisappearing_Handler()
    {
    }
    protected override void OnBaseAppResume_Handler()
    {
    }
    protected override void OnBaseAppAppearing()
    {
        Console.WriteLine("*** DAAuthorizingRequestDetlPage:OnBaseAppAppearing ");
        // Sets the shared notification only when none is stored yet, so a notification already
        // stored is never overwritten here.
        if (ViewModel != null && AppStaticData.DAAuthNotification == null)
        {
            AppStaticData.DAAuthNotification = ViewModel.RowNotification;
        }
    }
    void PrepareAnimations()
    {
        DAAuthHistoryListView.RegisterLoadMoreCommand(ViewModel.AuthHistoryClickedCommand, true);
    }
    private void OnDASOpenPDFViewerClicked(object sender, EventArgs e)
    {
        SetPDFViewingToSharePoint();
    }
    private void OnAuthDAApproveButtonClicked(object sender, EventArgs e)
    {
        string uriBaseAddress = CommonUtils.GetEnterpriseServiceUrl();
        // The URL is the enterprise base address plus the approve page path, with the request's
        // NavID as ListID and the stored NAV user name as UserName.
        CommonUtils.OpenDASDocumentInDefaultBrowser(string.Concat(uriBaseAddress, "/DynamicsNAV/Pages/ApproveAuthDelegationJournal.aspx?ListID=", ViewModel.RowNotification.NavID, "&UserName=", Settings.NavUserName));
    }

    private void OnAuthDARejectButtonClicked(object sender, EventArgs e)
    {
        string uriBaseAddress = CommonUtils.GetEnterpriseServiceUrl();
        // Same as the approve handler except for the page name.
        CommonUtils.OpenDASDocumentInDefaultBrowser(string.Concat(uriBaseAddress, "/DynamicsNAV/Pages/RejectAuthDelegationJournal.aspx?ListID=", ViewModel.RowNotification.NavID, "&UserName=", Settings.NavUserName));
    }

    private void OnCheckboxChanged(object sender, CheckedChangedEventArgs e)
    {
        ViewModel.UpdateDAApprovalButton();
    }
    protected override void OnBasePageSizeChanged_Handler(object sender, EventArgs e)
    {
        // Check if Width is greater than Height and Header is set to IconView (Hidden by default). We need to show back the button, else hide it.
        if (this.Width > this.Height)
        {
            // Landscape with the full header view replaces HeaderIconData; landscape with any
            // other header leaves it unchanged.
            if (ViewModel.HeaderIconData.HeaderFullView)
            {
                ViewModel.HeaderIconData = new HeaderIconData(false, true, true);
            }
        }
        else
        {
            // Portrait only changes the header when its icon button is hidden.
            if (ViewModel.HeaderIconData.ShowIconButton == false)
            {
                ViewModel.HeaderIconData = new HeaderIconData(false, false, true);
            }
        }
        Console.WriteLine("*** DAAuthorizingRequestDetlPage PageSizeChangedWidth:" + this.Width + " PageSizeChangedHeight:" + this.Height);
    }

    #endregion

    #region "FIREBASE NOTIFICATION REEVALUATION HANDLERS"

    public override void FirebaseAuthNotificationAction(string AuthType, string AuthId)
    {

        // Passes the notification's type and id through unchanged; the refresh ignores
        // notifications for other requests.
        RefreshAuthDelegationDetail(AuthType, AuthId);        
    }

    public override void FirebaseCheckForNewNotificationOnAppResume()
    {
        // Resume re-checks the shown request with its own type and id, and does nothing if no
        // request is loaded.
        if(ViewModel.RowNotification != null)
        {
            RefreshAuthDelegationDetail(ViewModel.RowNotification.AuthorizationType, ViewModel.RowNotification.AuthorizationID);            
        }
    }

    #endregion

    # region "FROMCENTERPRISE: DELEGATIONAUTH PUSH NOTIFICATION REEVALUATION"

    public void RefreshAuthDelegationDetail(string AuthType, string AuthId)
    {
        bool pageClosed = false;
        bool OpenDAAuthListingPage = false;

        // Acts only on "DEL-AUTH" notifications whose id equals the shown request's ID; anything
        // else returns without a call.
        if (AuthType == "DEL-AUTH" && AuthId == ViewModel.RowNotification.ID)
        {
            // The detail query wraps the single shown request in a list, together with the current
            // staff id.
            List<DAAuthorizingRequest> daAuthListing = new List<DAAuthorizingRequest>();
            daAuthListing.Add(ViewModel.RowNotification);

            DAAuthorizeDetail lclAuthDelegDetail = new DAAuthorizeDetail();
            lclAuthDelegDetail.StaffID = Settings.StaffId;
            lclAuthDelegDetail.DAAuthorizingRequests = daAuthListing;

            List<DAAuthorizeDetail> DAAuthDetails = APIGateway.GetDAAuthorizingRequestDetails(lclAuthDelegDetail);
            // A null or empty result leaves the page and its flags untouched.
            if (DAAuthDetails != null && DAAuthDetails.Count > 0)
            {
                DAAuthorizingRequest rowNotification = ViewModel.RowNotification;

                foreach (DAAuthorizeDetail rowData in DAAuthDetails)
                {
                    // Only the first request of each returned detail is checked, matched by
                    // AuthorizationID.
                    if (rowNotification.AuthorizationID == rowData.DAAuthorizingRequests[0].AuthorizationID)
                    {
                        rowData.DAAuthorizingRequests[0].AuthorizedPDFLocation = rowNotification.AuthorizedPDFLocation;

                        ViewModel.UpdateDAApprovalButton();

                        // A status equal to the one held locally means no decision yet, so the
                        // page stays open. Any other status is reported as returned and the page
                        // closes.
                        if (rowData.DAAuthorizingRequests[0].AuthorizedStatus == ViewModel.RowNotification.AuthorizedStatus)
                        {
                            break;
                        }
                        else
                        {
                            //AppUtils/Popup: AuthorizationRequest decided
                            pageClosed = true;
                            OpenDAAuthListingPage = true;
                            AppShell.DisplayToastAsync("AuthorizationRequest: " + rowData.DAAuthorizingRequests[0].AuthorizationID + " - DelegationAuthorization: " + rowData.DAAuthorizingRequests[0].DelegationAuthorization + " " + rowData.DAAuthorizingRequests[0].AuthorizedStatus);
                        }

                        // Shown after the toast, for the staff id, type and id of the decided
                        // request.
                        App.Alerts.ShowAlertWithDAFinalization(ViewModel.StaffID, AuthType, AuthId);
                        break;
                    }
                }
            }
            // Both flags are set together, so this navigation runs exactly when a matching row
            // came back with a different status.
            if (pageClosed && OpenDAAuthListingPage)
            {
                CommonUtils.GotoDelegationAuthorizingRequest("");
                OpenDAAuthListingPage = false;
            }
        }        
    }

    #endregion
}
