/*
 * Holds a tax registration and renders it as a single readable line.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class TaxRegistration : BaseModel
{
    public Guid ID { get; set; }
    public string Type { get; set; }
    public string RegNumber { get; set; }
    public bool IsUnregistred { get; set; }
    public string FullRow
    {
        get
        {
            // For example, Type "VAT", RegNumber "123" and IsUnregistred true give "VAT, 123 is
            // unregistred".
            string result = Type;
            if (!string.IsNullOrEmpty(RegNumber))
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ", ";
                }
                result += RegNumber;
            }
            if (IsUnregistred)
            {
                result += " is unregistred";
            }
            return result;
        }
    }
}
