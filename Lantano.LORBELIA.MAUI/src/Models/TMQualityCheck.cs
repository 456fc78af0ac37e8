/*
 * Holds a quality-check header and controls whether it may be edited. CheckResult and
 * CheckResultTxt mirror each other as a bool and as "1"/"0". Editing is allowed within one day of
 * WhenInserted unless CanEditAfter24Hours lifts that limit. IsEdited also blocks editing and
 * notifies CanEdit.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models;

public class TMQualityCheck : BaseModel
{
    DateTime? dateOfCheck;
    string checkResultTxt;
    bool checkResult;
    bool isEdited;

    public Guid ID { get; set; }
    public Guid FactoryID { get; set; }
    public string Factory { get; set; }
    public Guid? ProdOrderID { get; set; }
    public string ProdOrderNo { get; set; }
    public string SalesOrderNo { get; set; }
    public Guid? CheckTypeID { get; set; }
    public string CheckType { get; set; }
    public string Material { get; set; }
    public string ProductionLine { get; set; }
    public string MaterialDesc { get; set; }
    public Guid? OperatorID { get; set; }
    public string Operator { get; set; }
    public DateTime? DateOfCheck
    {
        get => dateOfCheck;
        set
        {
            dateOfCheck = value;
            OnPropertyChanged("DateOfCheck");
        }
    }
    public Guid? UsedCheckSetID { get; set; }
    public string UsedCheckSet { get; set; }
    public string Note { get; set; }
    public string Info1 { get; set; }
    public string Info2 { get; set; }
    public bool CheckResult
    {
        get => checkResult;
        set
        {
            checkResult = value;
            // The text form is set as well, so both properties always agree.
            checkResultTxt = checkResult ? "1" : "0";
            OnPropertyChanged("CheckResult");
            OnPropertyChanged("CheckResultTxt");
        }
    }
    public DateTime? WhenInserted { get; set; }
    public string CheckResultTxt
    {
        get => checkResultTxt;
        set {
            checkResultTxt = value;
            // Any text other than "1" makes the result false.
            checkResult = checkResultTxt == "1";
            OnPropertyChanged("CheckResult");
            OnPropertyChanged("CheckResultTxt");
        }
    }
    public bool CanEditAfter24Hours { get; set; }
    public bool IsEdited
    {
        get => isEdited;
        set
        {
            isEdited = value;
            OnPropertyChanged("CanEdit");
            OnPropertyChanged("IsEdited");
        }
    }
    public bool IsLocked
    {
        // A null WhenInserted counts as now, so the record is not locked. For example, an insert
        // 25 hours ago with the flag false is locked.
        get => !CanEditAfter24Hours && !((WhenInserted ?? DateTime.Now).AddDays(1) > DateTime.Now);
    }
    public bool CanEdit
    {
        // The value is computed on every read. It is false while IsEdited is true, even inside the
        // one-day window.
        get => (!IsEdited && (CanEditAfter24Hours || (WhenInserted ?? DateTime.Now).AddDays(1) > DateTime.Now));
    }
}
