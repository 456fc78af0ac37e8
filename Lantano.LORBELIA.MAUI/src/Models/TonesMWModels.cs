/*
 * Models a quality-check form in which each TMQualityCheckDetail keeps one field's raw string
 * Value plus typed mirrors (date, number, string) chosen by EditorType. SetValue turns the raw
 * string into a mirror and CheckValue turns the mirror back into the raw string. Lookup lists,
 * range limits and calculated values come from TMQualityCheckSQL entries in
 * Global.QualityCheckSQLList. Before a command goes to the REST client, its #HeadID# placeholder
 * is replaced with the check ID and each #Code# placeholder with another detail's SQL literal.
 * InitValues must run first to capture the baseline that Reset and Save compare against. The other
 * classes are save, parameter, range, list-row, refresh-snapshot and card models that notify bound
 * UI through OnPropertyChanged.
 */
using CommunityToolkit.Maui;
using System.Collections.ObjectModel;

using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Lantano.LORBELIA.MAUI.Services;
using System.ComponentModel;

namespace Lantano.LORBELIA.MAUI.Models;

/// <summary>
/// Detail of check.
/// </summary>
public class TMQualityCheckDetail : BaseModel
{
    /// <summary>
    /// Last raw value reported through DetailValueChanged, so the event fires only when the text
    /// really differs and not on every setter call.
    /// </summary>
    string lastValue;

    public event EventHandler<TMQualityCheckDetail> DetailValueChanged;

    /// <summary>
    /// Takes the baseline for Reset and Save, copies the header's edit permission, fills the typed
    /// mirror and, for lookups, loads the option list.
    /// </summary>
    public async Task InitValues(TMQualityCheck header)
    {
        // Writes the backing field instead of Value, so no change event or notification fires
        // during initialisation, and an empty string and null count as the same value.
        if (value == "") value = null;
        lastValue = value;

        OrigValue = value;
        OrigRangeFrom = RangeFrom;
        OrigRangeTo = RangeTo;
        CanEdit = header.CanEdit;

        OnPropertyChanged(nameof(CanEdit));
        SetValue();
        await FillList();
    }

    /// <summary>
    /// Moves the baseline to the current value and ranges, so Save and Reset treat them as
    /// unchanged from then on.
    /// </summary>
    public void SetNewOrigin()
    {
        OrigValue = value;
        OrigRangeFrom = RangeFrom;
        OrigRangeTo = RangeTo;
    }

    /// <summary>
    /// Parses the raw string into the mirror that matches EditorType and leaves the other mirrors
    /// as they were.
    /// </summary>
    public void SetValue()
    {
        try
        {
            if (IsDateTime)
            {
                if (Value == null || Value == "")
                    DateValue = null;
                else
                {
                    // Month-first is always tried before day-first, so a string whose first two
                    // parts are both 12 or less is read month-first. If day-first also fails, the
                    // exception goes to the catch.
                    if (DateTime.TryParseExact(Value, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateValue))
                        DateValue = dateValue;
                    else
                        DateValue = DateTime.ParseExact(Value, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }
            }
            else if (IsNumber || IsCalculated)
                NumericValue = Value == null || Value == "" ? null : double.Parse(Value, CultureInfo.InvariantCulture);
            else if (IsState)
            {
                // Any state other than "1" or "0", null included, becomes "N", and CheckValue and
                // the save item turn "N" back into null.
                if (value == "1") StringValue = "1";
                else if (value == "0") StringValue = "0";
                else StringValue = "N";
            }
            else
                StringValue = value;
        }
        catch
        {
            // Parse failures are shown but not rethrown, and the mirror keeps its earlier content.
            Utils.DisplayError("Bad value format in " + Code + ": value=" + Value);
        }
    }

    /// <summary>
    /// Reverse of SetValue. Value is assigned only when the formatted text differs, so
    /// DetailValueChanged and notifications do not fire for a round trip that changes nothing.
    /// </summary>
    public void CheckValue()
    {
        try
        {
            string newValue;
            // The quoted slashes are literal, so the text matches the first format SetValue tries
            // whatever the current culture's date separator is.
            if (IsDateTime)
                newValue = DateValue == null ? null : DateValue.Value.ToString("MM'/'dd'/'yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            else if (IsNumber || IsCalculated)
                newValue = NumericValue == null ? null : NumericValue.ToString().Replace(',', '.');
            else if (IsState)
            {
                // "N" and any other state string go back to null.
                if (StringValue == "1") newValue = "1";
                else if (StringValue == "0") newValue = "0";
                else newValue = null;
            }
            else
                newValue = StringValue;

            if (newValue != Value)
                Value = newValue;
        }
        catch
        {
            Utils.DisplayError("Bad value format in " + Code + ": value=" + Value);
        }
    }

    /// <summary>
    /// Every editor type clears to null. SetValue then re-syncs the mirror, so a state becomes "N"
    /// and a number or date becomes null.
    /// </summary>
    public void ClearValue()
    {
        try
        {
            string newValue;
            if (IsDateTime)
                newValue = null;
            else if (IsNumber || IsCalculated)
                newValue = null;
            else if (IsState)
                newValue = null;
            else
                newValue = null;

            Value = newValue;
            SetValue();
            OnPropertyChanged(nameof(Value));
        }
        catch
        {
            Utils.DisplayError("Bad value format in " + Code + ": value=" + Value);
        }
    }

    /// <summary>
    /// Restores only the raw value, through the backing field, so no change event fires, and ranges
    /// are left alone. lastValue is reset so the next real edit is compared against the restored
    /// text.
    /// </summary>
    public void Reset()
    {
        if (value == OrigValue) return;
        value = OrigValue;

        lastValue = OrigValue;
        SetValue();
        OnPropertyChanged(nameof(Value));
    }

    /// <summary>
    /// Adds one save item when the raw value differs from the baseline, or when a range SQL exists
    /// and either limit moved, and adds nothing for an unchanged detail.
    /// </summary>
    public void Save(List<TMQualityCheckDetailSave> list)
    {
        if (value != OrigValue ||
            (HasRanges && (OrigRangeFrom != RangeFrom || OrigRangeTo != RangeTo)))
            list.Add(new TMQualityCheckDetailSave(this));
    }

    /// <summary>
    /// Only lookup details load a list, and once HasBadSql is set the detail is skipped for good,
    /// so a failing SQL shows its error once.
    /// </summary>
    public async Task FillList()
    {
        if (!IsLookup || HasBadSql) return;

        // If no SQL entry matches ValueSqlID, the list stays as it was and no error is shown.
        TMQualityCheckSQL listObject = Global.QualityCheckSQLList.FirstOrDefault(x => x.ID == ValueSqlID);
        if (listObject != null)
        {
            try
            {
                ValueList = await listObject.GetList(QualityCheckID);
                OnPropertyChanged(nameof(ValueList));
            }
            catch (Exception e)
            {
                HasBadSql = true;
                await Utils.DisplayError($"Error in lookup SQL of Check {Code}.\nSQL: {listObject.Command}\nError: {e.Message}");
            }
        }
    }


    /// <summary>
    /// Runs the range SQL with the other details' current values substituted, so the limits can
    /// depend on data already entered.
    /// </summary>
    public async Task RefreshRange(ObservableCollection<TMQualityCheckDetail> list)
    {
        if (!HasRanges || HasBadRangeSql) return;

        // The SQL entry is looked up once and cached, and a null result is looked up again on the
        // next call.
        rangeSQl ??= Global.QualityCheckSQLList.FirstOrDefault(x => x.ID == RangeSqlID);

        if (rangeSQl != null)
        {
            try
            {
                TMQualityCheckRanges ranges = await rangeSQl.GetRanges(QualityCheckID, list);
                RangeFrom = ranges.From;
                RangeTo = ranges.To;
                OnPropertyChanged(nameof(RangeFrom));
                OnPropertyChanged(nameof(RangeTo));
                OnPropertyChanged(nameof(RangeColor));
            }
            catch (Exception e)
            {
                // After one failure the range SQL is never run again for this detail, and the old
                // limits stay.
                HasBadRangeSql = true;
                await Utils.DisplayError($"Error in Range SQL of Check {Code}.\nSQL: {rangeSQl.Command}\nError: {e.Message}");
            }
        }
    }

    /// <summary>
    /// Sets the limits without SQL and raises RangeColor so the highlight follows.
    /// </summary>
    public void SetRange(double? rangeFrom, double? rangeTo)
    {
        RangeFrom = rangeFrom;
        RangeTo = rangeTo;
        OnPropertyChanged(nameof(RangeFrom));
        OnPropertyChanged(nameof(RangeTo));
        OnPropertyChanged(nameof(RangeColor));
    }

    /// <summary>
    /// Uses ValueSqlID, the same as lookups. The result goes through the Value setter, so
    /// DetailValueChanged and notifications fire, but the typed mirror is not re-parsed here.
    /// </summary>
    public async Task RefreshCalculated(ObservableCollection<TMQualityCheckDetail> list)
    {
        if (!IsCalculated || HasBadSql) return;

        calculatedSQl ??= Global.QualityCheckSQLList.FirstOrDefault(x => x.ID == ValueSqlID);

        if (calculatedSQl != null)
        {
            try
            {
                object calculatedValue = await calculatedSQl.GetCalculatedValue(QualityCheckID, list);
                Value = calculatedValue?.ToString();
            }
            catch (Exception e)
            {
                // On failure the value is cleared and HasBadSql stops later attempts.
                Value = null;
                HasBadSql = true;
                await Utils.DisplayError($"Error in Calculated SQL of Check {Code}.\nSQL: {calculatedSQl.Command}\nError: {e.Message}");
            }
        }
    }

    /// <summary>
    /// Returns a SQL literal for placeholder substitution. The raw value decides NULL, then Utils
    /// formats the typed mirror, so the mirror must be current through SetValue. A state of "N"
    /// also gives NULL.
    /// </summary>
    public string ValueForSql()
    {
        try
        {
            if (value == null)
                return "NULL";
            else if (IsNumber || IsCalculated)
                return Utils.FormatNumber(NumericValue);
            else if (IsDateTime)
                return Utils.FormatDateTime(DateValue);
            else if (IsState)
                return value == "N" ? "NULL" : Utils.FormatString(StringValue);
            else
                return Utils.FormatString(StringValue);
        }
        catch
        {
            Utils.DisplayError("Bad SQl formating in " + Code + ": value=" + Value);
            return "NULL";
        }
    }

    /// <summary>
    /// The detail is passed both as sender and as event argument.
    /// </summary>
    protected virtual void OnDetailValueChanged(TMQualityCheckDetail e)
    {
        if (lastValue != value)
        {
            lastValue = value;
            DetailValueChanged?.Invoke(this, e);
        }
    }

    public Guid ID { get; set; }
    public Guid QualityCheckID { get; set; }
    public int Order { get; set; }
    public int? EditorType { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }

    string value;
    /// <summary>
    /// The setter always stores the value and raises Value and RangeColor, even when the same text
    /// is assigned; only DetailValueChanged is filtered.
    /// </summary>
    public string Value
    {
        get => value;
        set
        {
            this.value = value;
            OnDetailValueChanged(this);
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(RangeColor));
        }
    }

    public ObservableCollection<string> ValueList { get; set; } = new ObservableCollection<string> { };
    public double? RangeFrom { get; set; }
    public double? RangeTo { get; set; }
    public Guid? ValueSqlID { get; set; }

    bool hasBadSql;
    /// <summary>
    /// Shared by the lookup and calculated paths, and setting it also refreshes HasBadDefinition.
    /// </summary>
    public bool HasBadSql
    {
        get => hasBadSql; set
        {
            hasBadSql = value;
            OnPropertyChanged(nameof(HasBadSql));
            OnPropertyChanged(nameof(HasBadDefinition));
        }
    }

    public Guid? RangeSqlID { get; set; }

    bool hasBadRangeSql;
    public bool HasBadRangeSql
    {
        get => hasBadRangeSql; set
        {
            hasBadRangeSql = value;
            OnPropertyChanged(nameof(HasBadRangeSql));
            OnPropertyChanged(nameof(HasBadDefinition));
        }
    }

    public bool HasBadDefinition => HasBadSql || HasBadRangeSql;

    /// <summary>
    /// EditorType codes are: null or 0 separator (skipped during SQL substitution), 1 number, 2
    /// text, 3 lookup, 4 date-time, 5 state, 6 calculated. Any other code falls to the plain string
    /// branch in SetValue.
    /// </summary>
    public bool IsSeparator => EditorType == null || EditorType == 0;
    public bool IsNumber => EditorType == 1;
    public bool IsText => EditorType == 2;
    public bool IsLookup => EditorType == 3;
    public bool IsDateTime => EditorType == 4;
    public bool IsState => EditorType == 5;
    public bool IsCalculated => EditorType == 6;

    /// <summary>
    /// Ranges exist only when a range SQL ID is set, and that gates RefreshRange, Save's range
    /// comparison and RangeColor.
    /// </summary>
    public bool HasRanges => RangeSqlID != null;
    public bool CanEdit { get; set; }

    public string OrigValue { get; set; }
    public double? OrigRangeFrom { get; set; }
    public double? OrigRangeTo { get; set; }


    /// <summary>
    /// Cached SQL entries for RefreshRange and RefreshCalculated, kept once found.
    /// </summary>
    TMQualityCheckSQL rangeSQl;
    TMQualityCheckSQL calculatedSQl;

    DateTime? dateValue;
    public DateTime? DateValue
    {
        get => dateValue; set
        {
            dateValue = value;
            OnPropertyChanged(nameof(DateValue));
        }
    }
    double? numericValue;
    public double? NumericValue
    {
        get => numericValue; set
        {
            numericValue = value;
            OnPropertyChanged(nameof(NumericValue));
        }
    }
    string stringValue;
    public string StringValue
    {
        get => stringValue; set
        {
            stringValue = value;
            OnPropertyChanged(nameof(StringValue));
        }
    }

    /// <summary>
    /// Highlights only when a number is present, ranges exist and the number lies outside an
    /// inclusive range, and a null limit leaves that side open. For example, with From 10 and To
    /// 20, the values 9.5 and 20.1 highlight while 10 and 20 do not.
    /// </summary>
    public Color RangeColor
    {
        get
        {
            Color regular = Utils.FindResource<Color>("LightSecondColor");
            Color highlight = Utils.FindResource<Color>("LightSecondColorHighlight");

            if (numericValue == null || !HasRanges)
                return regular;

            if ((RangeFrom != null && RangeFrom > numericValue) || (RangeTo != null && RangeTo < numericValue))
                return highlight;

            return regular;
        }
    }

}

/// <summary>
/// Item for saving changed detail value.
/// </summary>
public class TMQualityCheckDetailSave : BaseModel
{
    /// <summary>
    /// A state "N" is stored as null for both values, the same as CheckValue. Ranges are always
    /// copied, and SaveRange tells whether they apply.
    /// </summary>
    public TMQualityCheckDetailSave(TMQualityCheckDetail detail)
    {
        ID = detail.ID;
        Caption = detail.Name;
        OrigValue = detail.IsState && detail.OrigValue == "N" ? null : detail.OrigValue;
        Value = detail.IsState && detail.Value == "N" ? null : detail.Value;
        RangeFrom = detail.RangeFrom;
        RangeTo = detail.RangeTo;
        SaveRange = detail.HasRanges;
    }

    public Guid ID { get; set; }
    public string Caption { get; set; }
    public string OrigValue { get; set; }
    public string Value { get; set; }
    public double? RangeFrom { get; set; }
    public double? RangeTo { get; set; }
    public bool SaveRange { get; set; }
}

/// <summary>
/// Parameters of create method and edit events.
/// </summary>
public class TMQualityCheckParams : BaseModel
{
    public TMQualityCheckParams(int module, Guid id)
    {
        Module = module;
        ID = id;
    }

    /// <summary>
    /// Keeps the source ID and builds a display name: for additional controls, the check set plus
    /// the current time; otherwise the production order and material.
    /// </summary>
    public TMQualityCheckParams(int module, TMQualityCheck copyFrom)
    {
        Module = module;
        ID = copyFrom.ID;

        if (module == (int)TMModules.AdditionalControls)
            Name = copyFrom.UsedCheckSet + " from " + DateTime.Now.ToString("HH:mm:ss");
        else
            Name = copyFrom.ProdOrderNo + " - " + copyFrom.Material;
    }

    public int Module { get; set; }

    public Guid ID { get; set; }
    public string Name { get; set; }

}

/// <summary>
/// Range limits of a check detail.
/// </summary>
public class TMQualityCheckRanges : BaseModel
{
    /// <summary>
    /// A null limit means that side is open, as RangeColor treats it.
    /// </summary>
    public double? From { get; set; }
    public double? To { get; set; }
}

/// <summary>
/// Short info of quality check for Manage list.
/// </summary>
public class TMQualityCheckShort : BaseModel
{
    public Guid ID { get; set; }
    public int Module { get; set; }
    public string ProdOrderNo { get; set; }
    public string ProductionLine { get; set; }
    public string Material { get; set; }
    public string UsedCheckSet { get; set; }
    public string Operator { get; set; }
    public DateTime? DateOfCheck { get; set; }

    public bool IsAdditionalControl => Module == (int)TMModules.AdditionalControls;
}

/// <summary>
/// SQl do Quality Check
/// </summary>
public class TMQualityCheckSQL : BaseModel
{
    /// <summary>
    /// Resolved once in the constructor and used for every command this entry runs.
    /// </summary>
    readonly IFABSRestApiClient lorbeliaRestApi;

    /// <summary>
    /// Cache state for GetList: whether a result exists, and for which check ID it was loaded.
    /// </summary>
    bool isFilled;
    Guid? qualityCheckID;

    public ObservableCollection<string> ResultList { get; set; } = new ObservableCollection<string> { };

    public TMQualityCheckSQL()
    {
        lorbeliaRestApi = Resolver.Resolve<IFABSRestApiClient>();
    }

    /// <summary>
    /// Runs the lookup command at most once per instance, unless the command contains #HeadID# and
    /// a different check ID is asked for. A command without the placeholder reuses its first result
    /// for every check, and callers share the returned collection.
    /// </summary>
    public async Task<ObservableCollection<string>> GetList(Guid qualityCheckID)
    {
        if (!isFilled || (Command.Contains("#HeadID#") && qualityCheckID != this.qualityCheckID))
        {
            this.qualityCheckID = qualityCheckID;

            string command = Command.Replace("#HeadID#", qualityCheckID.ToString());
            // If the call throws, isFilled stays false, so the next call tries again.
            ResultList = await lorbeliaRestApi.GetStringListBySQl(command);
            isFilled = true;
        }

        return ResultList;
    }

    /// <summary>
    /// Replaces #HeadID#, then each non-separator detail's #Code# with its ValueForSql literal.
    /// Placeholders with no matching detail stay in the text unchanged.
    /// </summary>
    public async Task<TMQualityCheckRanges> GetRanges(Guid qualityCheckID, ObservableCollection<TMQualityCheckDetail> list)
    {
        string command = Command.Replace("#HeadID#", qualityCheckID.ToString());
        foreach (TMQualityCheckDetail detail in list)
            if (!detail.IsSeparator)
                command = command.Replace("#" + detail.Code + "#", detail.ValueForSql());

        return await lorbeliaRestApi.TMQualityCheckGetRangesBySql(command);
    }

    /// <summary>
    /// Same substitution as GetRanges, but the command returns one value, which may be null.
    /// </summary>
    public async Task<object> GetCalculatedValue(Guid qualityCheckID, ObservableCollection<TMQualityCheckDetail> list)
    {
        string command = Command.Replace("#HeadID#", qualityCheckID.ToString());
        foreach (TMQualityCheckDetail detail in list)
            if (!detail.IsSeparator)
                command = command.Replace("#" + detail.Code + "#", detail.ValueForSql());

        return await lorbeliaRestApi.GetValueBySQl(command);
    }

    public Guid ID { get; set; }
    public char Type { get; set; }
    public string KeyField { get; set; }
    public string ListFields { get; set; }
    public string Command { get; set; }
}

/// <summary>
/// Flat copy of a detail, holding its SQL literal and the command texts of its range and calculated
/// SQL.
/// </summary>
public class TMQualityCheckSQLRefresh : BaseModel
{
    public TMQualityCheckSQLRefresh()
    {
    }

    public TMQualityCheckSQLRefresh(TMQualityCheckDetail detail)
    {
        ID = detail.ID;
        QualityCheckID = detail.QualityCheckID;
        Order = detail.Order;
        Code = detail.Code;
        Value = detail.IsState && detail.Value == "N" ? null : detail.Value;
        ValueForSql = detail.ValueForSql();

        HasRanges = detail.HasRanges;
        // The range command text is copied only when the detail has a range SQL ID.
        if (HasRanges) RangeSql = Global.QualityCheckSQLList.FirstOrDefault(x => x.ID == detail.RangeSqlID).Command;
        RangeFrom = detail.RangeFrom;
        RangeTo = detail.RangeTo;

        IsCalculated = detail.IsCalculated;
        if (IsCalculated) ValueSql = Global.QualityCheckSQLList.FirstOrDefault(x => x.ID == detail.ValueSqlID).Command;

        IsSeparator = detail.IsSeparator;
    }

    public Guid ID { get; set; }
    public Guid QualityCheckID { get; set; }
    public int Order { get; set; }
    public string Code { get; set; }
    public string Value { get; set; }
    public string ValueForSql { get; set; }
    public bool HasRanges { get; set; }
    public string RangeSql { get; set; }
    public double? RangeFrom { get; set; }
    public double? RangeTo { get; set; }
    public bool IsCalculated { get; set; }
    public string ValueSql { get; set; }
    public bool IsSeparator { get; set; }
}

/// <summary>
/// Rip And Panel card.
/// </summary>
public class TMRipAndPanel : BaseModel
{
    public TMRipAndPanel()
    {

    }

    /// <summary>
    /// Copies every settable property, including the background task ID. The Factory and TestType
    /// setters raise their notifications during the copy.
    /// </summary>
    public TMRipAndPanel(TMRipAndPanel copyFrom)
    {
        Factory = copyFrom.Factory;
        Operator = copyFrom.Operator;
        ProdOrder = copyFrom.ProdOrder;
        TestType = copyFrom.TestType;
        TestResult = copyFrom.TestResult;
        Description = copyFrom.Description;
        BackgroundTaskID = copyFrom.BackgroundTaskID;
    }

    /// <summary>
    /// Factory GUID. OnPropertyChanged notifies IsFactorySet so UI can re-evaluate.
    /// </summary>
    Guid factory;
    public Guid Factory
    {
        get => factory;
        set
        {
            factory = value;
            OnPropertyChanged(nameof(Factory));
            OnPropertyChanged(nameof(IsFactorySet));
        }
    }

    public GuidRecord Operator { get; set; }
    public GuidRecord ProdOrder { get; set; }

    StringRecord testType;
    /// <summary>
    /// Setting the test type also refreshes IsOtherType and BackColor, which both depend on its ID.
    /// </summary>
    public StringRecord TestType
    {
        get => testType;
        set
        {
            testType = value;
            OnPropertyChanged(nameof(TestType));
            OnPropertyChanged(nameof(IsOtherType));
            OnPropertyChanged(nameof(BackColor));
        }
    }

    public StringRecord TestResult { get; set; }
    public string Description { get; set; }

    public bool IsOtherType => TestType?.ID == "O";

    public Guid? BackgroundTaskID { get; set; }

    /// <summary>
    /// True when Factory is set.
    /// </summary>
    public bool IsFactorySet => Factory != Guid.Empty;

    /// <summary>
    /// Background color by test type.
    /// </summary>
    public Color BackColor
    {
        get
        {
            // Test type "P" gets blue and "R" gets green; any other type gets white in the light
            // theme and dark grey otherwise.
            Color backColor = Application.Current.RequestedTheme == AppTheme.Light ? Colors.White : Color.FromArgb("#404040");
            if (TestType?.ID == "P")
                backColor = Application.Current.RequestedTheme == AppTheme.Light ? Colors.SkyBlue : Colors.DarkBlue;
            else if (TestType?.ID == "R")
                backColor = Application.Current.RequestedTheme == AppTheme.Light ? Colors.PaleGreen : Colors.DarkGreen;

            return backColor;
        }
    }
}

/// <summary>
/// Wool Consumption card.
/// </summary>
public class TMWoolConsumption : BaseModel
{
    /// <summary>
    /// Factory GUID. OnPropertyChanged notifies IsFactorySet so UI can re-evaluate.
    /// </summary>
    Guid factory;
    public Guid Factory
    {
        get => factory;
        set
        {
            factory = value;
            OnPropertyChanged(nameof(Factory));
            OnPropertyChanged(nameof(IsFactorySet));
        }
    }

    public GuidRecord ProdOrder { get; set; }
    public GuidRecord Operator { get; set; }
    public StringRecord Wool { get; set; }
    public string Material { get; set; }
    public string BatchNo { get; set; }
    public string PalletNo { get; set; }
    public int? UsedQuantity { get; set; }
    public int? NotUsedQuantity { get; set; }

    DateTime? whenReceived;
    /// <summary>
    /// Raises a notification so bound date pickers see changes made in code.
    /// </summary>
    public DateTime? WhenReceived
    {
        get => whenReceived;
        set
        {
            whenReceived = value;
            OnPropertyChanged(nameof(WhenReceived));
        }
    }

    public string LastPalletNo { get; set; }

    /// <summary>True when Factory is set.</summary>
    public bool IsFactorySet => Factory != Guid.Empty;
}

/// <summary>
/// Plain price row with a type, code, name, amount and currency. It has no notifying setters.
/// </summary>
public class TranRowPrice : BaseModel
{
    public Guid ID { get; set; }
    public string Type { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public double Price { get; set; }
    public string Currency { get; set; }
}
