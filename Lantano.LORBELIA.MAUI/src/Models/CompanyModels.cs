/*
 * Data shapes for companies, contacts and the password change. Company, CompanyShort and
 * CompanyBase are what the API client's CompanyGet, CompanyGetListByFilter and
 * CompanyGetListByPerson read, matching property names without regard to case. Their properties
 * are plain auto-properties, so a value set after binding raises no notification.
 */
namespace Lantano.LORBELIA.MAUI.Models
{
    /// <summary>A company as its detail page shows it.</summary>
    public class Company : BaseModel
    {
        public Guid ID { get; set; }
        public string SAPCode { get; set; }
        public string Name { get; set; }
        public string OfficialName { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string WWW { get; set; }
        public string CommonLang { get; set; }
        public bool IsSAPCustomer { get; set; }
        public bool IsGlobalSanctionComp { get; set; }
        public bool HasNotRegistration { get; set; }
        public string Note { get; set; }
        public string Categories { get; set; }
    }

    /// <summary>A row of the company list.</summary>
    public class CompanyShort : BaseModel
    {
        public Guid ID { get; set; }
        public string SAPCode { get; set; }
        public string Name { get; set; }
        public string OfficialName { get; set; }
        /// <summary>
        /// City and country arrive as one text here, while Company holds them as the separate
        /// fields City and Country.
        /// </summary>
        public string CityCountry { get; set; }
    }

    /// <summary>A company related to a person.</summary>
    public class CompanyBase : BaseModel
    {
        public Guid ID { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>The filter of the contact search; the type says which list it opens.</summary>
    public class ContactSearch : BaseModel
    {
        /// <summary>
        /// Company is the first member, so it is the contact type of a new ContactSearch.
        /// </summary>
        public enum TypeOfContactType
        {
            Company,
            Person
        }

        public TypeOfContactType ContactType { get; set; }
        public string SAPCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string OfficialName { get; set; }
        public string City { get; set; }
        /// <summary>
        /// The country is a GuidRecord rather than text like the other filter fields.
        /// </summary>
        public GuidRecord Country { get; set; }
    }

    /// <summary>What the change-password popup returns.</summary>
    public class ChangePassword : BaseModel
    {
        public string CurrPassword { get; set; }
        public string NewPassword { get; set; }
        /// <summary>
        /// IsCancel travels with the two password fields, so one object carries both the choice and
        /// the values.
        /// </summary>
        public bool IsCancel { get; set; }
    }
}
