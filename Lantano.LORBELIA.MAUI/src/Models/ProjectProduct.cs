/*
 * Represents one product attached to a project and turns its fields into display text. One caption
 * combines the type, the name and the quantity. Another combines the description with a
 * "Specified" or "Not Specified" label taken from KSSpecified.
 */
using System.ComponentModel;

namespace Lantano.LORBELIA.MAUI.Models;

public class ProjectProduct : BaseModel
{
    public Guid ID { get; set; }
    public string ProductType { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public double Quantity { get; set; }
    public bool KSSpecified { get; set; }

    public string KSSpecifiedText
    {
        get
        {
            return KSSpecified ? "Specified" : "Not Specified";            
        }
    }

    public string ProductTypeQty
    {
        get
        {
            string result = ProductType;            
            if (!Name.Equals(string.Empty))
            {
                result += String.Format(" ({0})", Name);
            }
            if (!Quantity.Equals(string.Empty))
            {
                // The format adds a thousands separator and up to five decimals with the invariant
                // culture. For example, type "Panel", name "A" and 1234.5 give "Panel (A),
                // Quantity: 1,234.5".
                result += String.Format("{0}: {1}", ", " + "Quantity", Quantity.ToString("#,0.#####", System.Globalization.CultureInfo.InvariantCulture));
            }            
            return result;
        }
    }
    public string DescSpecified
    {
        get
        {
            // The description comes first. A comma is added only when it is non-empty, so an empty
            // description yields just "Specified" or "Not Specified".
            string result = Description;
            if (!string.IsNullOrEmpty(KSSpecifiedText))
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ", ";
                }
                result += KSSpecifiedText;
            }
            return result;
        }
    }
}
