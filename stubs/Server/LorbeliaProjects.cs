// Stand-in for the ERP back end that cannot be had: LORBELIA's projects, quotations and report
// printing - the search lookups, project and quotation lists and details, the quotation's field
// edits, and reports made as PDF files that are downloaded in chunks. Tables: sql/20_projects.sql.
using System.Globalization;
using System.Text;

namespace Lantano.Server;

public static class LorbeliaProjects
{
    const int PageSize = 50;
    const int ChunkSize = 65536;

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        // Lookups
        h["TerritoryGetRecords"] = async ctx => Records(await ctx.Rows("SELECT id, name FROM lb_pq_territory ORDER BY name"));
        h["TerritoryGetRecordsByDivision"] = async ctx => Records(await ctx.Rows(
            "SELECT t.id, t.name FROM lb_pq_territory t JOIN lb_pq_division d ON d.id = t.division_id " +
            "WHERE ($branch IS NULL OR d.branch_id = $branch) AND ($division IS NULL OR t.division_id = $division) ORDER BY t.name",
            ("$branch", ctx.Str("branchID")), ("$division", ctx.Str("divisionID"))));
        h["DivisionGetRecordsByBranch"] = async ctx => Records(await ctx.Rows(
            "SELECT id, name FROM lb_pq_division WHERE $branch IS NULL OR branch_id = $branch ORDER BY name",
            ("$branch", ctx.Str("branchID"))));
        h["SalesmanGetRecordsByTerritory"] = async ctx => Records(await ctx.Rows(
            "SELECT p.id, p.first_name || ' ' || p.last_name AS name FROM lb_pq_salesman s JOIN lb_person p ON p.id = s.person_id " +
            "WHERE $territory IS NULL OR s.territory_id = $territory ORDER BY p.last_name, p.first_name",
            ("$territory", ctx.Str("territoryID"))));
        h["SpecifierGetRecordsByTerritory"] = async ctx => Records(await ctx.Rows(
            "SELECT id, name FROM lb_pq_specifier WHERE $territory IS NULL OR territory_id = $territory ORDER BY name",
            ("$territory", ctx.Str("territoryID"))));
        h["StatusGetParameter"] = async ctx => Convert.ToInt32(
            await ctx.Scalar("SELECT parameter FROM lb_status WHERE id = $id", ("$id", ctx.Str("statusID")))
            ?? throw new DomainException($"Unknown status {ctx.Str("statusID")}."));
        h["ProjectGetRecordsByFilter"] = async ctx => Records(await ctx.Rows(
            "SELECT id, sap_code || ' ' || name AS name FROM lb_pq_project " +
            "WHERE $filter IS NULL OR $filter = '' OR sap_code LIKE '%' || $filter || '%' OR name LIKE '%' || $filter || '%' ORDER BY sap_code",
            ("$filter", ctx.Str("filter"))));
        h["CompanyGetRecordsIsCustomerByFilter"] = async ctx => Records(await ctx.Rows(
            "SELECT id, name FROM lb_company WHERE is_sap_customer = 1 AND ($filter IS NULL OR $filter = '' OR name LIKE '%' || $filter || '%') " +
            "ORDER BY name", ("$filter", ctx.Str("filter"))));

        // Projects
        h["ProjectGetListSettingsByFilter"] = async ctx =>
            Settings(Convert.ToInt32(await ctx.Scalar("SELECT COUNT(*) FROM lb_pq_project p WHERE " + ProjectFilter, ProjectArgs(ctx))));
        h["ProjectGetListByFilter"] = ProjectGetListByFilter;
        h["ProjectGet"] = ProjectGet;
        h["ProjectProductGetListByProject"] = async ctx => (await ctx.Rows(
            "SELECT * FROM lb_pq_project_product WHERE project_id = $id ORDER BY rowid", ("$id", ctx.Str("projectID"))))
            .Select(r => new
            {
                ID = r["id"],
                ProductType = r["product_type"],
                Name = r["name"],
                Description = r["description"],
                Quantity = Convert.ToDouble(r["quantity"]),
                KSSpecified = Convert.ToInt64(r["ks_specified"]) != 0,
            }).ToList();
        h["QuotationGetListByProject"] = async ctx => QuotationShorts(await ctx.Rows(
            QuotationShortSelect + "WHERE q.project_id = $id ORDER BY q.issue_date DESC, q.doc_no", ("$id", ctx.Str("projectID"))));

        // Quotations
        h["QuotationGetListSettingsByFilter"] = ctx => QuotationSettings(ctx, false);
        h["QuotationGetListByFilter"] = ctx => QuotationList(ctx, false);
        h["QuotationGetListSettingsByFilter2"] = ctx => QuotationSettings(ctx, true);
        h["QuotationGetListByFilter2"] = ctx => QuotationList(ctx, true);
        h["QuotationGet"] = QuotationGet;
        h["QuotationRowGetListByQuotation"] = async ctx => (await ctx.Rows(
            "SELECT id, line, pp_line, kit_line, material, quantity, uom, description FROM lb_pq_quotation_row " +
            "WHERE quotation_id = $id ORDER BY line, pp_line, kit_line", ("$id", ctx.Str("quotationID"))))
            .Select(r => new
            {
                ID = r["id"],
                Line = Convert.ToInt32(r["line"]),
                PPLine = Convert.ToInt32(r["pp_line"]),
                KitLine = Convert.ToInt32(r["kit_line"]),
                Material = r["material"],
                Quantity = Convert.ToDouble(r["quantity"]),
                UOM = r["uom"],
                Description = r["description"],
            }).ToList();
        h["QuotationRowGet"] = QuotationRowGet;
        h["EntityWhenUpdatedGet"] = async ctx => Date(await ctx.Scalar(
            "SELECT when_updated FROM lb_pq_quotation WHERE id = $id", ("$id", ctx.Str("entityID"))));
        h["QuotationEdit"] = QuotationEdit;

        // Reports
        h["LangGetList"] = async ctx => (await ctx.Rows("SELECT id, code FROM lb_lang ORDER BY id"))
            .Select(r => new
            {
                ID = Convert.ToInt32(r["id"]),
                Code = r["code"],
                Iso639 = r["code"],
                SapCode = (r["code"] as string)?.ToUpperInvariant(),
                WebCode = r["code"],
            }).ToList();
        h["ReportGetParameters"] = async ctx => (await ctx.Rows(
            "SELECT * FROM lb_pq_report_parameter WHERE report_name = $name ORDER BY sequence", ("$name", ctx.Str("reportName"))))
            .Select(r => new
            {
                ID = r["id"],
                Sequence = Convert.ToInt32(r["sequence"]),
                Code = r["code"],
                Type = Convert.ToInt32(r["type"]),
                Name = r["name"],
                SQLID = r["sql_id"],
                Value = r["value"],
                Ask = Convert.ToInt64(r["ask"]) != 0,
            }).ToList();
        h["ReportParameterGetListBySQlID"] = ReportParameterGetListBySQlID;
        h["ReportLogoGetList"] = async ctx =>
            (await ctx.Rows("SELECT name FROM lb_pq_report_logo ORDER BY name")).Select(r => r["name"]).ToList();
        h["ReportRequest"] = ReportRequest;
        h["ReportRequestChunk"] = ReportRequestChunk;
    }

    // Filters: an empty text or a null id matches everything; texts match anywhere (LIKE).

    const string ProjectFilter =
        "($projectCode IS NULL OR $projectCode = '' OR p.sap_code LIKE '%' || $projectCode || '%') AND " +
        "($projectName IS NULL OR $projectName = '' OR p.name LIKE '%' || $projectName || '%') AND " +
        "($territoryID IS NULL OR p.territory_id = $territoryID) AND ($salesmanID IS NULL OR p.salesman_id = $salesmanID) AND " +
        "($specifierID IS NULL OR p.specifier_id = $specifierID) AND ($statusID IS NULL OR p.status_id = $statusID)";

    static (string, object?)[] ProjectArgs(Ctx ctx) =>
    [
        ("$projectCode", ctx.Str("projectCode")), ("$projectName", ctx.Str("projectName")), ("$territoryID", ctx.Str("territoryID")),
        ("$salesmanID", ctx.Str("salesmanID")), ("$specifierID", ctx.Str("specifierID")), ("$statusID", ctx.Str("statusID")),
    ];

    static async Task<object?> ProjectGetListByFilter(Ctx ctx)
    {
        var rows = await ctx.Rows(
            "SELECT p.id, p.sap_code, p.name, p.territory_id, t.name AS territory, sp.first_name || ' ' || sp.last_name AS salesman, " +
            "s.name AS specifier, st.name AS status, st.color FROM lb_pq_project p " +
            "LEFT JOIN lb_pq_territory t ON t.id = p.territory_id LEFT JOIN lb_person sp ON sp.id = p.salesman_id " +
            "LEFT JOIN lb_pq_specifier s ON s.id = p.specifier_id LEFT JOIN lb_status st ON st.id = p.status_id " +
            "WHERE " + ProjectFilter + " ORDER BY p.sap_code, p.id LIMIT $size OFFSET $offset",
            ProjectArgs(ctx).Concat(PageArgs(ctx)).ToArray());
        // The list model calls Equals on territory, salesman and specifier, so they are never null.
        return rows.Select(r => new
        {
            ID = r["id"],
            ProjectSAPCode = r["sap_code"],
            ProjectName = r["name"],
            Salesman = r["salesman"] ?? "",
            Specifier = r["specifier"] ?? "",
            Territory = r["territory"] ?? "",
            Status = r["status"],
            StatusColor = r["color"] ?? "#000000",
        }).ToList();
    }

    static async Task<object?> ProjectGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT p.*, t.name AS territory, d.name AS division, b.name AS branch, sp.first_name || ' ' || sp.last_name AS salesman, " +
            "s.name AS specifier, st.name AS status FROM lb_pq_project p " +
            "LEFT JOIN lb_pq_territory t ON t.id = p.territory_id LEFT JOIN lb_pq_division d ON d.id = t.division_id " +
            "LEFT JOIN lb_ec_company b ON b.id = d.branch_id LEFT JOIN lb_person sp ON sp.id = p.salesman_id " +
            "LEFT JOIN lb_pq_specifier s ON s.id = p.specifier_id LEFT JOIN lb_status st ON st.id = p.status_id WHERE p.id = $id",
            ("$id", ctx.Str("projectID"))) ?? throw new DomainException($"Unknown project {ctx.Str("projectID")}.");
        return new
        {
            ID = r["id"],
            ProjectSAPCode = r["sap_code"],
            ProjectName = r["name"],
            InternalDesc = r["internal_desc"],
            Realisation = r["realisation"],
            Country = r["country"],
            Branch = r["branch"],
            Division = r["division"],
            Territory = r["territory"],
            Salesman = r["salesman"],
            Specifier = r["specifier"],
            Technician = r["technician"],
            CS = r["cs"],
            Status = r["status"],
            Chance = Convert.ToInt32(r["chance"]),
            EstOIMonth = r["est_oi_month"],
            EstSalesMonth = r["est_sales_month"],
            FollowUpDate = Date(r["follow_up_date"]),
            Reasons = r["reasons"],
            BuildingUse = r["building_use"],
            DevelopNature = r["develop_nature"],
        };
    }

    const string QuotationShortSelect =
        "SELECT q.id, q.doc_no, c.name AS customer, q.issue_date, st.name AS status, st.color, q.delivery_area, p.name AS project " +
        "FROM lb_pq_quotation q LEFT JOIN lb_company c ON c.id = q.customer_id LEFT JOIN lb_status st ON st.id = q.status_id " +
        "LEFT JOIN lb_pq_project p ON p.id = q.project_id LEFT JOIN lb_pq_territory t ON t.id = q.territory_id " +
        "LEFT JOIN lb_pq_division d ON d.id = t.division_id ";

    static List<object> QuotationShorts(List<Dictionary<string, object?>> rows) => rows.Select(r => (object)new
    {
        ID = r["id"],
        DocNo = r["doc_no"],
        Customer = r["customer"],
        IssueDate = Date(r["issue_date"]),
        Status = r["status"],
        StatusColor = r["color"] ?? "#000000",
        DeliveryArea = r["delivery_area"],
        Project = r["project"],
    }).ToList();

    /// <summary>keyQuotation (the ...2 members): 0 not key, 1 key, 2 all.</summary>
    const string QuotationFilter =
        "($customerID IS NULL OR q.customer_id = $customerID) AND ($statusID IS NULL OR q.status_id = $statusID) AND " +
        "($deliveryArea IS NULL OR $deliveryArea = '' OR q.delivery_area LIKE '%' || $deliveryArea || '%') AND " +
        "($projectID IS NULL OR q.project_id = $projectID) AND " +
        "($quotationNumber IS NULL OR $quotationNumber = '' OR q.doc_no LIKE '%' || $quotationNumber || '%') AND " +
        "($followUpDateFrom IS NULL OR date(q.follow_up_date) >= date($followUpDateFrom)) AND " +
        "($followUpDateTo IS NULL OR date(q.follow_up_date) <= date($followUpDateTo)) AND " +
        "($branchId IS NULL OR d.branch_id = $branchId) AND ($divisionID IS NULL OR t.division_id = $divisionID) AND " +
        "($territoryID IS NULL OR q.territory_id = $territoryID) AND ($salesmanID IS NULL OR q.salesman_id = $salesmanID) AND " +
        "($keyQuotation = 2 OR q.is_key_quotation = $keyQuotation)";

    static (string, object?)[] QuotationArgs(Ctx ctx, bool withKey) =>
    [
        ("$customerID", ctx.Str("customerID")), ("$statusID", ctx.Str("statusID")), ("$deliveryArea", ctx.Str("deliveryArea")),
        ("$projectID", ctx.Str("projectID")), ("$quotationNumber", ctx.Str("quotationNumber")),
        ("$followUpDateFrom", Text(ctx.Arg<DateTime?>("followUpDateFrom"))), ("$followUpDateTo", Text(ctx.Arg<DateTime?>("followUpDateTo"))),
        ("$branchId", ctx.Str("branchId")), ("$divisionID", ctx.Str("divisionID")), ("$territoryID", ctx.Str("territoryID")),
        ("$salesmanID", ctx.Str("salesmanID")), ("$keyQuotation", withKey ? ctx.Arg<int>("keyQuotation") : 2),
    ];

    static async Task<object?> QuotationSettings(Ctx ctx, bool withKey) => Settings(Convert.ToInt32(await ctx.Scalar(
        "SELECT COUNT(*) FROM lb_pq_quotation q LEFT JOIN lb_pq_territory t ON t.id = q.territory_id " +
        "LEFT JOIN lb_pq_division d ON d.id = t.division_id WHERE " + QuotationFilter, QuotationArgs(ctx, withKey))));

    static async Task<object?> QuotationList(Ctx ctx, bool withKey) => QuotationShorts(await ctx.Rows(
        QuotationShortSelect + "WHERE " + QuotationFilter + " ORDER BY q.issue_date DESC, q.doc_no, q.id LIMIT $size OFFSET $offset",
        QuotationArgs(ctx, withKey).Concat(PageArgs(ctx)).ToArray()));

    static async Task<object?> QuotationGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT q.*, st.name AS status, st.parameter AS status_param, c.name AS customer, pa.name AS payer, bp.name AS bill_to_party, " +
            "su.name AS supplier, pr.name AS project, " +
            "cc.first_name || ' ' || cc.last_name AS cust_contact, sm.first_name || ' ' || sm.last_name AS salesman, " +
            "cs.first_name || ' ' || cs.last_name AS cust_service, pe.first_name || ' ' || pe.last_name AS project_engineer " +
            "FROM lb_pq_quotation q LEFT JOIN lb_status st ON st.id = q.status_id " +
            "LEFT JOIN lb_company c ON c.id = q.customer_id LEFT JOIN lb_company pa ON pa.id = q.payer_id " +
            "LEFT JOIN lb_company bp ON bp.id = q.bill_to_party_id LEFT JOIN lb_company su ON su.id = q.supplier_id " +
            "LEFT JOIN lb_pq_project pr ON pr.id = q.project_id " +
            "LEFT JOIN lb_person cc ON cc.id = q.cust_contact_id LEFT JOIN lb_person sm ON sm.id = q.salesman_id " +
            "LEFT JOIN lb_person cs ON cs.id = q.cust_service_id LEFT JOIN lb_person pe ON pe.id = q.project_engineer_id " +
            "WHERE q.id = $id", ("$id", ctx.Str("quotationID"))) ?? throw new DomainException($"Unknown quotation {ctx.Str("quotationID")}.");
        return new
        {
            ID = r["id"],
            DocNo = r["doc_no"],
            CanEditQuotation = Convert.ToInt64(r["can_edit"]) != 0,
            ExtDocNo = r["ext_doc_no"],
            StatusID = r["status_id"],
            Status = r["status"],
            StatusParam = Convert.ToInt32(r["status_param"] ?? 0L),
            CustomerID = r["customer_id"],
            Customer = r["customer"],
            PayerID = r["payer_id"],
            Payer = r["payer"],
            BillToPartyID = r["bill_to_party_id"],
            BillToParty = r["bill_to_party"],
            CustContactID = r["cust_contact_id"],
            CustContact = r["cust_contact"],
            SalesmanID = r["salesman_id"],
            Salesman = r["salesman"],
            ProjectID = r["project_id"],
            Project = r["project"],
            CustServiceID = r["cust_service_id"],
            CustService = r["cust_service"],
            ProjectEngineerID = r["project_engineer_id"],
            ProjectEngineer = r["project_engineer"],
            SupplierID = r["supplier_id"],
            Supplier = r["supplier"],
            DeliveryArea = r["delivery_area"],
            DeliveryPlace = r["delivery_place"],
            DeliveryDetail = r["delivery_detail"],
            DeliveryCondition = r["delivery_condition"],
            IssueDate = Date(r["issue_date"]),
            Validity = Convert.ToInt32(r["validity"]),
            DueDate = Date(r["due_date"]),
            PriceValidity = Date(r["price_validity"]),
            FollowUpDate = Date(r["follow_up_date"]),
            PaymentCondition = r["payment_condition"],
            Currency = r["currency"],
            BaseSum = Convert.ToDouble(r["base_sum"]),
            VATSum = Convert.ToDouble(r["vat_sum"]),
            Rounding = Convert.ToDouble(r["rounding"]),
            TotalPrice = Convert.ToDouble(r["total_price"]),
            TransportCost = Convert.ToDouble(r["transport_cost"]),
            EstDeliveryMonth = r["est_delivery_month"],
            WhenUpdated = Date(r["when_updated"]),
            StatusDescription = r["status_description"],
            IsKeyQuotation = Convert.ToInt64(r["is_key_quotation"]) != 0,
        };
    }

    static async Task<object?> QuotationRowGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT r.*, c.name AS supplier FROM lb_pq_quotation_row r LEFT JOIN lb_company c ON c.id = r.supplier_id WHERE r.id = $id",
            ("$id", ctx.Str("quotationRowID"))) ?? throw new DomainException($"Unknown quotation row {ctx.Str("quotationRowID")}.");
        return new
        {
            ID = r["id"],
            Line = Convert.ToInt32(r["line"]),
            PPLine = Convert.ToInt32(r["pp_line"]),
            KitLine = Convert.ToInt32(r["kit_line"]),
            Option = r["option"],
            Section = r["section"],
            Material = r["material"],
            SupplierID = r["supplier_id"],
            Supplier = r["supplier"],
            SupplyType = r["supply_type"],
            Quantity = Convert.ToDouble(r["quantity"]),
            UOM = r["uom"],
            UnitPrice = Convert.ToDouble(r["unit_price"]),
            TotalPrice = Convert.ToDouble(r["total_price"]),
            RecomendedPrice = Convert.ToDouble(r["recomended_price"]),
            Discount = Convert.ToDouble(r["discount"]),
            TransferCost = Convert.ToDouble(r["transfer_cost"]),
            Currency = r["currency"],
            Status = r["status"],
            Description = r["description"],
            MaterialMask = r["material_mask"],
        };
    }

    /// <summary>
    /// The quotation's fields that the app edits, by the column names it sends. Moving the issue
    /// date keeps the validity and moves the due date; a new due date sets the validity.
    /// </summary>
    static readonly Dictionary<string, string> EditableFields = new()
    {
        ["thdStatus_stsID"] = "UPDATE lb_pq_quotation SET status_id = $guid",
        ["thdEstDeliveryMonth"] = "UPDATE lb_pq_quotation SET est_delivery_month = $text",
        ["thdIssueDate"] = "UPDATE lb_pq_quotation SET issue_date = $date, due_date = strftime('%Y-%m-%dT%H:%M:%S', $date, '+' || validity || ' days')",
        ["thdDueDate"] = "UPDATE lb_pq_quotation SET due_date = $date, validity = CAST(julianday($date) - julianday(issue_date) AS INTEGER)",
        ["thdFollowUpDate"] = "UPDATE lb_pq_quotation SET follow_up_date = $date",
        ["thdKeyQuotation"] = "UPDATE lb_pq_quotation SET is_key_quotation = $truefalse",
    };

    /// <summary>Both overloads: the one without truefalse sends none, which reads as false.</summary>
    static async Task<object?> QuotationEdit(Ctx ctx)
    {
        string? field = ctx.Str("fieldName");
        if (field == null || !EditableFields.TryGetValue(field, out var update))
            throw new DomainException($"The field {field} of a quotation cannot be edited.");
        int count = await ctx.Exec(update + ", when_updated = $now WHERE id = $id",
            ("$guid", ctx.Str("guid")), ("$text", ctx.Str("text")), ("$date", Text(ctx.Arg<DateTime?>("date"))),
            ("$truefalse", ctx.Arg<bool>("truefalse") ? 1 : 0), ("$now", Ctx.Now()), ("$id", ctx.Str("quotationID")));
        if (count == 0) throw new DomainException($"Unknown quotation {ctx.Str("quotationID")}.");
        return Ctx.NoBody;
    }

    /// <summary>Runs the lookup's stored SQL command; the first column of each row is a value.</summary>
    static async Task<object?> ReportParameterGetListBySQlID(Ctx ctx)
    {
        string command = await ctx.Scalar("SELECT command FROM lb_pq_report_sql WHERE id = $id", ("$id", ctx.Str("sqlID"))) as string
            ?? throw new DomainException($"Unknown report SQL {ctx.Str("sqlID")}.");
        return (await ctx.Rows(command)).Select(r => Convert.ToString(r.Values.First(), CultureInfo.InvariantCulture)).ToList();
    }

    /// <summary>
    /// Makes the report as a one-page PDF (its name, file and parameters as text), keeps it under
    /// the request's ID and answers its length; ReportRequestChunk hands it out.
    /// </summary>
    static async Task<object?> ReportRequest(Ctx ctx)
    {
        var request = ctx.Arg<ReportRequestBody>("reportRequest") ?? throw new DomainException("No report request.");
        if (string.IsNullOrEmpty(request.ReportName)) throw new DomainException("The report request names no report.");

        var lines = new List<string>
        {
            "LORBELIA report: " + request.ReportName,
            "File: " + request.FileName + ".pdf",
            "Printed: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " by " + ctx.UserLogin,
            "",
            "Parameters:",
        };
        foreach (string part in (request.Parameters ?? "").Split(", ", StringSplitOptions.RemoveEmptyEntries))
            lines.AddRange(Wrap("  " + part, 90));
        byte[] pdf = Pdf(lines);

        await ctx.Exec(
            "INSERT OR REPLACE INTO lb_pq_report_file (id, user_id, report_name, file_name, parameters, data, created_at) " +
            "VALUES ($id, $user, $report, $file, $parameters, $data, $now)",
            ("$id", request.ID.ToString()), ("$user", ctx.UserId), ("$report", request.ReportName), ("$file", request.FileName),
            ("$parameters", request.Parameters), ("$data", pdf), ("$now", Ctx.Now()));
        return (long)pdf.Length;
    }

    static async Task<object?> ReportRequestChunk(Ctx ctx)
    {
        long startAt = ctx.Arg<long>("startAt");
        var r = await ctx.Row(
            "SELECT length(data) AS size, substr(data, $start + 1, $chunk) AS part FROM lb_pq_report_file WHERE id = $id",
            ("$start", startAt), ("$chunk", ChunkSize), ("$id", ctx.Str("fileID")))
            ?? throw new DomainException($"Unknown report file {ctx.Str("fileID")}.");
        byte[] part = r["part"] as byte[] ?? [];
        return new { FileID = ctx.Str("fileID"), Buffer = Convert.ToBase64String(part), StartAt = startAt };
    }

    record ReportRequestBody(Guid ID, string? Type, string? ReportName, string? Parameters, string? FileName);

    /// <summary>A minimal PDF 1.4: one A4 page with the lines in Helvetica.</summary>
    static byte[] Pdf(IEnumerable<string> lines)
    {
        var text = new StringBuilder("BT /F1 11 Tf 14 TL 50 800 Td\n");
        foreach (string line in lines)
            text.Append('(').Append(Escape(line)).Append(") '\n");
        text.Append("ET\n");
        byte[] stream = Encoding.Latin1.GetBytes(text.ToString());

        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        };
        using var pdf = new MemoryStream();
        void Write(string s) { byte[] b = Encoding.Latin1.GetBytes(s); pdf.Write(b, 0, b.Length); }

        var offsets = new List<long>();
        Write("%PDF-1.4\n");
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Position);
            Write($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        offsets.Add(pdf.Position);
        Write($"5 0 obj\n<< /Length {stream.Length} >>\nstream\n");
        pdf.Write(stream, 0, stream.Length);
        Write("endstream\nendobj\n");

        long xref = pdf.Position;
        Write($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
        foreach (long offset in offsets)
            Write($"{offset:D10} 00000 n \n");
        Write($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return pdf.ToArray();
    }

    /// <summary>A PDF string's text: backslash and parentheses escaped, what Latin-1 lacks as '?'.</summary>
    static string Escape(string s)
    {
        string text = new(s.Select(c => c > 255 ? '?' : c).ToArray());
        return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
    }

    static IEnumerable<string> Wrap(string line, int width)
    {
        for (int i = 0; i < line.Length; i += width)
            yield return line.Substring(i, Math.Min(width, line.Length - i));
    }

    /// <summary>id/name rows as GuidRecords.</summary>
    static List<object> Records(List<Dictionary<string, object?>> rows) =>
        rows.Select(r => (object)new { ID = r["id"], Name = r["name"], Name2 = (string?)null, Sort = 0 }).ToList();

    /// <summary>A stored date (yyyy-MM-ddTHH:mm:ss) as a DateTime, null stays null.</summary>
    static DateTime? Date(object? value) =>
        value is string s && s.Length > 0 ? DateTime.Parse(s, CultureInfo.InvariantCulture) : null;

    /// <summary>A date as it is stored.</summary>
    static string? Text(DateTime? value) => value?.ToString("s", CultureInfo.InvariantCulture);

    /// <summary>pageNo counts from 1.</summary>
    static (string, object?)[] PageArgs(Ctx ctx) =>
        [("$size", PageSize), ("$offset", (Math.Max(ctx.Arg<int>("pageNo"), 1) - 1) * PageSize)];

    static object Settings(int rowCount) => new { RowCount = rowCount, PageCount = (rowCount + PageSize - 1) / PageSize };
}
