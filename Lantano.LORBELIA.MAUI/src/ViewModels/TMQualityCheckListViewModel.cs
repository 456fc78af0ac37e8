/*
 * Shows a module's quality checks for the current user as a paged list that grows on demand.
 * LoadData fetches the list settings, resets the page counter and the list, and loads page one.
 * The list view then calls LoadNextPageCommand for further pages while CanLoadMoreItems allows.
 * Tapping an item opens its edit page, and the create command opens the insert page with this
 * module.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class TMQualityCheckListViewModel : BaseViewModel
{
    // --- Private Fields ---
    int module;
    /// <summary>
    /// Number of pages loaded so far; the next request asks for pageNo + 1.
    /// </summary>
    int pageNo;

    /// <summary>
    /// The toolkit generates the ListSettings property from this field; its PageCount limits
    /// further loading.
    /// </summary>
    [ObservableProperty]
    ListSettings listSettings;

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        module = (int)otherParams["Module"];
        OnPropertyChanged(nameof(ModuleName));
    }

    protected override async Task LoadData(bool initializing)
    {
        await LORBELIARestApi.CheckAccessibility();
        ListSettings = await LORBELIARestApi.TMQualityCheckListSettingsByModuleAndUser(module);
        pageNo = 0;
        QualityCheckItems.Clear();
        await LoadNextPage();
    }

    [RelayCommand]
    private async Task QualityCheckClicked(TMQualityCheckShort item)
    {
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            // Uses the item's own module rather than this list's module.
            await NavigationService.ShowPageEx<TMQualityCheckDetailEditPage>(
                Guid.NewGuid(),
                new Dictionary<string, object> { { "TMQualityCheckParams", new TMQualityCheckParams(item.Module, item.ID) } },
                refreshIfShown: true);
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    [RelayCommand]
    private async Task QualityCheckCreateNew()
    {
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            await NavigationService.ShowPageEx<TMQualityCheckDetailInsertPage>(
                Guid.NewGuid(),
                new Dictionary<string, object> { { "Module", module } },
                refreshIfShown: true);
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    public async Task LoadNextPage()
    {
        // Counts loaded pages only, so a page whose request failed is asked for again.
        var items = await LORBELIARestApi.TMQualityCheckGetListByModuleAndUser(module, pageNo + 1);
        pageNo++;
        QualityCheckItems.AddRange(items);
    }

    public async Task LoadMoreItems(object obj)
    {
        var listView = obj as SfListView;
        // IsLazyLoading is set while loading and reset in finally, even when the request fails.
        listView.IsLazyLoading = true;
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

    private bool CanLoadMoreItems(object obj)
    {
        // With PageCount 3 this stays true while pageNo is 0 through 3.
        return ListSettings.PageCount >= pageNo;
    }

    public ObservableCollection<TMQualityCheckShort> QualityCheckItems { get; } = [];

    public string ModuleName => module switch
    {
        (int)TMModules.ProductionControl => "Production Control",
        (int)TMModules.FinalQualityChecklist => "Final Quality Checklist",
        _ => "Additional Control"
    };
    /// <summary>
    /// Each read builds a new command wrapping LoadMoreItems and CanLoadMoreItems.
    /// </summary>
    public RelayCommand<object> LoadNextPageCommand => new(async x => await LoadMoreItems(x), CanLoadMoreItems);
}
