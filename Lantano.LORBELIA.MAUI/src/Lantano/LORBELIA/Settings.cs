/*
 * Stores about fifty app-wide values in MAUI's persistent Preferences store and exposes them as
 * static get/set properties. Each property pairs one private key constant with
 * Preferences.Default. Its getter supplies a fallback value, which is returned whenever the key
 * has never been written. Its setter writes straight through to storage. No value is cached in
 * this class, so every read goes to the store and sees the latest write from anywhere in the app,
 * and values survive app restarts until overwritten.
 */
using Microsoft.Maui.Storage;

namespace Lantano.LORBELIA
{
    // This class wraps up our property in a dynamic
    // property which can be get or set.
    public static class Settings
    {
        //literal keys improve performance when used frequently
        //(constant fields in C# are implicitly static)
        private const string keyServiceSiteRest = "service_site_rest";
        /// <summary>
        /// Each key string must stay unique within this list and unchanged between releases. Two
        /// properties sharing a key would overwrite each other, and renaming a key would make
        /// existing stored values unreachable, so the getter would fall back to its default.
        /// </summary>
        private const string keyBaseAuthUser = "base_auth_user";
        private const string keyBaseAuthPass = "base_auth_pass";
        private const string keyUserID = "user_id";
        private const string keyUserLogin = "user_login";
        private const string keyUserName = "user_name";
        private const string keyUserLang = "user_language";
        private const string keyUserLangID = "user_language_id";
        private const string keyUserLangCode = "user_language_code";
        private const string keyShowPrint = "show_print";
        private const string keyCMToken = "cm_token";
        private const string keyCMTokenOld = "cm_token_old";
        private const string keyClaimExtInt = "claim_extint";
        private const string keyClaimSalesOffice = "claim_salesoffice";
        private const string keyClaimCustomer = "claim_customer";
        private const string keyClaimStatus = "claim_status";
        private const string keyClaimSupplier = "claim_supplier";
        private const string keyClaimResponsible = "claim_responsible";
        private const string keyClaimClaimNumber = "claim_claimnumber";
        private const string keyClaimOrderNumber = "claim_ordernumber";
        private const string keyProjectSAPCode = "project_sapcode";
        private const string keyProjectName = "project_name";
        private const string keyProjectTerritory = "project_territory";
        private const string keyProjectSalesman = "project_salesman";
        private const string keyProjectSpecifier = "project_specifier";
        private const string keyProjectStatus = "project_status";
        private const string keyContactType = "contact_type";
        private const string keyContactSAPCode = "contact_sapcode";
        private const string keyContactFirstName = "contact_firstname";
        private const string keyContactLastName = "contact_lastname";
        private const string keyContactCompanyName = "contact_companyname";
        private const string keyContactOfficialName = "contact_officialname";
        private const string keyContactCity = "contact_city";
        private const string keyContactCountry = "contact_country";
        private const string keyQuotationBranch = "quotation_branch";
        private const string keyQuotationDivision = "quotation_division";
        private const string keyQuotationTerritory = "quotation_territory";
        private const string keyQuotationSalesman = "quotation_salesman";
        private const string keyQuotationIsKeyQuotation = "quotation_iskeyquotation";
        private const string keyPriceApproveNumber = "priceapprove_number";
        private const string keyPriceApproveCustomer = "priceapprove_customer";
        private const string keyPriceApproveBranch = "priceapprove_branch";
        private const string keyPriceApproveDivision = "priceapprove_division";
        private const string keyPriceApproveTerritory = "priceapprove_territory";
        private const string keyPriceApproveSalesman = "priceapprove_salesman";
        private const string keyPriceApproveIssueDateFrom = "priceapprove_issuedatefrom";
        private const string keyPriceApproveIssueDateTo = "priceapprove_issuedateto";
        private const string keyPriceApproveCustomerFilter = "priceapprove_customerfilter";
        private const string keyCameraIsFlashOn = "camera_isflashon";
        private const string keyCameraHasPreview = "camera_haspreview";
        /// <summary>
        /// The getter returns the stored address if one was ever set, otherwise the built-in
        /// fallback. Reading the fallback does not write it to storage, so nothing is persisted
        /// until a caller assigns this property.
        /// </summary>
        public static string ServiceSiteRest
        {
            get { return Preferences.Default.Get(keyServiceSiteRest, "https://app-server.example/Mobile"); }
            set { Preferences.Default.Set(keyServiceSiteRest, value); }
        }

        /// <summary>
        /// This and BaseAuthPass follow the same pattern: a fallback literal is returned until a
        /// caller stores a different value, after which the stored value wins on every later read.
        /// </summary>
        public static string BaseAuthUser
        {
            get { return Preferences.Default.Get(keyBaseAuthUser, "BASE_AUTH_USER_PLACEHOLDER"); }
            set { Preferences.Default.Set(keyBaseAuthUser, value); }
        }

        public static string BaseAuthPass
        {
            get { return Preferences.Default.Get(keyBaseAuthPass, "BASE_AUTH_PASS_PLACEHOLDER"); }
            set { Preferences.Default.Set(keyBaseAuthPass, value); }
        }

        /// <summary>
        /// UserID, UserLogin and UserName all fall back to an empty string, so callers cannot tell
        /// "never set" from "explicitly set to empty"; both read back as string.Empty.
        /// </summary>
        public static string UserID
        {
            get { return Preferences.Default.Get(keyUserID, string.Empty); }
            set { Preferences.Default.Set(keyUserID, value); }
        }

        public static string UserLogin
        {
            get { return Preferences.Default.Get(keyUserLogin, string.Empty); }
            set { Preferences.Default.Set(keyUserLogin, value); }
        }

        public static string UserName
        {
            get { return Preferences.Default.Get(keyUserName, string.Empty); }
            set { Preferences.Default.Set(keyUserName, value); }
        }

        /// <summary>
        /// The three language properties keep separate keys and independent fallbacks ("en",
        /// "1033", "ENG"), and nothing here keeps them in step. Setting UserLang alone leaves
        /// UserLangID and UserLangCode at whatever they held before, so callers must assign all
        /// three together.
        /// </summary>
        public static string UserLang
        {
            get { return Preferences.Default.Get(keyUserLang, "en"); }
            set { Preferences.Default.Set(keyUserLang, value); }
        }

        /// <summary>
        /// The value is kept as a string even though the fallback is numeric, so callers needing a
        /// number must parse it themselves.
        /// </summary>
        public static string UserLangID
        {
            get { return Preferences.Default.Get(keyUserLangID, "1033"); }
            set { Preferences.Default.Set(keyUserLangID, value); }
        }

        public static string UserLangCode
        {
            get { return Preferences.Default.Get(keyUserLangCode, "ENG"); }
            set { Preferences.Default.Set(keyUserLangCode, value); }
        }

        /// <summary>
        /// Stored as a real bool, so the typed Preferences overload is used. An unset key reads as
        /// false.
        /// </summary>
        public static bool ShowPrint
        {
            get { return Preferences.Default.Get(keyShowPrint, false); }
            set { Preferences.Default.Set(keyShowPrint, value); }
        }

        /// <summary>
        /// CMToken and CMTokenOld are stored under two unrelated keys. Nothing in this class copies
        /// the current value into the old one, so any rotation between them has to be done by the
        /// caller, in that order, before overwriting CMToken.
        /// </summary>
        public static string CMToken
        {
            get { return Preferences.Default.Get(keyCMToken, string.Empty); }
            set { Preferences.Default.Set(keyCMToken, value); }
        }

        public static string CMTokenOld
        {
            get { return Preferences.Default.Get(keyCMTokenOld, string.Empty); }
            set { Preferences.Default.Set(keyCMTokenOld, value); }
        }

        /// <summary>
        /// The claim values, from here through ClaimOrderNumber, are independent string slots that
        /// each read as empty until set. Clearing them means assigning string.Empty to each one; no
        /// single call resets the group.
        /// </summary>
        public static string ClaimExtInt
        {
            get { return Preferences.Default.Get(keyClaimExtInt, string.Empty); }
            set { Preferences.Default.Set(keyClaimExtInt, value); }
        }

        public static string ClaimSalesOffice
        {
            get { return Preferences.Default.Get(keyClaimSalesOffice, string.Empty); }
            set { Preferences.Default.Set(keyClaimSalesOffice, value); }
        }

        public static string ClaimCustomer
        {
            get { return Preferences.Default.Get(keyClaimCustomer, string.Empty); }
            set { Preferences.Default.Set(keyClaimCustomer, value); }
        }
        public static string ClaimStatus
        {
            get { return Preferences.Default.Get(keyClaimStatus, string.Empty); }
            set { Preferences.Default.Set(keyClaimStatus, value); }
        }
        public static string ClaimSupplier
        {
            get { return Preferences.Default.Get(keyClaimSupplier, string.Empty); }
            set { Preferences.Default.Set(keyClaimSupplier, value); }
        }
        public static string ClaimResponsible
        {
            get { return Preferences.Default.Get(keyClaimResponsible, string.Empty); }
            set { Preferences.Default.Set(keyClaimResponsible, value); }
        }
        public static string ClaimClaimNumber
        {
            get { return Preferences.Default.Get(keyClaimClaimNumber, string.Empty); }
            set { Preferences.Default.Set(keyClaimClaimNumber, value); }
        }
        public static string ClaimOrderNumber
        {
            get { return Preferences.Default.Get(keyClaimOrderNumber, string.Empty); }
            set { Preferences.Default.Set(keyClaimOrderNumber, value); }
        }
        /// <summary>
        /// The project values follow the same empty-string fallback rule as the claim group, each
        /// with its own key, so a change to one never affects another.
        /// </summary>
        public static string ProjectSAPCode
        {
            get { return Preferences.Default.Get(keyProjectSAPCode, string.Empty); }
            set { Preferences.Default.Set(keyProjectSAPCode, value); }
        }
        public static string ProjectName
        {
            get { return Preferences.Default.Get(keyProjectName, string.Empty); }
            set { Preferences.Default.Set(keyProjectName, value); }
        }
        public static string ProjectTerritory
        {
            get { return Preferences.Default.Get(keyProjectTerritory, string.Empty); }
            set { Preferences.Default.Set(keyProjectTerritory, value); }
        }
        public static string ProjectSalesman
        {
            get { return Preferences.Default.Get(keyProjectSalesman, string.Empty); }
            set { Preferences.Default.Set(keyProjectSalesman, value); }
        }
        public static string ProjectSpecifier
        {
            get { return Preferences.Default.Get(keyProjectSpecifier, string.Empty); }
            set { Preferences.Default.Set(keyProjectSpecifier, value); }
        }
        public static string ProjectStatus
        {
            get { return Preferences.Default.Get(keyProjectStatus, string.Empty); }
            set { Preferences.Default.Set(keyProjectStatus, value); }
        }
        /// <summary>
        /// Unlike its neighbours this is stored as an int, and an unset key reads as 0. A caller
        /// that gives 0 its own meaning cannot tell it apart from "never chosen".
        /// </summary>
        public static int ContactType
        {
            get { return Preferences.Default.Get(keyContactType, 0); }
            set { Preferences.Default.Set(keyContactType, value); }
        }
        /// <summary>
        /// The remaining contact values are plain strings with empty fallbacks, read and written
        /// independently of ContactType.
        /// </summary>
        public static string ContactSAPCode
        {
            get { return Preferences.Default.Get(keyContactSAPCode, string.Empty); }
            set { Preferences.Default.Set(keyContactSAPCode, value); }
        }
        public static string ContactFirstName
        {
            get { return Preferences.Default.Get(keyContactFirstName, string.Empty); }
            set { Preferences.Default.Set(keyContactFirstName, value); }
        }
        public static string ContactLastName
        {
            get { return Preferences.Default.Get(keyContactLastName, string.Empty); }
            set { Preferences.Default.Set(keyContactLastName, value); }
        }
        public static string ContactCompanyName
        {
            get { return Preferences.Default.Get(keyContactCompanyName, string.Empty); }
            set { Preferences.Default.Set(keyContactCompanyName, value); }
        }
        public static string ContactOfficialName
        {
            get { return Preferences.Default.Get(keyContactOfficialName, string.Empty); }
            set { Preferences.Default.Set(keyContactOfficialName, value); }
        }

        public static string ContactCity
        {
            get { return Preferences.Default.Get(keyContactCity, string.Empty); }
            set { Preferences.Default.Set(keyContactCity, value); }
        }

        public static string ContactCountry
        {
            get { return Preferences.Default.Get(keyContactCountry, string.Empty); }
            set { Preferences.Default.Set(keyContactCountry, value); }
        }

        /// <summary>
        /// The quotation values are stored the same way: each is a separate string that reads as
        /// empty until assigned.
        /// </summary>
        public static string QuotationBranch
        {
            get { return Preferences.Default.Get(keyQuotationBranch, string.Empty); }
            set { Preferences.Default.Set(keyQuotationBranch, value); }
        }

        public static string QuotationDivision
        {
            get { return Preferences.Default.Get(keyQuotationDivision, string.Empty); }
            set { Preferences.Default.Set(keyQuotationDivision, value); }
        }

        public static string QuotationTerritory
        {
            get { return Preferences.Default.Get(keyQuotationTerritory, string.Empty); }
            set { Preferences.Default.Set(keyQuotationTerritory, value); }
        }

        public static string QuotationSalesman
        {
            get { return Preferences.Default.Get(keyQuotationSalesman, string.Empty); }
            set { Preferences.Default.Set(keyQuotationSalesman, value); }
        }

        /// <summary>
        /// This is a string, not a bool, with a non-empty fallback of "2". An unset key therefore
        /// reads as "2", and callers comparing against other strings must expect that value on
        /// first run.
        /// </summary>
        public static string QuotationIsKeyQuotation
        {
            get { return Preferences.Default.Get(keyQuotationIsKeyQuotation, "2"); }
            set { Preferences.Default.Set(keyQuotationIsKeyQuotation, value); }
        }

        /// <summary>
        /// The price-approval strings, such as this one and PriceApproveCustomer through
        /// PriceApproveSalesman, each read as empty until assigned.
        /// </summary>
        public static string PriceApproveNumber
        {
            get { return Preferences.Default.Get(keyPriceApproveNumber, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveNumber, value); }
        }

        public static string PriceApproveCustomer
        {
            get { return Preferences.Default.Get(keyPriceApproveCustomer, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveCustomer, value); }
        }

        public static string PriceApproveBranch
        {
            get { return Preferences.Default.Get(keyPriceApproveBranch, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveBranch, value); }
        }

        public static string PriceApproveDivision
        {
            get { return Preferences.Default.Get(keyPriceApproveDivision, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveDivision, value); }
        }

        public static string PriceApproveTerritory
        {
            get { return Preferences.Default.Get(keyPriceApproveTerritory, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveTerritory, value); }
        }

        public static string PriceApproveSalesman
        {
            get { return Preferences.Default.Get(keyPriceApproveSalesman, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveSalesman, value); }
        }

        /// <summary>
        /// DateTime.MinValue is the fallback, so it acts as the "no date chosen" marker. Callers
        /// that filter by date should check for it rather than for null, because a DateTime here is
        /// never null.
        /// </summary>
        public static DateTime PriceApproveIssueDateFrom
        {
            get { return Preferences.Default.Get(keyPriceApproveIssueDateFrom, DateTime.MinValue); }
            set { Preferences.Default.Set(keyPriceApproveIssueDateFrom, value); }
        }

        /// <summary>
        /// This shares the MinValue fallback with PriceApproveIssueDateFrom, but nothing here
        /// checks that the "to" date is later than the "from" date. Both dates are stored exactly
        /// as assigned.
        /// </summary>
        public static DateTime PriceApproveIssueDateTo
        {
            get { return Preferences.Default.Get(keyPriceApproveIssueDateTo, DateTime.MinValue); }
            set { Preferences.Default.Set(keyPriceApproveIssueDateTo, value); }
        }

        /// <summary>
        /// This is stored separately from PriceApproveCustomer, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public static string PriceApproveCustomerFilter
        {
            get { return Preferences.Default.Get(keyPriceApproveCustomerFilter, string.Empty); }
            set { Preferences.Default.Set(keyPriceApproveCustomerFilter, value); }
        }
        /// <summary>
        /// The flag is kept as a string with fallback "0" rather than as a bool. A reader must
        /// compare text, and any value other than the ones callers expect is stored unchanged.
        /// </summary>
        public static string CameraIsFlashOn
        {
            get { return Preferences.Default.Get(keyCameraIsFlashOn, "0"); }
            set { Preferences.Default.Set(keyCameraIsFlashOn, value); }
        }
        /// <summary>
        /// This follows the same string-flag convention as CameraIsFlashOn, with "0" returned until
        /// a caller stores something else.
        /// </summary>
        public static string CameraHasPreview
        {
            get { return Preferences.Default.Get(keyCameraHasPreview, "0"); }
            set { Preferences.Default.Set(keyCameraHasPreview, value); }
        }
    }
}
