/*
 * Holds a login outcome with the user's name, IDs and login, the language as name, number and
 * code, a foreman flag and the service site.
 */
using System;


namespace Lantano.LORBELIA.MAUI.Models
{
    public class DBLoginResult: BaseModel
    {
        public bool Success { get; set; }
        public String Message { get; set; }
        public String UserName { get; set; }
        public String UserID { get; set; }
        public String UserLogin { get; set; }
        public String Language { get; set; }
        public Int32 LanguageID { get; set; }
        public String LanguageCode { get; set; }
        public bool IsForeman { get; set; }
        public String ServiceSite { get; set; }
    }
}
