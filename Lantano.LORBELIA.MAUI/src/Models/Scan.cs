/*
 * Keeps the scan's state between calls. NextScan picks the current step and its prompt Name, and
 * returns true when that step is the last. The caller then fills Value, and SaveValue stores Value
 * in the field for that step and clears it. SaveValue reads the step without moving it, so each
 * NextScan must be followed by at most one SaveValue.
 */
namespace Lantano.LORBELIA.MAUI.Models;

/// <summary>
/// Drives a single scan, or a chain of scans when Method is MultiScan, storing each result in its own
/// field.
/// </summary>
public class Scan : BaseModel
{
    public Scan(ScanMethod method)
    {
        Method = method;
    }

    public ScanMethod Method { get; }
    public string Value { get; set; }
    public string ProdNo { get; set; }
    public string ExtInt { get; set; }
    public string Foil { get; set; }
    public string BatchNo { get; set; }
    public string Name { private set; get; }
    public bool IsCancel { get; set; }

    /// <summary>
    /// This starts at the enum's zero value. The first MultiScan step is therefore the member
    /// numbered 1.
    /// </summary>
    ScanMethod currStep;
    public bool NextScan()
    {
        ScanMethod scanMethod;
        bool lastScan;

        if (Method == ScanMethod.MultiScan)
        {
            // The step moves to the next integer value. It is the last step when the following
            // integer is not a defined ScanMethod.
            scanMethod = ++currStep;
            lastScan = !Enum.IsDefined(typeof(ScanMethod), (int)scanMethod + 1);
        }
        else
        {
            scanMethod = Method;
            lastScan = true;
        }

        // A step that is not among the four cases leaves Name at its previous text.
        switch (scanMethod)
        {
            case ScanMethod.ProdOrder:
                Name = "Scan Production Order No.";
                break;
            case ScanMethod.ExtInt:
                Name = "Scan External / Internal";
                break;
            case ScanMethod.Foil:
                Name = "Scan Foil Code";
                break;
            case ScanMethod.BatchNo:
                Name = "Scan Roll Batch No.";
                break;
        }
        return lastScan;
    }
    public void SaveValue()
    {
        ScanMethod scanMethod;

        if (Method == ScanMethod.MultiScan)
        {
            scanMethod = currStep;
        }
        else
        {
            scanMethod = Method;
        }

        switch (scanMethod)
        {
            case ScanMethod.ProdOrder:
                ProdNo = Value;
                break;
            case ScanMethod.ExtInt:
                ExtInt = Value;
                break;
            case ScanMethod.Foil:
                Foil = Value;
                break;
            case ScanMethod.BatchNo:
                BatchNo = Value;
                break;
        }
        // Value is cleared so that the next step starts empty.
        Value = null;        
    }
}
