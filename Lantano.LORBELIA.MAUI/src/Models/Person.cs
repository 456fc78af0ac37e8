/*
 * Contact person record with address, communication and SAP code fields, plus a FullName built
 * from the name parts.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class Person : BaseModel
    {
        public Guid ID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title2 { get; set; }
        public string Gender { get; set; }
        public string ContactType { get; set; }
        public string Position { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string WWW { get; set; }
        /// <summary>
        /// Nullable, so a missing birth day or name day stays null and takes no default date.
        /// </summary>
        public DateTime? BirthDay { get; set; }
        public DateTime? NameDay { get; set; }
        public string SAPCode { get; set; }
        public string SAPName { get; set; }
        public string CommonLang { get; set; }
        public bool IsOptedOut { get; set; }
        public bool IsSAPCustomer { get; set; }
        public string Note { get; set; }
        public string Categories { get; set; }

        /// <summary>
        /// Joins Title, FirstName, LastName and Title2 in that order, skips any null or empty part,
        /// and puts one space only between parts that are present, so no leading or trailing space
        /// appears. Example: Title "T", FirstName null, LastName "L" and Title2 "X" give "T L X";
        /// all four empty gives an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                var ret = "";
                if (!string.IsNullOrEmpty(Title))
                    ret += Title;
                if (!string.IsNullOrEmpty(FirstName))
                {
                    // Testing ret rather than Title adds the separator only when an earlier part
                    // was written.
                    if (!string.IsNullOrEmpty(ret))
                        ret += " ";
                    ret += FirstName;
                }
                if (!string.IsNullOrEmpty(LastName))
                {
                    if (!string.IsNullOrEmpty(ret))
                        ret += " ";
                    ret += LastName;
                }
                if (!string.IsNullOrEmpty(Title2))
                {
                    if (!string.IsNullOrEmpty(ret))
                        ret += " ";
                    ret += Title2;
                }
                return ret;
            }
        }
    }
}
