/*
 * Lists claims awaiting approval, reloading the whole collection on each LoadData. Tapping a claim
 * opens its approval detail page.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class ECApproveListViewModel : BaseViewModel
{
    #region methods
    protected override async Task LoadData(bool initializing)
    {
        await LORBELIARestApi.CheckAccessibility();
        ClaimItems = await LORBELIARestApi.ECRequestToApproveGetList();
        OnPropertyChanged(nameof(ClaimItems));
    }

    [RelayCommand]
    async Task ClaimClicked(ECApproveShort item)
    {
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            // The claim's RequestID becomes the id that ECApproveDetailViewModel stores in Prepare
            // and uses to fetch the approval record.
            await NavigationService.ShowPageEx<ECApproveDetailPage>(item.RequestID, null);
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }
    #endregion
    #region properties
    public ObservableCollection<ECApproveShort> ClaimItems { get; set; }
    #endregion

}
