/*
 * Binds the claim detail page to its view model and picks a reimbursement or refund claim type
 * from the stored refund number.
 */
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage()
    {
        InitializeComponent();
        BindingContext = ViewModel;

        ViewModel.ClaimDict.Add("ClaimType", string.IsNullOrEmpty(Settings.ECEntertainmentRefundNo) ? "Reimbursement" : "Refund");
        ViewModel.ClaimDict.Add("PageType", Constants.WebPage.ECClaimDetail);
        // Reflection reads the ECClaimType property named by the chosen string, so both
        // "Reimbursement" and "Refund" must exist there as properties.
        ViewModel.ClaimType = (string)Constants.ECClaimType.GetType().GetProperty(ViewModel.ClaimDict["ClaimType"]).GetValue(Constants.ECClaimType, null);
    }
}
