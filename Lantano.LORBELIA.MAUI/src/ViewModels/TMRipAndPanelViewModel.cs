/*
 * Drives a form for recording a RIP and panel assembly check test, either a new entry or one
 * reopened from a queued background task. Prepare receives the entry and, optionally, its attached
 * files. LoadData then fetches the factory, production orders, operators, test types and results,
 * and re-selects the entry's earlier choices in the fresh lists. Saving does not call the server
 * directly: it queues a BTRipAndPanel in the global background task list, replacing any task the
 * entry came from. Delete drops that queued task and closes the page.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMRipAndPanelViewModel : BaseViewModel
{
    /// <summary>
    /// Filter text used by the last production order fetch. It starts null, so the first
    /// LoadProdOrder call always fetches, because null differs from the empty string.
    /// </summary>
    private string prodOrderFilterOld;
    private bool isSavePending;
    private bool isFilterSet;

    public TMRipAndPanel RipAndPanel { get; set; }
    public string ProdOrderFilter
    {
        get => prodOrderFilter;
        set
        {
            prodOrderFilter = value;
            OnPropertyChanged(nameof(ProdOrderFilter));
            OnPropertyChanged(nameof(ProdOrderFilterLabel));
        }
    }
    /// <summary>
    /// Caption shown next to the filter. A filter of "123" gives "(Filtered by '123')", and an
    /// empty or null filter gives an empty string. The ProdOrderFilter setter refreshes it.
    /// </summary>
    public string ProdOrderFilterLabel
    {
        get
        {
            if (!string.IsNullOrEmpty(ProdOrderFilter))
            {
                return $"(Filtered by '{ProdOrderFilter}')";
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public bool IsFilterSet
    {
        get => isFilterSet;
        set
        {
            isFilterSet = value;
            OnPropertyChanged(nameof(IsFilterSet));
        }
    }
    private string prodOrderFilter = "";
    /// <summary>
    /// Set while a save or delete is running; the setter raises the change itself so bindings
    /// follow.
    /// </summary>
    public bool IsSavePending { get => isSavePending; private set { isSavePending = value; OnPropertyChanged(nameof(IsSavePending)); } }
    public ObservableCollection<GuidRecord> ProdOrderList { get; set; }
    public ObservableCollection<GuidRecord> OperatorList { get; set; }
    public ObservableCollection<StringRecord> TestTypeList { get; set; }
    public ObservableCollection<StringRecord> TestResultList { get; set; }
    public DMSFiles DMS { get; set; }

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        // The "TMRipAndPanel" entry is required, and the indexer throws if it is missing.
        // "DMSFiles" is optional; when it is absent, LoadData creates a new file set.
        RipAndPanel = (TMRipAndPanel)otherParams["TMRipAndPanel"];
        OnPropertyChanged(nameof(RipAndPanel));
        if (otherParams.ContainsKey("DMSFiles"))
        {
            DMS = (DMSFiles)otherParams["DMSFiles"];
            OnPropertyChanged(nameof(DMS));
        }
    }

    protected override async Task LoadData(bool initializing)
    {
        // Accessibility is checked only on reloads, not on the first load.
        if (!initializing)
        {
            await LORBELIARestApi.CheckAccessibility();
        }
        RipAndPanel.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.RIPandPanelAssemblyCheckTest);

        await LoadProdOrder(RipAndPanel.ProdOrder?.ID);
        
        // Each list below is fetched anew, so the entry's selection is found again by ID in the
        // new list, giving the same object the list holds. A choice that is not in the new list,
        // or no choice at all, becomes null.
        var _operatorID = RipAndPanel.Operator?.ID;
        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(RipAndPanel.Factory, (int)TMModules.RIPandPanelAssemblyCheckTest);
        OnPropertyChanged(nameof(OperatorList));
        RipAndPanel.Operator = _operatorID == null ? null : OperatorList.FirstOrDefault(x => x.ID == _operatorID);

        var _testTypeID = RipAndPanel.TestType?.ID;
        TestTypeList = await LORBELIARestApi.TMRIPAndPanelTestTypeGetRecords();
        OnPropertyChanged(nameof(TestTypeList));
        RipAndPanel.TestType = _testTypeID == null ? null : TestTypeList.FirstOrDefault(x => x.ID == _testTypeID);

        var _testResultID = RipAndPanel.TestResult?.ID;
        TestResultList = await LORBELIARestApi.TMRIPAndPanelTestResultGetRecords();
        OnPropertyChanged(nameof(TestResultList));
        RipAndPanel.TestResult = _testResultID == null ? null : TestResultList.FirstOrDefault(x => x.ID == _testResultID);

        // Created only when Prepare supplied no files, so the files of a reopened entry are kept.
        if (DMS == null)
        {
            DMS = new DMSFiles(DMSLoadType.DoNotLoad, null, Guid.Parse("{cfd99d5d-7863-4003-92a3-48fc3dbf5e0c}"), false);
            OnPropertyChanged(nameof(DMS));
        }
        
        OnPropertyChanged(nameof(RipAndPanel));
    }

    public async Task LoadProdOrder(Guid? id)
    {
        // Refetches only when the filter text changed since the last fetch, and a null filter
        // counts as empty. If the filter is unchanged, the list and the selected order stay as
        // they are.
        if (prodOrderFilterOld != (ProdOrderFilter ?? ""))
        {
            prodOrderFilterOld = ProdOrderFilter ?? "";
            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterRAP(RipAndPanel.Factory, prodOrderFilter);
            OnPropertyChanged(nameof(ProdOrderList));
            RipAndPanel.ProdOrder = id == null ? null : ProdOrderList.FirstOrDefault(x => x.ID == id);
            OnPropertyChanged(nameof(RipAndPanel));
        }
    }
    /// <summary>
    /// Asks for confirmation, then removes the queued background task matching this entry's
    /// BackgroundTaskID, if there is one, and closes the page. Nothing is sent to the server here.
    /// </summary>
    public async Task DeleteButtonClicked()
    {
        if (await Utils.DisplayQuestion("Are you sure you want to delete this entry?") == false)
        {
            return;
        }

        IsSavePending = true;
        try
        {
            //remove old background task if it's not the same
            var taskToRemove = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == RipAndPanel.BackgroundTaskID);
            if (taskToRemove != null)
            {
                Global.BackgroundTaskList.Remove(taskToRemove);
            }

            //remove page
            var navigation = App.Current.Windows[0].Page!.Navigation;
            var currentPage = navigation.NavigationStack[navigation.NavigationStack.Count - 1];
            navigation.RemovePage(currentPage);
            await navigation.PopAsync();
        }
        catch (Exception ex)
        {
            // Shows the inner exception's message when there is one, else the exception's own.
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            IsSavePending = false;
        }
    }
    public async Task SaveButtonClicked()
    {
        // Production order, operator and test type are mandatory. The test result is mandatory
        // too, unless the test type ID is "O". For example, type "O" with no result passes, while
        // type "X" with no result is refused.
        if (RipAndPanel.ProdOrder?.ID == null || RipAndPanel.Operator?.ID == null || (RipAndPanel.TestType?.ID == null || (RipAndPanel.TestType?.ID != "O" && RipAndPanel.TestResult?.ID == null)))
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
        }
        else
        {
            IsSavePending = true;

            try
            {
                #region "Background"
                //create sender of background task
                var task = new BTRipAndPanel(Guid.NewGuid(), RipAndPanel, DMS);

                //remove old background task if it's not the same
                if (RipAndPanel.BackgroundTaskID != null)
                {
                    // An entry reopened from the queue has its old task replaced by the new one,
                    // which gets a fresh ID.
                    var taskToRemove = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == RipAndPanel.BackgroundTaskID);
                    if (taskToRemove != null)
                    {
                        Global.BackgroundTaskList.Remove(taskToRemove);
                    }
                }

                //add new background task
                Global.BackgroundTaskList.Add(task);

                //remove page if its background task
                if (RipAndPanel.BackgroundTaskID != null)
                {
                    //remove page
                    var navigation = App.Current.Windows[0].Page!.Navigation;
                    // Takes the top page of the first window's navigation stack, so an entry
                    // reopened from the queue closes its page after being queued again.
                    var currentPage = navigation.NavigationStack[navigation.NavigationStack.Count - 1];

                    navigation.RemovePage(currentPage);
                    await navigation.PopAsync();
                }
                else
                {
                    //reset all
                    RipAndPanel.ProdOrder = null;
                    // A new entry instead has its fields cleared for the next one. Operator and
                    // factory are not reset, so they stay selected.
                    ProdOrderFilter = "";
                    RipAndPanel.TestType = null;
                    RipAndPanel.TestResult = null;
                    RipAndPanel.Description = null;
                    RipAndPanel.BackgroundTaskID = null;
                    DMS.Files.Clear();

                    OnPropertyChanged(nameof(ProdOrderFilter));
                    OnPropertyChanged(nameof(RipAndPanel));
                    OnPropertyChanged(nameof(DMS));
                }
                #endregion
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsSavePending = false;
            }
        }
    }
}
