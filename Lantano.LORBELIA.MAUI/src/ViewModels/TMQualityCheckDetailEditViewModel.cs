/*
 * Drives the edit screen for one quality check. Prepare stores the parameters passed under the
 * "TMQualityCheckParams" key, and LoadData then fetches the header, attached files, SQL
 * definitions, detail rows and operators through LORBELIARestApi. Header fields (operator, note,
 * check result) and detail values are saved and cancelled separately, each cancel restoring a
 * snapshot taken at load or at the last save. Each detail value change raises an event that asks
 * the server for refreshed values and ranges, throttled to one request per 500 ms. A locked check
 * makes the refresh methods return early.
 */
using Lantano.LORBELIA.MAUI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMQualityCheckDetailEditViewModel : BaseViewModel
{
    public TMQualityCheck QualityCheck { get; set; } = new TMQualityCheck();

    public ObservableCollection<GuidRecord> OperatorList { get; set; } = new ObservableCollection<GuidRecord>();
    public ObservableCollection<TMQualityCheckDetail> DetailList { get; private set; } = new ObservableCollection<TMQualityCheckDetail>();
    /// <summary>
    /// Timestamp for the RefreshDetails throttle; it starts at construction time, so a refresh
    /// requested within 500 ms of construction goes through the deferred polling path.
    /// </summary>
    private DateTime lastRefresh = DateTime.Now;
    #region Init

    private GuidRecord? lineOperator = null;
    private TMQualityCheckParams parameters = null;

    /// <summary>
    /// Must run before LoadData, which dereferences parameters. The cast throws if the key is
    /// missing or holds another type. Module-dependent bindings are re-notified because they read
    /// parameters.
    /// </summary>
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        parameters = (TMQualityCheckParams)otherParams["TMQualityCheckParams"];
        OnPropertyChanged(nameof(ModuleName));
        OnPropertyChanged(nameof(IsAdditionalControls));
    }

    protected override async Task LoadData(bool initializing)
    {
        // The accessibility check is skipped on the first load and runs first on every reload.
        if (!initializing)
            await LORBELIARestApi.CheckAccessibility();

        QualityCheck = await LORBELIARestApi.TMQualityCheckGet(parameters.ID);
        // Files are loaded by this check's ID. For additional controls the caption is the check
        // set plus the current time, for example "SetA from 14:05:09"; otherwise it is order
        // number and material.
        DMS = new DMSFiles(DMSLoadType.ByParentID, parameters.ID, Guid.Parse("{dc045d83-b937-4cf1-bc3f-68094215c4cc}"), true);
        if (parameters.Module == (int)TMModules.AdditionalControls)
            DMS.BackgroundCaption = QualityCheck.UsedCheckSet + " from " + DateTime.Now.ToString("HH:mm:ss");
        else
            DMS.BackgroundCaption = $"{QualityCheck.ProdOrderNo} - {QualityCheck.Material}";
        OnPropertyChanged(nameof(DMS));

        var sqlList = await LORBELIARestApi.TMQualityCheckGetSqls(parameters.ID);

        // Merges the fetched SQL definitions into the global QualityCheckSQLList cache.
        Global.QualityCheckSQLList.AddMissing(sqlList);

        DetailList = await LORBELIARestApi.TMQualityCheckGetDetails(parameters.ID);

        // Each detail is initialised against the header and subscribed before the first refresh,
        // so later value changes reach DetailValueChanged.
        foreach (TMQualityCheckDetail detail in DetailList)
        {
            await detail.InitValues(QualityCheck);
            detail.DetailValueChanged += DetailValueChanged;
        }

        await RefreshDetails();

        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(QualityCheck.FactoryID, parameters.Module);

        // An operator stored on the check but absent from the returned list is appended from the
        // header's ID and name so the picker can still show it; the ?? fallback is never taken
        // here because the condition already excludes null.
        if (QualityCheck.OperatorID != null && !OperatorList.Any(x => x.ID == QualityCheck.OperatorID))
            OperatorList.Add(new GuidRecord(QualityCheck.OperatorID ?? Guid.Empty, QualityCheck.Operator));

        // Assigning through Operator writes the ID and name back into QualityCheck.
        Operator = OperatorList.FirstOrDefault(x => x.ID == QualityCheck.OperatorID);

        // Snapshot used by CancelButtonClicked, taken after the operator has been resolved.
        origOperator = Operator;
        origNote = QualityCheck.Note;
        origCheckResult = QualityCheck.CheckResult;

        IsHeaderExpanded = false;

        OnPropertyChanged(nameof(DetailList));
        OnPropertyChanged(nameof(OperatorList));

        OnPropertyChanged(nameof(Operator));

        OnPropertyChanged(nameof(QualityCheck));
    }

    #endregion

    #region Header

    private GuidRecord? origOperator;
    private string? origNote;
    private bool origCheckResult;

    public void CancelButtonClicked()
    {
        Operator = origOperator;
        QualityCheck.Note = origNote;
        QualityCheck.CheckResult = origCheckResult;

        OnPropertyChanged(nameof(Operator));
        OnPropertyChanged(nameof(QualityCheck));

        // ToList copies the unsaved files first so that removing them does not change the
        // collection being enumerated.
        foreach (var file in DMS.Files.Where(x => x.AlreadySaved == false).ToList())
            DMS.Files.Remove(file);

        IsHeaderEdited = false;
    }

    public async Task SaveButtonClicked()
    {
        // The operator is the only field checked before saving.
        if (QualityCheck.OperatorID == null)
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
            return;
        }

        // IsSavePending is a plain auto-property, so its change is notified by hand.
        IsBusy = true;
        IsSavePending = true;
        OnPropertyChanged(nameof(IsSavePending));

        try
        {
            await LORBELIARestApi.CheckAccessibility();
            await LORBELIARestApi.TMQualityCheckSaveShort(QualityCheck.ID, parameters.Module, QualityCheck.OperatorID,
                QualityCheck.Note, QualityCheck.CheckResult, QualityCheck.Info1, QualityCheck.Info2);

            // When unsaved files exist, a new background save task is queued for the DMS,
            // replacing any task already recorded by DMS.BackgroundTaskID in the global list.
            if (DMS.Files.Any(x => x.AlreadySaved == false))
            {
                var backgroundTask = new BTDMSSave(Guid.NewGuid(), DMS);
                if (DMS.BackgroundTaskID != null)
                {
                    BTBackgroundTask? oldTask = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == DMS.BackgroundTaskID);
                    if (oldTask != null)
                        Global.BackgroundTaskList.Remove(oldTask);
                }
                Global.BackgroundTaskList.Add(backgroundTask);
            }

            // Files are marked saved once queued, so a later cancel keeps them and a later save
            // does not queue them again.
            foreach (DMSFile file in DMS.Files.Where(x => x.AlreadySaved == false))
                file.AlreadySaved = true;

            OnPropertyChanged(nameof(DMS));
            OnPropertyChanged(nameof(QualityCheck));

            IsHeaderEdited = false;
            isDetailEdited = false;
        }
        catch (Exception ex)
        {
            // The inner exception's message is preferred when present.
            await Utils.DisplayError(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
        }
        finally
        {
            IsBusy = false;
            IsSavePending = false;
            OnPropertyChanged(nameof(IsSavePending));
        }
    }

    #endregion

    #region Command

    public void CancelDetailButtonClicked()
    {
        foreach (TMQualityCheckDetail detail in DetailList)
        {
            detail.Reset();
        }
        // The edited flag is recomputed from values rather than cleared, so any detail whose value
        // still differs from its origin keeps it set.
        IsDetailEdited = DetailList.Any(x => x.OrigValue != x.Value);
    }

    /// <summary>
    /// Each detail appends its own save entries through Save; when none are appended, no request is
    /// sent and the busy state is never entered.
    /// </summary>
    public async Task SaveDetailButtonClicked()
    {
        List<TMQualityCheckDetailSave> details = new List<TMQualityCheckDetailSave>();

        foreach (TMQualityCheckDetail detail in DetailList)
        {
            detail.Save(details);
        }

        if (details.Any())
        {
            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                await LORBELIARestApi.CheckAccessibility();
                await LORBELIARestApi.TMQualityCheckDetailSave(QualityCheck.ID, parameters.Module, details);
                // After a successful save the current values become the new origins, which
                // normally leaves IsDetailEdited false.
                SetNewDetailOrigin();

                IsHeaderEdited = false;
                IsDetailEdited = DetailList.Any(x => x.OrigValue != x.Value);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }
    }

    public void DetailValueChanged(object? sender, TMQualityCheckDetail e)
    {
        // Changes on a locked check are ignored; otherwise values are refreshed and the edited
        // flag recomputed.
        if (QualityCheck.IsLocked)
            return;

        RefreshDetails();
        IsDetailEdited = DetailList.Any(x => x.OrigValue != x.Value);
    }

    public void ClearDetailValue(Guid? id)
    {
        // IsEdited is raised around the action and lowered in finally, including when no detail
        // matches the ID or the action throws.
        QualityCheck.IsEdited = true;
        try
        {
            TMQualityCheckDetail? detail = DetailList.FirstOrDefault(x => x.ID == id);
            if (detail == null)
                return;

            detail.ClearValue();
        }
        finally
        {
            QualityCheck.IsEdited = false;
        }
    }

    public void CheckDetailValue(Guid? id)
    {
        QualityCheck.IsEdited = true;
        try
        {
            TMQualityCheckDetail? detail = DetailList.FirstOrDefault(x => x.ID == id);
            if (detail == null)
                return;

            detail.CheckValue();
        }
        finally
        {
            QualityCheck.IsEdited = false;
        }
    }

    public DateTime? GetDetailDateTime(Guid? id)
    {
        // Returns null for a null or unknown ID.
        return DetailList.FirstOrDefault(X => X.ID == id)?.DateValue;
    }

    /// <summary>
    /// Sets the date and runs CheckValue; unlike CheckDetailValue, QualityCheck.IsEdited is not
    /// raised here.
    /// </summary>
    public void SetDetailDateTime(Guid? id, DateTime? dateValue)
    {
        TMQualityCheckDetail? detail = DetailList.FirstOrDefault(X => X.ID == id);
        if (detail != null)
        {
            detail.DateValue = dateValue;
            detail.CheckValue();
        }
    }

    /// <summary>
    /// Shared between RefreshDetails and DoRefresh: while set, DoRefresh calls RefreshDetails every
    /// 100 ms until a call passes the throttle and clears it.
    /// </summary>
    private Boolean doRefresh = false;
    public async Task DoRefresh()
    {
        while (doRefresh == true)
        {
            await RefreshDetails();
            await Task.Delay(100);
        }
    }

    public async Task RefreshDetails()
    {
        try
        {
            if (QualityCheck.IsLocked)
                return;

            // Example: last refresh at 10:00:00.000 and a call at 10:00:00.300 gives 500 ms > 300
            // ms elapsed, so the call is deferred. The first deferred call sets the flag and
            // polls; a retry at about 10:00:00.500 passes, stamps the time and clears the flag,
            // ending the loop. Calls made while the flag is set return at once.
            if (lastRefresh.AddMilliseconds(500) > DateTime.Now)
            {
                if (doRefresh == false)
                {
                    doRefresh = true;
                    await DoRefresh();
                }
                return;
            }

            lastRefresh = DateTime.Now;
            doRefresh = false;

            // One request entry per detail; replies are matched back by ID, and details without a
            // matching reply keep their current values.
            List<TMQualityCheckSQLRefresh> SQLList = new List<TMQualityCheckSQLRefresh>();

            foreach (TMQualityCheckDetail detail in DetailList)
            {
                SQLList.Add(new TMQualityCheckSQLRefresh(detail));
            }

            SQLList = await LORBELIARestApi.TMQualityCheckSQLRefreshGet(SQLList);

            foreach (TMQualityCheckDetail detail in DetailList)
            {
                TMQualityCheckSQLRefresh? refreshedValues = SQLList.FirstOrDefault(x => x.ID == detail.ID);
                if (refreshedValues != null)
                {
                    // Value is assigned only when it differs, so unchanged values are not
                    // rewritten.
                    if (detail.Value != refreshedValues.Value)
                        detail.Value = refreshedValues.Value;
                    if (detail.HasRanges == true)
                        detail.SetRange(refreshedValues.RangeFrom, refreshedValues.RangeTo);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are shown to the user instead of being propagated to the caller.
            await Utils.DisplayError($"Error in {nameof(RefreshDetails)}: Error {ex.Message}");
        }
    }

    public async Task RefreshRanges()
    {
        if (QualityCheck.IsLocked)
            return;

        // Ranged details recompute their ranges one at a time against the full list, with a
        // blocking 100 ms pause after each.
        foreach (TMQualityCheckDetail detail in DetailList)
        {
            if (detail.HasRanges == true)
            {
                await detail.RefreshRange(DetailList);
                Thread.Sleep(100);
            }
        }
    }

    public async Task RefreshCalculated()
    {
        if (QualityCheck.IsLocked)
            return;

        // Calculated details are recomputed the same way, in list order with a 100 ms pause after
        // each.
        foreach (TMQualityCheckDetail detail in DetailList)
        {
            if (detail.IsCalculated == true)
            {
                await detail.RefreshCalculated(DetailList);
                Thread.Sleep(100);
            }
        }
    }

    public void SetNewDetailOrigin()
    {
        foreach (TMQualityCheckDetail detail in DetailList)
        {
            detail.SetNewOrigin();
        }
    }

    #endregion

    #region Bindings

    public Boolean IsAdditionalControls
    {
        get
        {
            // False until Prepare has stored parameters.
            return parameters?.Module == (int)TMModules.AdditionalControls;
        }
    }

    public String ModuleName
    {
        get
        {
            // Before Prepare, or for any module other than these two, the title is "Additional
            // Control Detail".
            if (parameters?.Module == (int)TMModules.ProductionControl)
                return "Production Control Detail";
            if (parameters?.Module == (int)TMModules.FinalQualityChecklist)
                return "Final Quality Checklist Detail";
            else
                return "Additional Control Detail";
        }
    }

    public GuidRecord? Operator
    {
        get => lineOperator;
        // Mirrors the selection into QualityCheck; null clears both ID and name, which makes
        // SaveButtonClicked refuse to save.
        set
        {
            lineOperator = value;
            QualityCheck.OperatorID = value?.ID;
            QualityCheck.Operator = value?.Name;
            OnPropertyChanged(nameof(QualityCheck));
        }
    }

    private Boolean isHeaderExpanded = false;
    public Boolean IsHeaderExpanded
    {
        get => isHeaderExpanded;
        set
        {
            isHeaderExpanded = value;
            OnPropertyChanged(nameof(IsHeaderExpanded));
        }
    }

    private Boolean isHeaderEdited = false;
    public Boolean IsHeaderEdited
    {
        get => isHeaderEdited;
        set
        {
            isHeaderEdited = value;
            OnPropertyChanged(nameof(IsHeaderEdited));
        }
    }

    public Boolean IsSavePending { get; set; } = false;

    private Boolean isDetailEdited = false;
    public Boolean IsDetailEdited
    {
        get => isDetailEdited;
        set
        {
            isDetailEdited = value;
            OnPropertyChanged(nameof(IsDetailEdited));
        }
    }

    /// <summary>
    /// Assigned in LoadData and null until then.
    /// </summary>
    public DMSFiles DMS { get; set; }
    #endregion
}
