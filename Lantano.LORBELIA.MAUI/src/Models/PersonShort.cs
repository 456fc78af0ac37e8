/*
 * Short person row for lists, with a combined name and country label.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models;

public class PersonShort : BaseModel
{
    public Guid ID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string SAPCode { get; set; }
    public string Country { get; set; }
    public string CompanyList { get; set; }

    /// <summary>
    /// Puts LastName before FirstName with a space between, then Country after a comma, skipping
    /// empty parts and their separators. Example: LastName "L", FirstName null and Country "C" give
    /// "L, C".
    /// </summary>
    public string FullNameCountry
    {
        get
        {
            var ret = "";
            if (!string.IsNullOrEmpty(LastName))
                ret += LastName;
            if (!string.IsNullOrEmpty(FirstName))
            {
                if (!string.IsNullOrEmpty(ret))
                    ret += " ";
                ret += FirstName;
            }
            if (!string.IsNullOrEmpty(Country))
            {
                if (!string.IsNullOrEmpty(ret))
                    ret += ", ";
                ret += Country;
            }
            return ret;
        }
    }
}
