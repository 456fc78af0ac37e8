/*
 * Shows one quotation with its lines, the status choices allowed from its current status, and the
 * delivery months, and sends single-field edits to the server. Prepare stores the quotation ID,
 * and LoadData uses it to fetch the quotation, its status list, its rows and its report
 * parameters. EditQuotation validates follow-up dates, compares the server's last-update time with
 * the loaded one before writing, sends one field by name, mirrors the change locally, sets
 * Caller.RefreshPending and reloads. The relay commands open the company, person, project or row
 * detail page for a given ID.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class QuotationDetailViewModel : BaseViewModel
    {
        #region Private properties

        /// <summary>
        /// Set by Prepare and read by LoadData and EditQuotation, so Prepare must run first.
        /// </summary>
        private Guid quotationId;

        #endregion

        #region Constructors

        public QuotationDetailViewModel()
        {
        }

        #endregion

        #region Public methods

        public override void Prepare(Guid id, Dictionary<string, object>? otherParams = null)
        {
            quotationId = id;
        }

        #endregion

        #region Protected methods

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // The quotation must load first, because the status list needs its StatusID and the
            // report parameters need its DocNo.
            Quotation = await LORBELIARestApi.QuotationGet(quotationId);

            await GetStatusList(statusID: Quotation.StatusID);

            // Offers the current month plus the next 36 as "MM/yy", 37 entries in all; e.g. from
            // March 2025 it runs "03/25" to "03/28". The list is refilled on each reload.
            EstDeliveryMonthList.Clear();
            foreach (string monthStr in Enumerable.Range(0, 36 + 1).Select(a => DateTime.Today.AddMonths(a)).Select(a => (a.ToString("MM") + "/" + a.ToString("yy"))))
                EstDeliveryMonthList.Add(monthStr);

            QuotationLineList = await LORBELIARestApi.QuotationRowGetListByQuotation(quotationId);
            OnPropertyChanged(nameof(QuotationLineList));

            ReportParams = new ReportParameters { ReportName = "Quotation", DocumentID = quotationId, FileName = Quotation.DocNo };
            // The Quotation change notification is raised last, after ReportParams is set.
            OnPropertyChanged(nameof(Quotation));
        }

        private async Task GetStatusList(Guid? statusID)
        {
            // The choices depend on the current status, so this runs again whenever the status is
            // edited.
            QuotationStatusList = await LORBELIARestApi.StatusGetRecordsByEntityWithRights(entity: 8500, currStatusID: statusID, useSortColumn: true);
            OnPropertyChanged(nameof(QuotationStatusList));
        }

        #endregion

        #region Commands

        /// <summary>
        /// RelayCommand generates a CompanyClickedCommand property that the view binds to; the
        /// other three commands follow the same pattern.
        /// </summary>
        [RelayCommand]
        async Task CompanyClicked(Guid companyID)
        {
            await NavigationService.ShowPageEx<CompanyDetailPage>(companyID, savePage: true);
        }

        [RelayCommand]
        async Task PersonClicked(Guid personID)
        {
            await NavigationService.ShowPageEx<PersonDetailPage>(personID, savePage: true);
        }

        [RelayCommand]
        async Task ProjectClicked(Guid projectID)
        {
            await NavigationService.ShowPageEx<ProjectDetailPage>(projectID, savePage: true);
        }

        [RelayCommand]
        async Task QuotationLineClicked(Guid tranRowID)
        {
            await NavigationService.ShowPageEx<QuotationRowDetailPage>(tranRowID, savePage: true);
        }

        /// <summary>
        /// Applies one edit, chosen by parameter.Method, first checking the follow-up date, then
        /// checking the server's timestamp, then sending the change.
        /// </summary>
        public async Task EditQuotation(QuotationEdit parameter)
        {
            try
            {
                // Do validation
                if ((parameter.Method == QuotationEditMethod.FollowUpDate) && (Quotation.StatusParam < 20) &&
                    ((parameter.NewDate < DateTime.Today) || (parameter.NewDate > DateTime.Today.AddDays(90))))
                {
                    // When the quotation's status parameter is below 20, a new follow-up date must
                    // lie between today and today plus 90 days, both ends included; from 1 March
                    // that is 1 March to 30 May. A null NewDate fails both lifted comparisons, so
                    // it passes.
                    await Utils.DisplayError($"Please set the Follow-up Date between {DateTime.Today.ToShortDateString()} and {DateTime.Today.AddDays(90).ToShortDateString()}.");
                    return;
                }
                else if ((parameter.Method == QuotationEditMethod.Status) && ((await LORBELIARestApi.StatusGetParameter(parameter.NewStatus.ID)) < 20) &&
                    ((parameter.NewDate < DateTime.Today) || (parameter.NewDate > DateTime.Today.AddDays(90))))
                {
                    // For a status change, the same 90-day window applies to NewDate when the new
                    // status's parameter, fetched from the server, is below 20.
                    await Utils.DisplayError($"Please set the Follow-up Date between {DateTime.Today.ToShortDateString()} and {DateTime.Today.AddDays(90).ToShortDateString()}.");
                    return;
                }

                // Validation runs before this check, so input that fails validation never reaches
                // the server.
                await LORBELIARestApi.CheckAccessibility();

                DateTime? whenUpdated = await LORBELIARestApi.EntityWhenUpdatedGet(quotationId);

                // A missing timestamp on either side counts as DateTime.MinValue, so two nulls
                // match; any other difference means the record was saved elsewhere since it was
                // loaded.
                if ((whenUpdated ?? DateTime.MinValue).CompareTo(Quotation.WhenUpdated ?? DateTime.MinValue) == 0)
                {
                    // Only the value that matches field carries the edit; the others go out with
                    // these defaults (empty text, null guid, today, false).
                    string field = string.Empty;
                    string curText = string.Empty;
                    Guid? curGuid = null;
                    DateTime? curDate = DateTime.Today;
                    bool curBool = false;

                    if (parameter.Method == QuotationEditMethod.Status)
                    {
                        field = "thdStatus_stsID";
                        curGuid = parameter.NewStatus.ID;

                        Quotation.StatusID = parameter.NewStatus.ID;
                        Quotation.Status = parameter.NewStatus.Name;

                        // The allowed next statuses depend on the current one, so the list is
                        // fetched again.
                        await GetStatusList(Quotation.StatusID);
                    }
                    else if (parameter.Method == QuotationEditMethod.EstimatedDelivery)
                    {
                        field = "thdEstDeliveryMonth";
                        curText = parameter.NewEstDeliveryMonth;

                        Quotation.EstDeliveryMonth = parameter.NewEstDeliveryMonth;
                    }
                    else if (parameter.Method == QuotationEditMethod.DateOfIssue)
                    {
                        field = "thdIssueDate";
                        curDate = parameter.NewDate;

                        // A null date falls back to now. The due date follows as issue date plus
                        // Validity days, e.g. issue 10 May with validity 30 gives a due date of 9
                        // June.
                        Quotation.IssueDate = parameter.NewDate ?? DateTime.Now;
                        Quotation.DueDate = (parameter.NewDate ?? DateTime.Now).AddDays(Quotation.Validity);
                    }
                    else if (parameter.Method == QuotationEditMethod.ValidUntil)
                    {
                        field = "thdDueDate";
                        curDate = parameter.NewDate;

                        Quotation.DueDate = parameter.NewDate ?? DateTime.Now;
                        // Validity is recalculated as the whole days from issue date to due date,
                        // e.g. 1 May to 31 May gives 30.
                        Quotation.Validity = ((Quotation.DueDate ?? DateTime.Now) - (Quotation.IssueDate ?? DateTime.Now)).Days;
                    }
                    else if (parameter.Method == QuotationEditMethod.FollowUpDate)
                    {
                        field = "thdFollowUpDate";
                        curDate = parameter.NewDate;

                        Quotation.FollowUpDate = parameter.NewDate;
                    }
                    else if (parameter.Method == QuotationEditMethod.KeyQuotation)
                    {
                        field = "thdKeyQuotation";
                        curBool = parameter.NewBool;

                        Quotation.IsKeyQuotation = parameter.NewBool;
                    }

                    await LORBELIARestApi.QuotationEdit(quotationID: quotationId, fieldName: field, text: curText, date: curDate, guid: curGuid, truefalse: curBool);
                    // The new server timestamp is stored so that the next edit's concurrency check
                    // matches.
                    Quotation.WhenUpdated = await LORBELIARestApi.EntityWhenUpdatedGet(quotationId);

                    // Sets RefreshPending on Caller before the reload.
                    Caller.RefreshPending = true;
                    OnPropertyChanged(nameof(Quotation));
                    await Refresh();
                }
                else
                {
                    // Nothing is sent on a mismatch; the reload brings in the current server
                    // values.
                    await Utils.DisplayError("The record was changed by another user, please cancel the changes and try it again.");
                    await Refresh();
                }
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.Message);
            }
        }

        #endregion

        #region Public properties

        public Quotation Quotation { get; set; }
        /// <summary>
        /// Created at construction so that LoadData can clear and refill it on every load,
        /// including the first.
        /// </summary>
        public ObservableCollection<string> EstDeliveryMonthList { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<QuotationRowShort> QuotationLineList { get; set; }
        public ObservableCollection<GuidRecord> QuotationStatusList { get; set; }

        #endregion
    }
}
