// Stand-in for the ERP back end that cannot be had: LORBELIA's claims (EC) members - search and
// list, the claim with its order rows, root causes, actions, requests, team and communications,
// status changes, and the saves of the claim's parts. Tables: sql/30_claims.sql. The claim's
// documents (DMSLoadFilesForClaim) are served by LorbeliaDocuments.cs.
namespace Lantano.Server;

public static class LorbeliaClaims
{
    const int PageSize = 50;

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        // Lookups
        h["CompanyGetRecordsIsBranch"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_company WHERE is_branch = 1 AND (is_valid = 1 OR $all = 1) ORDER BY name",
            ("$all", ctx.Arg<bool>("allValidity") ? 1 : 0));
        h["CompanyGetRecordsIsClaimSupplier"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_company WHERE is_claim_supplier = 1 AND is_valid = 1 ORDER BY name");
        h["PersonGetRecordsIsSolrorelContact"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_person WHERE is_solrorel_contact = 1 ORDER BY name");
        h["ECResponsibleGetRecords"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_person WHERE is_responsible = 1 ORDER BY name");
        h["ECActionTypeGetRecords"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_action_type ORDER BY name");
        h["ECRootCauseTypeGetRecords"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, name AS Name FROM lb_ec_root_cause_type ORDER BY name");
        h["ECRootCauseGetRecordsByClaim"] = async ctx => await ctx.Rows(
            "SELECT r.id AS ID, COALESCE(t.name || ': ', '') || COALESCE(r.root_cause, '') AS Name FROM lb_ec_root_cause r " +
            "LEFT JOIN lb_ec_root_cause_type t ON t.id = r.type_id WHERE r.claim_id = $claim ORDER BY t.name, r.root_cause",
            ("$claim", ctx.Str("claimID")));
        h["ECPersonGetRecordsToBeInformedByName"] = ctx => PersonsByName(ctx, "can_be_informed", 80200);
        h["ECPersonGetRecordsKSRepresentativeByName"] = ctx => PersonsByName(ctx, "is_ks_representative", 80180);
        h["GetGuidRecordsBySQl"] = GetGuidRecordsBySQl;

        // Claims
        h["ECClaimGetListByFilter"] = ClaimGetListByFilter;
        h["ECClaimGetListSettingsByFilter"] = ClaimGetListSettingsByFilter;
        h["ECClaimGet"] = ClaimGet;
        h["ECEditRightsGet"] = EditRightsGet;
        h["ECClaimStatusCanChange"] = ClaimStatusCanChange;
        h["ECClaimStatusSave"] = ClaimStatusSave;
        h["ECClaimSolvedTooLongCheck"] = ClaimSolvedTooLongCheck;

        // The claim's parts
        h["ECOrderRowGetListByClaim"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, row_no AS RowNo, product AS Product, quantity AS Quantity, quantity_claimed AS QuantityClaimed, " +
            "supplier AS Supplier, production_order_no AS ProductionOrderNo, production_order_row_no AS ProductionOrderRowNo, " +
            "production_date AS ProductionDate, mounting_date AS MountingDate, production_line AS ProductionLine, steel_coils AS SteelCoils, " +
            "pan_type AS PanType, pan_core AS PanCore, pan_profile_ext AS PanProfileExt, pan_color_ext AS PanColorExt, " +
            "pan_profile_int AS PanProfileInt, pan_color_int AS PanColorInt, pan_thickness AS PanThickness " +
            "FROM lb_ec_order_row WHERE claim_id = $claim ORDER BY row_no",
            ("$claim", ctx.Str("claimID")));
        h["ECRootCauseGetListByClaim"] = async ctx => await ctx.Rows(
            "SELECT r.id AS ID, t.name AS Type, r.type_id AS TypeID, r.root_cause AS RootCause FROM lb_ec_root_cause r " +
            "LEFT JOIN lb_ec_root_cause_type t ON t.id = r.type_id WHERE r.claim_id = $claim ORDER BY t.name, r.root_cause",
            ("$claim", ctx.Str("claimID")));
        h["ECActionGetListByClaim"] = async ctx => await ctx.Rows(ActionSelect + "WHERE a.claim_id = $claim ORDER BY a.target_date",
            ("$claim", ctx.Str("claimID")));
        h["ECRequestGetListByClaim"] = async ctx => await ctx.Rows(RequestSelect + "WHERE claim_id = $claim ORDER BY rowid",
            ("$claim", ctx.Str("claimID")));
        h["ECTeamMemberGetListByClaim"] = async ctx => await ctx.Rows(
            "SELECT m.id AS ID, p.name AS Person, m.responsibility AS Responsibility FROM lb_ec_team_member m " +
            "JOIN lb_ec_person p ON p.id = m.person_id WHERE m.claim_id = $claim ORDER BY p.name",
            ("$claim", ctx.Str("claimID")));
        h["ECCommunicationGetListByClaim"] = async ctx => await ctx.Rows(
            "SELECT id AS ID, date_and_time AS DateAndTime, description AS Description FROM lb_ec_communication " +
            "WHERE claim_id = $claim ORDER BY date_and_time DESC",
            ("$claim", ctx.Str("claimID")));

        // The people of a communication are linked to it (relation 80180); claimID holds the communication's ID.
        h["ECKSRepresentativeGetListByClaim"] = ctx => RelatedPersons(ctx, ctx.Str("claimID"), 80180);

        // Saves
        h["ECActionSave"] = ActionSave;
        h["ECRootCauseSave"] = RootCauseSave;
        h["ECCommunicationSave"] = CommunicationSave;

        // Requests
        h["ECRequestGet"] = async ctx => await ctx.Row(RequestSelect + "WHERE id = $id", ("$id", ctx.Str("requestID")))
            ?? throw new DomainException("The request does not exist.");
        h["ECRequestSave"] = RequestSave;
        h["ECGenerateAuhorizingPersons"] = GenerateAuthorizingPersons;
        h["ECAuthorizingPersonGetList"] = AuthorizingPersonGetList;
        h["ECRelatedObjectGetListByRequest"] = async ctx => await ctx.Rows(
            "SELECT e.id AS ID, o.id AS ObjectID, o.type AS Type, o.name AS Name FROM lb_entity2entity e " +
            "JOIN lb_ec_object o ON o.id = e.item_id WHERE e.parent_id = $request AND e.relation_id = 80190 ORDER BY o.type, o.name",
            ("$request", ctx.Str("requestID")));
        h["ECToBeInformedGetListByRequest"] = ctx => RelatedPersons(ctx, ctx.Str("requestID"), 80200);
        h["Entity2EntityAdd"] = Entity2EntityAdd;
        h["Entity2EntityDelete"] = async ctx =>
        {
            await ctx.Exec("DELETE FROM lb_entity2entity WHERE id = $id", ("$id", ctx.Str("e2eID")));
            return Ctx.NoBody;
        };
    }

    const string ActionSelect =
        "SELECT a.id AS ID, a.action_type_id AS ActionTypeID, t.name AS ActionType, a.action_desc AS ActionDesc, a.target_date AS TargetDate, " +
        "a.closed_date AS ClosedDate, a.verification_date AS VerificationDate, a.verification_comment AS VerificationComment, " +
        "rt.name AS RCType, a.root_cause_id AS RootCauseID, r.root_cause AS RootCause, a.responsible_id AS ResponsibleID, p.name AS Responsible " +
        "FROM lb_ec_action a LEFT JOIN lb_ec_action_type t ON t.id = a.action_type_id LEFT JOIN lb_ec_root_cause r ON r.id = a.root_cause_id " +
        "LEFT JOIN lb_ec_root_cause_type rt ON rt.id = r.type_id LEFT JOIN lb_ec_person p ON p.id = a.responsible_id ";

    const string RequestSelect =
        "SELECT id AS ID, CASE request_type WHEN 'C' THEN 'Credit Note' WHEN 'R' THEN 'Replacement Order' WHEN 'O' THEN 'Other' END AS RequestType, " +
        "request_type AS RequestTypeID, requested_amount AS RequestedAmount, expected_amount AS ExpectedAmount, original_invoice AS OriginalInvoice, " +
        "description AS Description, status_code AS StatusCode, " +
        "CASE status_code WHEN 'N' THEN 'New' WHEN 'P' THEN 'Waiting for approval' WHEN 'A' THEN 'Approved' WHEN 'R' THEN 'Rejected' END AS StatusName " +
        "FROM lb_ec_request ";

    /// <summary>Turns the 0/1 columns of the rows into bools, as the models declare them.</summary>
    static List<Dictionary<string, object?>> Bools(List<Dictionary<string, object?>> rows, params string[] names)
    {
        foreach (var row in rows)
            foreach (string name in names)
                row[name] = Convert.ToInt64(row[name] ?? 0L) != 0;
        return rows;
    }

    // Claim search: a null or empty filter is no filter; texts match anywhere, IDs exactly.
    const string ClaimFilter =
        "FROM lb_ec_claim c LEFT JOIN lb_status s ON s.id = c.status_id " +
        "LEFT JOIN lb_ec_company so ON so.id = c.sales_office_id LEFT JOIN lb_ec_company su ON su.id = c.supplier_id " +
        "WHERE (NULLIF($claimNo, '') IS NULL OR c.claim_no LIKE '%' || $claimNo || '%') " +
        "AND (NULLIF($orderNo, '') IS NULL OR c.order_no LIKE '%' || $orderNo || '%') " +
        "AND (NULLIF($extInt, '') IS NULL OR c.ext_int = $extInt) " +
        "AND ($salesOffice IS NULL OR c.sales_office_id = $salesOffice) " +
        "AND ($supplier IS NULL OR c.supplier_id = $supplier) " +
        "AND (NULLIF($customer, '') IS NULL OR c.customer LIKE '%' || $customer || '%') " +
        "AND ($responsible IS NULL OR c.responsible_id = $responsible) " +
        "AND ($status IS NULL OR c.status_id = $status) ";

    static (string, object?)[] ClaimFilterArgs(Ctx ctx) =>
    [
        ("$claimNo", ctx.Str("claimNo")), ("$orderNo", ctx.Str("orderNo")), ("$extInt", ctx.Str("extInt")),
        ("$salesOffice", ctx.Str("salesOfficeID")), ("$supplier", ctx.Str("supplierID")), ("$customer", ctx.Str("customer")),
        ("$responsible", ctx.Str("responsibleID")), ("$status", ctx.Str("claimStatusID")),
    ];

    static async Task<object?> ClaimGetListByFilter(Ctx ctx)
    {
        int pageNo = Math.Max(1, ctx.Arg<int>("pageNo"));
        return await ctx.Rows(
            "SELECT c.id AS ID, c.claim_no AS ClaimNo, c.ext_int AS ExtInt, c.order_no AS OrderNo, so.name AS SalesOffice, " +
            "c.customer AS Customer, s.name AS Status, COALESCE(s.color, '#000000') AS StatusColor, su.name AS Supplier " +
            ClaimFilter + "ORDER BY c.received_on DESC, c.claim_no LIMIT $size OFFSET $offset",
            [.. ClaimFilterArgs(ctx), ("$size", PageSize), ("$offset", (pageNo - 1) * PageSize)]);
    }

    static async Task<object?> ClaimGetListSettingsByFilter(Ctx ctx)
    {
        long rows = Convert.ToInt64(await ctx.Scalar("SELECT COUNT(*) " + ClaimFilter, ClaimFilterArgs(ctx)));
        return new { RowCount = rows, PageCount = (rows + PageSize - 1) / PageSize };
    }

    static async Task<object?> ClaimGet(Ctx ctx) =>
        await ctx.Row(
            "SELECT c.id AS ID, c.claim_no AS ClaimNo, c.received_on AS ReceivedOn, c.customer AS Customer, c.project AS Project, " +
            "c.status_id AS StatusID, s.name AS Status, c.subject AS Subject, c.customer_reason AS CustomerReason, su.name AS Supplier, " +
            "CASE c.ext_int WHEN 'E' THEN 'External' ELSE 'Internal' END AS ExtInt, p.name AS ResponsibleForClaim, " +
            "c.new_production_cost AS NewProductionCost, c.issued_cn_invoice AS IssuedCNInvoice, c.invoice_received AS InvoiceReceived, " +
            "c.estimated_cost AS EstimatedCost, c.supplier_cost AS SupplierCost, c.transport_cost AS TransportCost, " +
            "c.est_spec_provision AS EstSpecProvision, c.act_spec_provision AS ActSpecProvision, c.solved_on AS SolvedOn, " +
            "c.solved_late_reason AS SolvedLateReason FROM lb_ec_claim c LEFT JOIN lb_status s ON s.id = c.status_id " +
            "LEFT JOIN lb_ec_company su ON su.id = c.supplier_id LEFT JOIN lb_ec_person p ON p.id = c.responsible_id WHERE c.id = $id",
            ("$id", ctx.Str("claimID")))
        ?? throw new DomainException("The claim does not exist.");

    /// <summary>The caller's lb_ec_edit_right row; without one, no rights.</summary>
    static async Task<object?> EditRightsGet(Ctx ctx)
    {
        var rows = await ctx.Rows(
            "SELECT can_edit_claims AS CanEditClaims, can_edit_actions AS CanEditActions, can_edit_root_cause AS CanEditRootCause, " +
            "can_edit_request AS CanEditRequest, can_edit_communication AS CanEditCommunication, can_edit_documents AS CanEditDocuments " +
            "FROM lb_ec_edit_right WHERE user_id = $user",
            ("$user", ctx.RequireUser()));
        return rows.Count == 0
            ? new Dictionary<string, object?>()
            : Bools(rows, "CanEditClaims", "CanEditActions", "CanEditRootCause", "CanEditRequest", "CanEditCommunication", "CanEditDocuments")[0];
    }

    /// <summary>
    /// Empty when the claim may move from oldStatusID to newStatusID, else the reason: a closed claim
    /// stays closed, a claim is solved only with a root cause and an action, and only a solved claim
    /// is closed.
    /// </summary>
    static async Task<object?> ClaimStatusCanChange(Ctx ctx)
    {
        string? claimId = ctx.Str("claimID");
        var oldCode = await ctx.Scalar("SELECT code FROM lb_status WHERE id = $id", ("$id", ctx.Str("oldStatusID"))) as string;
        var newCode = await ctx.Scalar("SELECT code FROM lb_status WHERE id = $id AND entity = 8650", ("$id", ctx.Str("newStatusID"))) as string;
        if (newCode == null)
            return "Unknown claim status.";
        if (oldCode == "C")
            return "A closed claim cannot change its status.";
        if (newCode == "C" && oldCode != "S")
            return "Only a solved claim can be closed.";
        if (newCode == "S")
        {
            long rootCauses = Convert.ToInt64(await ctx.Scalar("SELECT COUNT(*) FROM lb_ec_root_cause WHERE claim_id = $claim", ("$claim", claimId)));
            long actions = Convert.ToInt64(await ctx.Scalar("SELECT COUNT(*) FROM lb_ec_action WHERE claim_id = $claim", ("$claim", claimId)));
            if (rootCauses == 0 || actions == 0)
                return "A claim without a root cause and an action cannot be solved.";
        }
        return "";
    }

    /// <summary>Sets the status; moving to Solved sets the solved date (today) when it is empty.</summary>
    static async Task<object?> ClaimStatusSave(Ctx ctx)
    {
        string? claimId = ctx.Str("claimID");
        string? statusId = ctx.Str("statusID");
        int changed = await ctx.Exec("UPDATE lb_ec_claim SET status_id = $status WHERE id = $id", ("$status", statusId), ("$id", claimId));
        if (changed == 0)
            throw new DomainException("The claim does not exist.");
        await ctx.Exec(
            "UPDATE lb_ec_claim SET solved_on = date('now') WHERE id = $id AND solved_on IS NULL " +
            "AND (SELECT code FROM lb_status WHERE id = $status) = 'S'",
            ("$id", claimId), ("$status", statusId));
        return Ctx.NoBody;
    }

    /// <summary>A solved claim took too long when more days than ECMaxDaysToSolveInPlant passed between
    /// received and solved, and no late reason is filled in.</summary>
    static async Task<object?> ClaimSolvedTooLongCheck(Ctx ctx)
    {
        int maxDays = Convert.ToInt32(await ctx.Scalar("SELECT value FROM lb_setting WHERE name = 'ECMaxDaysToSolveInPlant'") ?? "30");
        var row = await ctx.Row(
            "SELECT s.code AS code, CAST(julianday(c.solved_on) - julianday(c.received_on) AS INTEGER) AS days, c.solved_late_reason AS reason " +
            "FROM lb_ec_claim c LEFT JOIN lb_status s ON s.id = c.status_id WHERE c.id = $id",
            ("$id", ctx.Str("claimID")))
            ?? throw new DomainException("The claim does not exist.");
        int? days = row["days"] == null ? null : Convert.ToInt32(row["days"]);
        bool late = row["code"] as string == "S" && days > maxDays && string.IsNullOrEmpty(row["reason"] as string);
        return new { Result = late, ActDays = days, MaxDays = (int?)maxDays };
    }

    static async Task<object?> ActionSave(Ctx ctx)
    {
        await ctx.Exec(
            "INSERT INTO lb_ec_action (id, claim_id, action_type_id, action_desc, target_date, root_cause_id, responsible_id) " +
            "VALUES ($id, $claim, $type, $desc, $target, $rootCause, $responsible) ON CONFLICT(id) DO UPDATE SET " +
            "action_type_id = excluded.action_type_id, action_desc = excluded.action_desc, target_date = excluded.target_date, " +
            "root_cause_id = excluded.root_cause_id, responsible_id = excluded.responsible_id",
            ("$id", ctx.Str("actionID")), ("$claim", ctx.Str("claimID")), ("$type", ctx.Str("actionTypeID")),
            ("$desc", ctx.Str("actionDesc")), ("$target", ctx.Str("targetDate")), ("$rootCause", ctx.Str("rootCauseID")),
            ("$responsible", ctx.Str("responsibleID")));
        return Ctx.NoBody;
    }

    static async Task<object?> RootCauseSave(Ctx ctx)
    {
        await ctx.Exec(
            "INSERT INTO lb_ec_root_cause (id, claim_id, type_id, root_cause) VALUES ($id, $claim, $type, $text) " +
            "ON CONFLICT(id) DO UPDATE SET type_id = excluded.type_id, root_cause = excluded.root_cause",
            ("$id", ctx.Str("rootCauseID")), ("$claim", ctx.Str("claimID")), ("$type", ctx.Str("typeID")), ("$text", ctx.Str("rootCause")));
        return Ctx.NoBody;
    }

    static async Task<object?> CommunicationSave(Ctx ctx)
    {
        await ctx.Exec(
            "INSERT INTO lb_ec_communication (id, claim_id, date_and_time, description) VALUES ($id, $claim, $date, $desc) " +
            "ON CONFLICT(id) DO UPDATE SET date_and_time = excluded.date_and_time, description = excluded.description",
            ("$id", ctx.Str("communicationID")), ("$claim", ctx.Str("claimID")), ("$date", ctx.Str("dateAndTime")),
            ("$desc", ctx.Str("description")));
        return Ctx.NoBody;
    }

    /// <summary>A new request starts with status N (new).</summary>
    static async Task<object?> RequestSave(Ctx ctx)
    {
        await ctx.Exec(
            "INSERT INTO lb_ec_request (id, claim_id, request_type, requested_amount, expected_amount, description, status_code) " +
            "VALUES ($id, $claim, $type, $requested, $expected, $desc, 'N') ON CONFLICT(id) DO UPDATE SET " +
            "request_type = excluded.request_type, requested_amount = excluded.requested_amount, " +
            "expected_amount = excluded.expected_amount, description = excluded.description",
            ("$id", ctx.Str("requestID")), ("$claim", ctx.Str("claimID")), ("$type", ctx.Str("requestTypeID")),
            ("$requested", ctx.Arg<double?>("requestedAmount")), ("$expected", ctx.Arg<double?>("expectedAmount")),
            ("$desc", ctx.Str("description")));
        return Ctx.NoBody;
    }

    /// <summary>
    /// Makes every approver (lb_ec_person.is_approver) an authorizing person of a new request at the
    /// given level, pending, with a first history entry by the caller; the request then waits for
    /// approval.
    /// </summary>
    static async Task<object?> GenerateAuthorizingPersons(Ctx ctx)
    {
        string? requestId = ctx.Str("requestID");
        var status = await ctx.Scalar("SELECT status_code FROM lb_ec_request WHERE id = $id", ("$id", requestId)) as string
            ?? throw new DomainException("Save the request first.");
        if (status != "N")
            throw new DomainException("Authorizing persons can only be generated for a new request.");

        string caller = await ctx.Scalar("SELECT name FROM lb_user WHERE id = $id", ("$id", ctx.RequireUser())) as string ?? "";
        var approvers = await ctx.Rows("SELECT id FROM lb_ec_person WHERE is_approver = 1 ORDER BY name");
        int sort = 0;
        foreach (var approver in approvers)
        {
            string id = Guid.NewGuid().ToString();
            await ctx.Exec(
                "INSERT INTO lb_ec_authorizing_person (id, request_id, person_id, level, sort, auth_status) VALUES ($id, $request, $person, $level, $sort, 'P')",
                ("$id", id), ("$request", requestId), ("$person", approver["id"]), ("$level", ctx.Arg<int>("level")), ("$sort", ++sort));
            await ctx.Exec(
                "INSERT INTO lb_ec_auth_history (id, authorizing_id, date, person, description) VALUES ($id, $auth, $now, $person, 'Request sent for approval')",
                ("$id", Guid.NewGuid().ToString()), ("$auth", id), ("$now", Ctx.Now()), ("$person", caller));
        }
        await ctx.Exec("UPDATE lb_ec_request SET status_code = 'P' WHERE id = $id", ("$id", requestId));
        return Ctx.NoBody;
    }

    /// <summary>The request's authorizing persons (only personID's when given), each with its history.</summary>
    static async Task<object?> AuthorizingPersonGetList(Ctx ctx)
    {
        var persons = await ctx.Rows(
            "SELECT a.id AS ID, p.name AS PersonName, a.auth_status AS AuthStatus, a.auth_desc AS AuthDesc " +
            "FROM lb_ec_authorizing_person a JOIN lb_ec_person p ON p.id = a.person_id " +
            "WHERE a.request_id = $request AND ($person IS NULL OR a.person_id = $person) ORDER BY a.level, a.sort",
            ("$request", ctx.Str("requestID")), ("$person", ctx.Str("personID")));
        foreach (var person in persons)
            person["AuthHistoryList"] = await ctx.Rows(
                "SELECT date AS Date, person AS Person, description AS \"Desc\" FROM lb_ec_auth_history WHERE authorizing_id = $id ORDER BY date",
                ("$id", person["ID"]));
        return persons;
    }

    /// <summary>The persons linked to parentId by the relation: the link's ID, the person and the name.</summary>
    static async Task<object?> RelatedPersons(Ctx ctx, string? parentId, int relation) =>
        await ctx.Rows(
            "SELECT e.id AS ID, p.id AS PersonID, p.name AS PersonName FROM lb_entity2entity e " +
            "JOIN lb_ec_person p ON p.id = e.item_id WHERE e.parent_id = $parent AND e.relation_id = $relation ORDER BY p.name",
            ("$parent", parentId), ("$relation", relation));

    /// <summary>The persons of the role whose name holds nameFilter, without those already linked to parentID.</summary>
    static async Task<object?> PersonsByName(Ctx ctx, string roleColumn, int relation) =>
        await ctx.Rows(
            $"SELECT id AS ID, name AS Name FROM lb_ec_person WHERE {roleColumn} = 1 AND name LIKE '%' || COALESCE($filter, '') || '%' " +
            "AND id NOT IN (SELECT item_id FROM lb_entity2entity WHERE parent_id = $parent AND relation_id = $relation) ORDER BY name",
            ("$filter", ctx.Str("nameFilter")), ("$parent", ctx.Str("parentID")), ("$relation", relation));

    /// <summary>Links itemID to parentID by relationID; a link that exists already is kept as it is.</summary>
    static async Task<object?> Entity2EntityAdd(Ctx ctx)
    {
        await ctx.Exec(
            "INSERT INTO lb_entity2entity (id, item_id, parent_id, relation_id) SELECT $id, $item, $parent, $relation " +
            "WHERE NOT EXISTS (SELECT 1 FROM lb_entity2entity WHERE item_id = $item AND parent_id = $parent AND relation_id = $relation)",
            ("$id", Guid.NewGuid().ToString()), ("$item", ctx.Str("itemID")), ("$parent", ctx.Str("parentID")),
            ("$relation", ctx.Arg<int>("relationID")));
        return Ctx.NoBody;
    }

    /// <summary>Runs the app's query; the columns ID and Name (else the first two), Name2 and Sort make the records.</summary>
    static async Task<object?> GetGuidRecordsBySQl(Ctx ctx)
    {
        var rows = await ctx.Rows(ctx.Str("sql") ?? throw new DomainException("No SQL was given."));
        static object? Column(Dictionary<string, object?> row, string name, int? position) =>
            row.FirstOrDefault(c => string.Equals(c.Key, name, StringComparison.OrdinalIgnoreCase)) is { Key: not null } c ? c.Value
            : position < row.Count ? row.ElementAt(position.Value).Value : null;
        return rows.Select((row, i) => new
        {
            ID = Column(row, "ID", 0),
            Name = Column(row, "Name", 1)?.ToString(),
            Name2 = Column(row, "Name2", null)?.ToString(),
            Sort = i,
        }).ToList();
    }
}
