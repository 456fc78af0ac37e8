/*
 * Prepares the state for one edit dialog on a quotation, chosen by a QuotationEditMethod. The
 * constructor copies the current values from the detail view model into the New* properties. The
 * Is*Edited flags tell the view which single editor to show. Each flag tests Method, so at most
 * one flag group is true.
 */
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Models;

public class QuotationEdit : BaseModel
{
    public QuotationEdit(QuotationEditMethod method, QuotationDetailViewModel model)
    {
        Method = method;
        Title = method.GetDescription();
        // NewStatus becomes null when no entry in the list has the quotation's StatusID.
        NewStatus = model.QuotationStatusList.FirstOrDefault(x => x.ID == model.Quotation.StatusID);
        // When no month is stored, today's month and two-digit year are joined as "MM/yy".
        NewEstDeliveryMonth = string.IsNullOrEmpty(model.Quotation.EstDeliveryMonth) ? DateTime.Today.ToString("MM") + "/" + DateTime.Today.ToString("yy") : model.Quotation.EstDeliveryMonth;
        NewBool = model.Quotation.IsKeyQuotation;
        if (method == QuotationEditMethod.DateOfIssue)
        {
            NewDate = model.Quotation.IssueDate;
        }
        else if (method == QuotationEditMethod.ValidUntil)
        {
            NewDate = model.Quotation.DueDate;
        }
        else if (method == QuotationEditMethod.FollowUpDate)
        {
            // Only the follow-up date falls back to today. Issue and due dates keep null when they
            // are unset.
            NewDate = model.Quotation.FollowUpDate ?? DateTime.Today;
        }
        // Both lists refer to the same collection instances that the view model holds.
        QuotationStatusList = model.QuotationStatusList;
        EstDeliveryMonthList = model.EstDeliveryMonthList;
    }

    public QuotationEditMethod Method { get; set; }
    public String Title { get; set; }
    public GuidRecord NewStatus { get; set; }
    public ObservableCollection<GuidRecord> QuotationStatusList { get; }
    public String NewEstDeliveryMonth { get; set; }
    public ObservableCollection<String> EstDeliveryMonthList { get; }
    public DateTime? NewDate { get; set; }
    public bool NewBool { get; set; }
    public bool IsStatusEdited
    {
        get
        {
            return Method == QuotationEditMethod.Status;
        }
    }
    public bool IsEstDeliveryMonthEdited
    {
        get
        {
            return Method == QuotationEditMethod.EstimatedDelivery;
        }
    }
    public bool IsDateEdited
    {
        get
        {
            // A single date editor serves three methods. Which quotation date it edits depends on
            // Method.
            return Method == QuotationEditMethod.DateOfIssue ||
                Method == QuotationEditMethod.FollowUpDate || Method == QuotationEditMethod.ValidUntil;
        }
    }
    public bool IsBoolEdited
    {
        get
        {
            return Method == QuotationEditMethod.KeyQuotation;
        }
    }
    public bool IsCancel
    { get; set; }
}
