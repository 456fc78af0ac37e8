/*
 * Represents one input parameter of a report, with every kind of value held in the string Value.
 * IsChecked and DateValue read and write Value as "1"/"0" or as a fixed-format timestamp.
 * FillValueList loads a lookup's choices from the API using SQLID. GetParamValue then renders the
 * parameter as a "Code=value" fragment whose form depends on Type.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Models;

public class ReportParameter : BaseModel
{
    public Guid ID { get; set; }
    public int Sequence { get; set; }
    public string Code { get; set; }
    public int Type { get; set; }
    public string Name { get; set; }
    public Guid? SQLID { get; set; }
    public string Value { get; set; }
    public bool Ask { get; set; }
    public ObservableCollection<string> ValueList { get; set; } = new ObservableCollection<string>();

    /// <summary>
    /// Any Value other than exactly "1", including null, reads as unchecked.
    /// </summary>
    public bool IsChecked
    {
        set
        {
            if (value == true)
            {
                Value = "1";
            }
            else
            {
                Value = "0";
            }
        }
        get
        {
            return Value == "1";
        }
    }
    public DateTime? DateValue
    {
        get
        {
            DateTime dt;
            // Only text in exactly the "yyyy-MM-dd HH:mm:ss.fff" invariant format parses. Any
            // other text reads as null.
            if (Value != null
                && Value != ""
                && DateTime.TryParseExact(Value, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }
            else
            {
                return null;
            }
        }
        set
        {
            if (value == null)
            {
                Value = null;
            }
            else
            {
                Value = value.Value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            // Both names are raised because Value and DateValue share one backing value.
            OnPropertyChanged("Value");
            OnPropertyChanged("DateValue");
        }
    }

    /// <summary>
    /// SQLID must be set before this call, because .Value on a null Guid? throws. The list is
    /// replaced rather than filled, so a change notice is needed.
    /// </summary>
    public async Task FillValueList()
    {
        var apiClient = Resolver.Resolve<IFABSRestApiClient>();
        ValueList = await apiClient.ReportParameterGetListBySQlID(this.SQLID.Value);
        OnPropertyChanged("ValueList");
    }

    /// <summary>
    /// Types 2 and 3 are written unquoted, and type 3 turns an empty value into 0. All other types
    /// are quoted, with each apostrophe doubled, so O'Neil becomes NAME='O''Neil'.
    /// </summary>
    public string GetParamValue()
    {
        switch (Type)
        {
            case 2:
                return Code + "=" + Value;
            case 3:
                return Code + "=" + (String.IsNullOrEmpty(Value) ? "0" : Value);
            case 4:
                return Code + "=" + Utils.FormatDateTime(DateValue);
            default:
                return Code + "='" + Value?.Replace("'", "''") + "'";
        }
    }
}
