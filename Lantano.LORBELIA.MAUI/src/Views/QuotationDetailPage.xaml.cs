/*
 * Shows one quotation and lets the user change its fields or print it through popups. Every edit
 * handler follows the same path: it wraps the chosen field and the view model in a QuotationEdit,
 * places that object alone in Global.PopupDictionary under "Quotation", awaits
 * PopupEditQuotationPage, and passes the returned edit to the view model's EditQuotation unless
 * the popup reports a cancel. Printing follows the same shape, using the report parameters and
 * PrintPDF. Besides the navigation and options, the dictionary is the only thing handed to the
 * popup, so it is filled before ShowPopupAsync is awaited.
 */
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    public QuotationDetailPage(QuotationDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();

        // Printing is offered only when the server can generate PDFs for the user.
        if (!BindingContext.IsReportPrintPossible)
            ToolbarItems.Remove(PrintToolbarItem);
    }

    /// <summary>
    /// Asks for the report's parameters in the popup, then prints the quotation with them.
    /// </summary>
    private async void PrintToolbarItem_Clicked(object sender, EventArgs e)
    {
        // The shared dictionary is cleared first so the popup finds only the current entry and the
        // Add does not meet a key left by an earlier popup.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("ReportParams", BindingContext.ReportParams);

        CommunityToolkit.Maui.Core.IPopupResult<ReportParameters> result = await PopupService.ShowPopupAsync<PopupReportParamsPage, ReportParameters>(Navigation, Global.DefaultPopupOptions);
        // The popup's result carries an IsCancel flag. When it is set, nothing is printed.
        if (result.Result.IsCancel == false)
        {
            await BindingContext.PrintPDF(result.Result);
        }
    }

    /// <summary>
    /// Flips the quotation's expanded state on each tap, showing or hiding its bound details.
    /// </summary>
    private void ExpandColapse_Tapped(object sender, EventArgs e)
    {
        BindingContext.Quotation.IsExpanded = !BindingContext.Quotation.IsExpanded;
    }

    private async void FollowUpDateEdit_Tapped(object sender, TappedEventArgs e)
    {
        // The QuotationEditMethod value tells the edit which field it targets, and the view model
        // travels with it to the popup.
        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.FollowUpDate, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }

    private async void DateOfIssueEdit_Tapped(object sender, TappedEventArgs e)
    {
        // While the status value is below 20, the date fields can be edited only once a valid
        // follow-up date exists. The status edit, the key-quotation edit and the follow-up date
        // edit itself skip this check.
        if (BindingContext.Quotation.StatusParam < 20)
        {
            // The accepted window runs from today through today plus 90 days, both ends included.
            // The comparison uses full DateTime values, so a missing follow-up date, one set 91
            // days ahead, or one 90 days ahead with a nonzero time of day is rejected.
            if (BindingContext.Quotation.FollowUpDate is null || BindingContext.Quotation.FollowUpDate < DateTime.Today || 
                BindingContext.Quotation.FollowUpDate > DateTime.Today.AddDays(90))
            {
                await Utils.DisplayError($"Please set the Follow-up Date between {DateTime.Today.ToShortDateString()} and {DateTime.Today.AddDays(90).ToShortDateString()}.", null);

                // Returning here means no popup opens and nothing is saved until the follow-up
                // date is corrected.
                return;
            }
        }

        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.DateOfIssue, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }

    /// <summary>
    /// No date check applies here, so the status can be changed whatever the follow-up date is.
    /// </summary>
    private async void StatusEdit_Tapped(object sender, TappedEventArgs e)
    {
        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.Status, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }

    private async void ValidUntilEdit_Tapped(object sender, TappedEventArgs e)
    {
        // The same follow-up date gate as the date-of-issue edit, repeated for the valid-until
        // date.
        if (BindingContext.Quotation.StatusParam < 20)
        {
            if (BindingContext.Quotation.FollowUpDate is null || BindingContext.Quotation.FollowUpDate < DateTime.Today ||
                BindingContext.Quotation.FollowUpDate > DateTime.Today.AddDays(90))
            {
                await Utils.DisplayError($"Please set the Follow-up Date between {DateTime.Today.ToShortDateString()} and {DateTime.Today.AddDays(90).ToShortDateString()}.", null);

                return;
            }
        }

        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.ValidUntil, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }

    private async void EstimatedDeliveryEdit_Tapped(object sender, TappedEventArgs e)
    {
        // The same gate again, for the estimated delivery date. The three copies must be kept in
        // step if the 90-day window or the status limit changes.
        if (BindingContext.Quotation.StatusParam < 20)
        {
            if (BindingContext.Quotation.FollowUpDate is null || BindingContext.Quotation.FollowUpDate < DateTime.Today ||
                BindingContext.Quotation.FollowUpDate > DateTime.Today.AddDays(90))
            {
                await Utils.DisplayError($"Please set the Follow-up Date between {DateTime.Today.ToShortDateString()} and {DateTime.Today.AddDays(90).ToShortDateString()}.", null);

                return;
            }
        }

        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.EstimatedDelivery, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }

    /// <summary>
    /// Like the status edit, the key-quotation setting is edited without the follow-up date check.
    /// </summary>
    private async void KeyQuotationEdit_Tapped(object sender, TappedEventArgs e)
    {
        QuotationEdit qe = new QuotationEdit(QuotationEditMethod.KeyQuotation, BindingContext);
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Quotation", qe);

        CommunityToolkit.Maui.Core.IPopupResult<QuotationEdit> result = await PopupService.ShowPopupAsync<PopupEditQuotationPage, QuotationEdit>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.EditQuotation(result.Result);
        }
    }
}
