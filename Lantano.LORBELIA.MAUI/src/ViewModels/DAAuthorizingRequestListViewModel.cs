/*
 * Shows a paged list of authorizing requests. LoadData fetches list settings, resets pageNo and
 * loads page one, and the list view's load-more command then appends later pages through
 * LoadMoreItems and LoadNextPage. pageNo, compared with ListSettings.PageCount, decides whether
 * loading may continue.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.ViewModels;

#pragma warning disable MVVMTK0034
public partial class DAAuthorizingRequestListViewModel : BaseViewModel
{
    #region fields
    /// <summary>
    /// Pages appended since the last reset; the next request asks for pageNo + 1.
    /// </summary>
    private int pageNo;
    #endregion
    #region methods
    protected override async Task LoadData(bool initializing)
    {
        ApprovalItems.Clear();
        await LORBELIARestApi.CheckAccessibility();
        ListSettings = await LORBELIARestApi.DAAuthorizingRequestGetListSettings();
        pageNo=0;
        ApprovalItems.Clear();
        await LoadNextPage();
    }
    public async Task LoadNextPage()
    {
        // Counts loaded pages only, so a page whose request failed is asked for again.
        var list=await LORBELIARestApi.DAAuthorizingRequestGetList(pageNo + 1);
        pageNo++;
        ApprovalItems.AddRange(list);
    }

    public async Task LoadMoreItems(object obj)
    {
        var listView=obj as SfListView;
        // The finally block clears the loading indicator even when the request fails, and errors
        // are shown rather than rethrown.
        listView!.IsLazyLoading = true;
        try
        {
            await LoadNextPage();
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            listView.IsLazyLoading = false;
        }
    }

    private bool CanLoadMoreItems(object? obj)
    {
        // False only once pageNo exceeds PageCount: with PageCount 3, pageNo 3 still allows a
        // request and pageNo 4 stops it.
        if (ListSettings.PageCount < pageNo)
            return false;
        else
            return true;
    }
    #endregion
    #region commands
    /// <summary>
    /// A new command is built on each read of this property.
    /// </summary>
    public RelayCommand<object> LoadNextPageCommand => new(async (x) => await LoadMoreItems(x!), (x) => CanLoadMoreItems(x));
    [RelayCommand]
    async Task DAApproveRequestClicked(DAAuthorizingRequestShort item)
    {
        await NavigationService.ShowPageEx<DAAuthorizingRequestDetailPage>(item.AuthorizingID, null);
    }
    #endregion
    #region properties
    [ObservableProperty]
    ListSettings listSettings;    
    public ObservableCollection<DAAuthorizingRequestShort> ApprovalItems { get; set; } = [];
    #endregion
} 
#pragma warning restore MVVMTK0034
