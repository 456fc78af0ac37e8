// Stand-in for the ERP back end that cannot be had: LORBELIA's approvals, on the tables of
// sql/40_approvals.sql and the claims area's requests. The caller (X-User-ID) is the approver:
// claim requests wait for the lb_ec_person with the user's id, documents for the
// lb_da_authorizing_person with it, prices for the lb_pa_price_approve rows of the user. Customers
// are the contacts area's lb_company, projects the projects area's lb_pq_project.
// ECAuthorizingPersonGetList is the claims area's (LorbeliaClaims.cs).
using System.Globalization;

namespace Lantano.Server;

public static class LorbeliaApprovals
{
    const int PageSize = 20;

    /// <summary>An authorization that nobody has decided yet.</summary>
    const string Pending = "COALESCE(auth_status, '') IN ('', 'P')";

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        // Claim request approval
        h["ECRequestToApproveGetList"] = async ctx => (await ctx.Rows(
            "SELECT r.id, c.claim_no, r.request_type, r.requested_amount, r.description FROM lb_ec_authorizing_person a " +
            "JOIN lb_ec_request r ON r.id = a.request_id JOIN lb_ec_claim c ON c.id = r.claim_id " +
            "WHERE a.person_id = $user AND " + Pending + " ORDER BY c.claim_no, r.rowid",
            ("$user", ctx.RequireUser()))).Select(r => new
            {
                RequestID = r["id"],
                ClaimNo = r["claim_no"],
                RequestType = RequestTypeName(r["request_type"]),
                RequestTypeColor = r["request_type"] switch { "C" => "#1F4E8C", "R" => "#E69500", _ => "#2E8B57" },
                RequestDesc = r["description"],
                RequestedAmount = Convert.ToDouble(r["requested_amount"] ?? 0.0),
                RequestedAmountCurrency = "EUR",
            }).ToList();
        h["ECRequestToApproveGet"] = ECRequestToApproveGet;
        h["ECRootCauseGetListByRequest"] = async ctx => await ctx.Rows(
            "SELECT rc.id AS ID, t.name AS Type, rc.type_id AS TypeID, rc.root_cause AS RootCause FROM lb_ec_root_cause rc " +
            "JOIN lb_ec_request r ON r.claim_id = rc.claim_id LEFT JOIN lb_ec_root_cause_type t ON t.id = rc.type_id " +
            "WHERE r.id = $request ORDER BY rc.rowid", ("$request", ctx.Str("requestID")));
        h["ECActionGetListByRequest"] = async ctx => Dates(await ctx.Rows(
            "SELECT a.id AS ID, a.action_type_id AS ActionTypeID, t.name AS ActionType, a.action_desc AS ActionDesc, " +
            "a.target_date AS TargetDate, a.closed_date AS ClosedDate, a.verification_date AS VerificationDate, " +
            "a.verification_comment AS VerificationComment, rt.name AS RCType, a.root_cause_id AS RootCauseID, rc.root_cause AS RootCause, " +
            "a.responsible_id AS ResponsibleID, p.name AS Responsible FROM lb_ec_action a JOIN lb_ec_request r ON r.claim_id = a.claim_id " +
            "LEFT JOIN lb_ec_action_type t ON t.id = a.action_type_id LEFT JOIN lb_ec_root_cause rc ON rc.id = a.root_cause_id " +
            "LEFT JOIN lb_ec_root_cause_type rt ON rt.id = rc.type_id LEFT JOIN lb_ec_person p ON p.id = a.responsible_id " +
            "WHERE r.id = $request ORDER BY a.target_date", ("$request", ctx.Str("requestID"))),
            "TargetDate", "ClosedDate", "VerificationDate");
        h["ECAuthHistoryGetListByPerson"] = async ctx => Dates(await ctx.Rows(
            "SELECT h.date AS Date, h.person AS Person, h.description AS \"Desc\" FROM lb_ec_auth_history h " +
            "JOIN lb_ec_authorizing_person a ON a.id = h.authorizing_id WHERE a.request_id = $request AND a.person_id = $person ORDER BY h.date",
            ("$request", ctx.Str("requestID")), ("$person", ctx.Str("personID"))), "Date");
        h["ECAuthorizationStatusSet"] = ECAuthorizationStatusSet;

        // Document approval
        h["DAAuthorizingRequestGetListSettings"] = async ctx => Settings(Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM lb_da_authorizing_person WHERE person_id = $user AND " + Pending, ("$user", ctx.RequireUser()))));
        h["DAAuthorizingRequestGetList"] = async ctx => (await ctx.Rows(
            "SELECT a.id, n.branch, n.document_no, c.name AS customer, r.amount, r.currency FROM lb_da_authorizing_person a " +
            "JOIN lb_da_request r ON r.id = a.request_id JOIN lb_da_credit_note n ON n.id = r.credit_note_id " +
            "LEFT JOIN lb_company c ON c.id = n.customer_id WHERE a.person_id = $user AND " + Pending +
            " ORDER BY n.document_no, a.id LIMIT $size OFFSET $offset",
            ("$user", ctx.RequireUser()), ("$size", PageSize), ("$offset", Offset(ctx)))).Select(r => new
            {
                AuthorizingID = r["id"],
                Branch = r["branch"],
                DocumentNo = r["document_no"],
                Customer = r["customer"],
                RequestedAmount = Convert.ToDouble(r["amount"]),
                Currency = r["currency"],
            }).ToList();
        h["DAAuthorizingRequestGet"] = DAAuthorizingRequestGet;
        h["DACreditNoteRowGetList"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, row_no AS RowNo, row_item AS RowItem, quantity AS Quantity, uom AS UOM, row_text AS RowText, " +
            "unit_price AS UnitPrice, net_amount AS NetAmount, currency AS Currency FROM lb_da_credit_note_row " +
            "WHERE credit_note_id = $note ORDER BY row_no", ("$note", ctx.Str("creditNoteID")));
        // showOld: the requests before the newest one; otherwise all of them.
        h["DAApprovalRequestGetList"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, " + RequestStatusText("status") + " AS Status, CAST(request_no AS TEXT) AS RequestNo, version AS Version, " +
            "amount AS AprNetAmount, currency AS Currency, description AS Description FROM lb_da_request r WHERE credit_note_id = $note " +
            "AND ($old = 0 OR EXISTS (SELECT 1 FROM lb_da_request n WHERE n.credit_note_id = r.credit_note_id " +
            "AND (n.request_no > r.request_no OR (n.request_no = r.request_no AND n.version > r.version)))) " +
            "ORDER BY request_no DESC, version DESC", ("$note", ctx.Str("creditNoteID")), ("$old", ctx.Arg<bool>("showOld")));
        h["DAAuthorizingPersonGetList"] = async ctx =>
        {
            var persons = await ctx.Rows(
                "SELECT id AS ID, person_name AS PersonName, auth_status AS AuthStatus, auth_desc AS AuthDesc FROM lb_da_authorizing_person " +
                "WHERE request_id = $request ORDER BY sort", ("$request", ctx.Str("requestID")));
            foreach (var person in persons)
                person["AuthHistoryList"] = Dates(await ctx.Rows(
                    "SELECT date AS Date, person AS Person, description AS \"Desc\" FROM lb_da_auth_history WHERE authorizing_id = $id ORDER BY date",
                    ("$id", person["ID"])), "Date");
            return persons;
        };
        h["DAAuthorizingRequestStatusSet"] = DAAuthorizingRequestStatusSet;

        // Price approval
        h["PAPriceApproveGetListSettings"] = async ctx => Settings(Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM lb_pa_price_approve WHERE user_id = $user AND response_status = 'W'", ("$user", ctx.RequireUser()))));
        h["PAPriceApproveGetList"] = async ctx => await ctx.Rows(
            "SELECT p.id AS ID, p.doc_row_no AS DocRowNo, c.name AS Customer, pr.name AS Project, p.material AS Material, " +
            "p.quantity AS Quantity, p.uom AS UOM, p.description AS Description FROM lb_pa_price_approve p " +
            "LEFT JOIN lb_company c ON c.id = p.customer_id LEFT JOIN lb_pq_project pr ON pr.id = p.project_id WHERE p.user_id = $user AND p.response_status = 'W' " +
            "ORDER BY p.doc_row_no, p.id LIMIT $size OFFSET $offset",
            ("$user", ctx.RequireUser()), ("$size", PageSize), ("$offset", Offset(ctx)));
        h["PAPriceApproveGet"] = PAPriceApproveGet;
        h["TranRowPriceGetList"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, type AS Type, code AS Code, name AS Name, price AS Price, currency AS Currency FROM lb_pa_tran_row_price " +
            "WHERE row_id = $row ORDER BY sort", ("$row", ctx.Str("rowID")));
        h["PAApproveHistoryGetList"] = async ctx => Dates(await ctx.Rows(
            "SELECT action_date AS ActionDate, user_name AS UserName, info AS Info FROM lb_pa_approve_history " +
            "WHERE approve_id = $id ORDER BY action_date", ("$id", ctx.Str("approveID"))), "ActionDate");
        h["PAPriceApproveSetStatus"] = PAPriceApproveSetStatus;
    }

    /// <summary>
    /// The menu's counts (MobileUserRightsGet): the claim requests, prices and documents that wait
    /// for the user.
    /// </summary>
    public static async Task SetPendingCounts(Ctx ctx, string? userId, Dictionary<string, object> rights)
    {
        rights["ClaimApproveCount"] = Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM lb_ec_authorizing_person WHERE person_id = $user AND " + Pending, ("$user", userId)));
        rights["PriceApproveCount"] = Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM lb_pa_price_approve WHERE user_id = $user AND response_status = 'W'", ("$user", userId)));
        rights["DocumentApproveCount"] = Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM lb_da_authorizing_person WHERE person_id = $user AND " + Pending, ("$user", userId)));
    }

    /// <summary>The request (its id comes from the list) as the caller authorizes it.</summary>
    static async Task<object?> ECRequestToApproveGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT r.id AS request_id, c.claim_no, c.received_on, c.customer, c.project, s.name AS status, c.subject, c.customer_reason, " +
            "r.request_type, r.requested_amount, r.description, a.person_id, a.auth_status, a.auth_desc, sup.name AS supplier, c.ext_int, " +
            "resp.name AS responsible FROM lb_ec_authorizing_person a JOIN lb_ec_request r ON r.id = a.request_id " +
            "JOIN lb_ec_claim c ON c.id = r.claim_id LEFT JOIN lb_status s ON s.id = c.status_id " +
            "LEFT JOIN lb_ec_company sup ON sup.id = c.supplier_id LEFT JOIN lb_ec_person resp ON resp.id = c.responsible_id " +
            "WHERE a.request_id = $request AND a.person_id = $user",
            ("$request", ctx.Str("authorizingID")), ("$user", ctx.RequireUser()))
            ?? throw new DomainException("The request does not wait for your approval.");
        return new
        {
            RequestID = r["request_id"],
            ClaimNo = r["claim_no"],
            ReceivedOn = Date(r["received_on"]),
            Customer = r["customer"],
            Project = r["project"],
            Status = r["status"],
            Subject = r["subject"],
            CustomerReason = r["customer_reason"],
            RequestType = RequestTypeName(r["request_type"]),
            RequestedAmount = Convert.ToDouble(r["requested_amount"] ?? 0.0),
            RequestedAmountCurrency = "EUR",
            RequestDesc = r["description"],
            AuthStatus = r["auth_status"],
            AuthDesc = r["auth_desc"],
            AuthReApproveReason = (string?)null,
            PersonID = r["person_id"],
            Supplier = r["supplier"],
            ExtInt = r["ext_int"] switch { "E" => "External", "I" => "Internal", var x => x },
            ResponsibleForClaim = r["responsible"],
        };
    }

    /// <summary>
    /// The caller's decision on the request: stored with its reason and written to the history. A
    /// rejection rejects the request; the last approval approves it.
    /// </summary>
    static async Task<object?> ECAuthorizationStatusSet(Ctx ctx)
    {
        string? requestId = ctx.Str("requestID");
        string user = ctx.RequireUser();
        string status = ctx.Str("authStatus") ?? "";
        string? desc = ctx.Str("authDesc");
        var authId = await ctx.Scalar("SELECT id FROM lb_ec_authorizing_person WHERE request_id = $request AND person_id = $user",
            ("$request", requestId), ("$user", user)) ?? throw new DomainException("The request does not wait for your approval.");
        await ctx.Exec("UPDATE lb_ec_authorizing_person SET auth_status = $status, auth_desc = $desc WHERE id = $id",
            ("$status", status), ("$desc", desc), ("$id", authId));
        await AddHistory(ctx, "lb_ec_auth_history", authId, status, desc);
        await ctx.Exec(
            "UPDATE lb_ec_request SET status_code = CASE WHEN EXISTS (SELECT 1 FROM lb_ec_authorizing_person WHERE request_id = $request AND auth_status = 'R') THEN 'R' " +
            "WHEN NOT EXISTS (SELECT 1 FROM lb_ec_authorizing_person WHERE request_id = $request AND " + Pending + ") THEN 'A' ELSE status_code END " +
            "WHERE id = $request", ("$request", requestId));
        return Ctx.NoBody;
    }

    static async Task<object?> DAAuthorizingRequestGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT a.id AS auth_id, a.auth_status, a.auth_desc, a.person_id, r.id AS request_id, r.request_no, r.version, r.status, r.amount, " +
            "r.currency, r.description, n.*, c.name AS customer FROM lb_da_authorizing_person a JOIN lb_da_request r ON r.id = a.request_id " +
            "JOIN lb_da_credit_note n ON n.id = r.credit_note_id LEFT JOIN lb_company c ON c.id = n.customer_id WHERE a.id = $id",
            ("$id", ctx.Str("authorizingID"))) ?? throw new DomainException($"Unknown authorizing request {ctx.Str("authorizingID")}.");
        return new
        {
            AuthorizingID = r["auth_id"],
            RequestID = r["request_id"],
            CreditNoteID = r["id"],
            PersonID = r["person_id"],
            DocumentNo = r["document_no"],
            Branch = r["branch"],
            BranchID = r["branch_id"],
            Customer = r["customer"],
            CustomerID = r["customer_id"],
            DocumentCategory = r["document_category"],
            DocumentType = r["document_type"],
            OrderReason = r["order_reason"],
            OrderType = r["order_type"],
            SalesOrderNo = r["sales_order_no"],
            ProdOrderNo = r["prod_order_no"],
            Reference = r["reference"],
            Text = r["text"],
            IssueDate = Date(r["issue_date"]),
            PostingDate = Date(r["posting_date"]),
            TaxDate = Date(r["tax_date"]),
            DueDate = Date(r["due_date"]),
            RequestNo = Convert.ToInt32(r["request_no"]),
            RequestVersion = Convert.ToInt32(r["version"]),
            RequestStatus = r["status"],
            RequestStatusText = r["status"] switch { "A" => "Approved", "R" => "Rejected", _ => "Waiting for approval" },
            RequestAmount = Convert.ToDouble(r["amount"]),
            RequestCurrency = r["currency"],
            RequestDescription = r["description"],
            AuthorizingStatus = r["auth_status"],
            AuthorizingReason = r["auth_desc"],
        };
    }

    /// <summary>As ECAuthorizationStatusSet, for the authorizing row of a credit note request.</summary>
    static async Task<object?> DAAuthorizingRequestStatusSet(Ctx ctx)
    {
        string? authId = ctx.Str("authorizingID");
        string status = ctx.Str("status") ?? "";
        string? reason = ctx.Str("reason");
        var requestId = await ctx.Scalar("SELECT request_id FROM lb_da_authorizing_person WHERE id = $id AND person_id = $user",
            ("$id", authId), ("$user", ctx.RequireUser())) ?? throw new DomainException("The request does not wait for your approval.");
        await ctx.Exec("UPDATE lb_da_authorizing_person SET auth_status = $status, auth_desc = $desc WHERE id = $id",
            ("$status", status), ("$desc", reason), ("$id", authId));
        await AddHistory(ctx, "lb_da_auth_history", authId, status, reason);
        await ctx.Exec(
            "UPDATE lb_da_request SET status = CASE WHEN EXISTS (SELECT 1 FROM lb_da_authorizing_person WHERE request_id = $request AND auth_status = 'R') THEN 'R' " +
            "WHEN NOT EXISTS (SELECT 1 FROM lb_da_authorizing_person WHERE request_id = $request AND " + Pending + ") THEN 'A' ELSE status END " +
            "WHERE id = $request", ("$request", requestId));
        return Ctx.NoBody;
    }

    static async Task<object?> PAPriceApproveGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT p.*, c.name AS customer, pr.name AS project FROM lb_pa_price_approve p LEFT JOIN lb_company c ON c.id = p.customer_id " +
            "LEFT JOIN lb_pq_project pr ON pr.id = p.project_id WHERE p.id = $id",
            ("$id", ctx.Str("approveID"))) ?? throw new DomainException($"Unknown price approval {ctx.Str("approveID")}.");
        return new
        {
            ID = r["id"],
            RowID = r["row_id"],
            DocRowNo = r["doc_row_no"],
            CustomerID = r["customer_id"],
            Customer = r["customer"],
            ProjectID = r["project_id"],
            Project = r["project"],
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
            Characteristics = r["characteristics"],
            PriceGross = Convert.ToDouble(r["price_gross"]),
            PriceDiscount = Convert.ToDouble(r["price_discount"]),
            PriceDiscountCode = r["price_discount_code"],
            PriceDiscountName = r["price_discount_name"],
            ApprovalReason = r["approval_reason"],
            RejectReason = r["reject_reason"],
            UserDiscountLimit = Convert.ToDouble(r["user_discount_limit"]),
            ResponseStatus = r["response_status"],
            RealCost = Convert.ToDouble(r["real_cost"]),
        };
    }

    /// <summary>The caller's decision on the price of the row, with the reason of a rejection.</summary>
    static async Task<object?> PAPriceApproveSetStatus(Ctx ctx)
    {
        string status = ctx.Str("status") ?? "";
        string? reason = ctx.Str("reason");
        var id = await ctx.Scalar("SELECT id FROM lb_pa_price_approve WHERE row_id = $row AND user_id = $user",
            ("$row", ctx.Str("rowID")), ("$user", ctx.RequireUser())) ?? throw new DomainException("The price does not wait for your approval.");
        await ctx.Exec(
            "UPDATE lb_pa_price_approve SET response_status = $status, reject_reason = $reason, " +
            "status = CASE $status WHEN 'A' THEN 'Approved' WHEN 'R' THEN 'Rejected' ELSE status END WHERE id = $id",
            ("$status", status), ("$reason", string.IsNullOrEmpty(reason) ? null : reason), ("$id", id));
        await ctx.Exec("INSERT INTO lb_pa_approve_history (id, approve_id, action_date, user_name, info) VALUES ($id, $approve, $now, $user, $info)",
            ("$id", Guid.NewGuid().ToString()), ("$approve", id), ("$now", Ctx.Now()), ("$user", await UserName(ctx)), ("$info", DecisionText(status, reason)));
        return Ctx.NoBody;
    }

    static async Task AddHistory(Ctx ctx, string table, object? authId, string status, string? desc) =>
        await ctx.Exec($"INSERT INTO {table} (id, authorizing_id, date, person, description) VALUES ($id, $auth, $now, $person, $desc)",
            ("$id", Guid.NewGuid().ToString()), ("$auth", authId), ("$now", Ctx.Now()), ("$person", await UserName(ctx)),
            ("$desc", DecisionText(status, desc)));

    static async Task<string?> UserName(Ctx ctx) =>
        await ctx.Scalar("SELECT name FROM lb_user WHERE id = $id", ("$id", ctx.RequireUser())) as string;

    static string DecisionText(string status, string? reason)
    {
        string text = status switch { "A" => "Approved", "R" => "Rejected", _ => status };
        return string.IsNullOrEmpty(reason) ? text : text + ": " + reason;
    }

    static string? RequestTypeName(object? code) =>
        code switch { "C" => "Credit Note", "R" => "Replacement Order", "O" => "Other", _ => code as string };

    static string RequestStatusText(string column) =>
        $"CASE {column} WHEN 'A' THEN 'Approved' WHEN 'R' THEN 'Rejected' ELSE 'Waiting for approval' END";

    static object Settings(int rows) => new { RowCount = rows, PageCount = (rows + PageSize - 1) / PageSize };

    static int Offset(Ctx ctx) => (Math.Max(ctx.Arg<int>("pageNo"), 1) - 1) * PageSize;

    /// <summary>A stored date or date and time ("2024-05-01", "2024-05-01 10:00:00") as a DateTime.</summary>
    static DateTime? Date(object? value) =>
        value is string s && s.Length > 0 ? DateTime.Parse(s, CultureInfo.InvariantCulture) : null;

    static List<Dictionary<string, object?>> Dates(List<Dictionary<string, object?>> rows, params string[] names)
    {
        foreach (var row in rows)
            foreach (var name in names)
                row[name] = Date(row[name]);
        return rows;
    }
}
