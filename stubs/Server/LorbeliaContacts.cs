// Stand-in for the ERP back end that cannot be had: LORBELIA's contacts (contact search, company
// and person lists and details), on the tables of sql/10_contacts.sql.
namespace Lantano.Server;

public static class LorbeliaContacts
{
    const int PageSize = 50;

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["CountryGetRecords"] = async ctx =>
            (await ctx.Rows("SELECT id, name, sort FROM lb_country ORDER BY sort, name"))
                .Select(r => new { ID = r["id"], Name = r["name"], Name2 = (string?)null, Sort = Convert.ToInt32(r["sort"]) }).ToList();

        h["CompanyGetListSettingsByFilter"] = async ctx =>
            Settings(Convert.ToInt32(await ctx.Scalar("SELECT COUNT(*) FROM lb_company c WHERE " + CompanyFilter, CompanyArgs(ctx))));

        h["CompanyGetListByFilter"] = async ctx =>
        {
            var args = CompanyArgs(ctx).Concat(PageArgs(ctx)).ToArray();
            var rows = await ctx.Rows(
                "SELECT c.id, c.sap_code, c.name, c.official_name, c.city, k.name AS country FROM lb_company c " +
                "LEFT JOIN lb_country k ON k.id = c.country_id WHERE " + CompanyFilter +
                " ORDER BY c.name, c.id LIMIT $size OFFSET $offset", args);
            return rows.Select(r => new
            {
                ID = r["id"],
                SAPCode = r["sap_code"],
                Name = r["name"],
                OfficialName = r["official_name"],
                CityCountry = string.Join(", ", new[] { r["city"] as string, r["country"] as string }.Where(s => !string.IsNullOrEmpty(s))),
            }).ToList();
        };

        h["CompanyGet"] = async ctx =>
        {
            var r = await ctx.Row(
                "SELECT c.*, k.name AS country FROM lb_company c LEFT JOIN lb_country k ON k.id = c.country_id WHERE c.id = $id",
                ("$id", ctx.Str("companyID"))) ?? throw new DomainException($"Unknown company {ctx.Str("companyID")}.");
            return new
            {
                ID = r["id"],
                SAPCode = r["sap_code"],
                Name = r["name"],
                OfficialName = r["official_name"],
                Street = r["street"],
                City = r["city"],
                ZipCode = r["zip_code"],
                Country = r["country"],
                Phone = r["phone"],
                Email = r["email"],
                WWW = r["www"],
                CommonLang = r["common_lang"],
                IsSAPCustomer = Convert.ToInt64(r["is_sap_customer"]) != 0,
                IsGlobalSanctionComp = Convert.ToInt64(r["is_global_sanction_comp"]) != 0,
                HasNotRegistration = Convert.ToInt64(r["has_not_registration"]) != 0,
                Note = r["note"],
                Categories = r["categories"],
            };
        };

        h["CompanyGetListByPerson"] = async ctx =>
            (await ctx.Rows(
                "SELECT c.id, c.name FROM lb_company_person cp JOIN lb_company c ON c.id = cp.company_id " +
                "WHERE cp.person_id = $id ORDER BY c.name", ("$id", ctx.Str("personID"))))
                .Select(r => new { ID = r["id"], CompanyName = r["name"] }).ToList();

        h["PersonGetListSettingsByFilter"] = async ctx =>
            Settings(Convert.ToInt32(await ctx.Scalar("SELECT COUNT(*) FROM lb_person p WHERE " + PersonFilter, PersonArgs(ctx))));

        h["PersonGetListByFilter"] = async ctx =>
        {
            var args = PersonArgs(ctx).Concat(PageArgs(ctx)).ToArray();
            var rows = await ctx.Rows(
                "SELECT p.id, p.first_name, p.last_name, p.sap_code, k.name AS country, " +
                "(SELECT group_concat(name, ', ') FROM (SELECT c.name FROM lb_company_person cp JOIN lb_company c ON c.id = cp.company_id " +
                "WHERE cp.person_id = p.id ORDER BY c.name)) AS companies " +
                "FROM lb_person p LEFT JOIN lb_country k ON k.id = p.country_id WHERE " + PersonFilter +
                " ORDER BY p.last_name, p.first_name, p.id LIMIT $size OFFSET $offset", args);
            return rows.Select(r => new
            {
                ID = r["id"],
                FirstName = r["first_name"],
                LastName = r["last_name"],
                SAPCode = r["sap_code"],
                Country = r["country"],
                CompanyList = r["companies"],
            }).ToList();
        };

        h["PersonGet"] = async ctx =>
        {
            var r = await ctx.Row(
                "SELECT p.*, k.name AS country FROM lb_person p LEFT JOIN lb_country k ON k.id = p.country_id WHERE p.id = $id",
                ("$id", ctx.Str("personID"))) ?? throw new DomainException($"Unknown person {ctx.Str("personID")}.");
            return new
            {
                ID = r["id"],
                Title = r["title"],
                FirstName = r["first_name"],
                LastName = r["last_name"],
                Title2 = r["title2"],
                Gender = r["gender"],
                ContactType = r["contact_type"],
                Position = r["position"],
                Street1 = r["street1"],
                Street2 = r["street2"],
                City = r["city"],
                PostalCode = r["postal_code"],
                Country = r["country"],
                Phone = r["phone"],
                Fax = r["fax"],
                Mobile = r["mobile"],
                Email = r["email"],
                WWW = r["www"],
                BirthDay = r["birth_day"],
                NameDay = r["name_day"],
                SAPCode = r["sap_code"],
                SAPName = r["sap_name"],
                CommonLang = r["common_lang"],
                IsOptedOut = Convert.ToInt64(r["is_opted_out"]) != 0,
                IsSAPCustomer = Convert.ToInt64(r["is_sap_customer"]) != 0,
                Note = r["note"],
                Categories = r["categories"],
            };
        };

        h["PersonGetListByCompany"] = async ctx =>
            (await ctx.Rows(
                "SELECT p.id, p.title, p.first_name, p.last_name, p.title2, cp.internal_name FROM lb_company_person cp " +
                "JOIN lb_person p ON p.id = cp.person_id WHERE cp.company_id = $id ORDER BY p.last_name, p.first_name",
                ("$id", ctx.Str("companyID"))))
                .Select(r => new
                {
                    ID = r["id"],
                    PersonName = string.Join(" ", new[] { r["title"], r["first_name"], r["last_name"], r["title2"] }
                        .Select(v => v as string).Where(s => !string.IsNullOrEmpty(s))),
                    InternalName = r["internal_name"],
                }).ToList();

        h["TaxRegistrationGetListByCompany"] = async ctx =>
            (await ctx.Rows(
                "SELECT id, type, reg_number, is_unregistred FROM lb_tax_registration WHERE company_id = $id ORDER BY type, id",
                ("$id", ctx.Str("companyID"))))
                .Select(r => new
                {
                    ID = r["id"],
                    Type = r["type"],
                    RegNumber = r["reg_number"],
                    IsUnregistred = Convert.ToInt64(r["is_unregistred"]) != 0,
                }).ToList();

        // The quotations are the projects area's (lb_pq_quotation, sql/20_projects.sql); newest first.
        h["QuotationGetListByCompany"] = async ctx =>
            (await ctx.Rows(
                "SELECT q.id, q.doc_no, c.name AS customer, q.issue_date, st.name AS status, st.color, q.delivery_area, p.name AS project " +
                "FROM lb_pq_quotation q LEFT JOIN lb_company c ON c.id = q.customer_id LEFT JOIN lb_status st ON st.id = q.status_id " +
                "LEFT JOIN lb_pq_project p ON p.id = q.project_id WHERE q.customer_id = $id ORDER BY q.issue_date DESC, q.doc_no",
                ("$id", ctx.Str("companyID"))))
                .Select(r => new
                {
                    ID = r["id"],
                    DocNo = r["doc_no"],
                    Customer = r["customer"],
                    IssueDate = r["issue_date"],
                    Status = r["status"],
                    StatusColor = r["color"] ?? "#000000",
                    DeliveryArea = r["delivery_area"],
                    Project = r["project"],
                }).ToList();
    }

    // Filters: an empty text filter matches everything; texts match anywhere (LIKE, ASCII case-insensitive).

    const string CompanyFilter =
        "($sapCode IS NULL OR $sapCode = '' OR c.sap_code LIKE '%' || $sapCode || '%') AND " +
        "($name IS NULL OR $name = '' OR c.name LIKE '%' || $name || '%') AND " +
        "($officialName IS NULL OR $officialName = '' OR c.official_name LIKE '%' || $officialName || '%') AND " +
        "($city IS NULL OR $city = '' OR c.city LIKE '%' || $city || '%') AND " +
        "($countryID IS NULL OR c.country_id = $countryID)";

    static (string, object?)[] CompanyArgs(Ctx ctx) =>
    [
        ("$sapCode", ctx.Str("sapCode")), ("$name", ctx.Str("name")), ("$officialName", ctx.Str("officialName")),
        ("$city", ctx.Str("city")), ("$countryID", ctx.Str("countryID")),
    ];

    const string PersonFilter =
        "($sapCode IS NULL OR $sapCode = '' OR p.sap_code LIKE '%' || $sapCode || '%') AND " +
        "($firstName IS NULL OR $firstName = '' OR p.first_name LIKE '%' || $firstName || '%') AND " +
        "($lastName IS NULL OR $lastName = '' OR p.last_name LIKE '%' || $lastName || '%') AND " +
        "($countryID IS NULL OR p.country_id = $countryID) AND " +
        "($companyName IS NULL OR $companyName = '' OR EXISTS (SELECT 1 FROM lb_company_person cp JOIN lb_company c ON c.id = cp.company_id " +
        "WHERE cp.person_id = p.id AND c.name LIKE '%' || $companyName || '%'))";

    static (string, object?)[] PersonArgs(Ctx ctx) =>
    [
        ("$sapCode", ctx.Str("sapCode")), ("$firstName", ctx.Str("firstName")), ("$lastName", ctx.Str("lastName")),
        ("$countryID", ctx.Str("countryID")), ("$companyName", ctx.Str("companyName")),
    ];

    /// <summary>pageNo counts from 1.</summary>
    static (string, object?)[] PageArgs(Ctx ctx) =>
        [("$size", PageSize), ("$offset", (Math.Max(ctx.Arg<int>("pageNo"), 1) - 1) * PageSize)];

    static object Settings(int rowCount) => new { RowCount = rowCount, PageCount = (rowCount + PageSize - 1) / PageSize };
}
