// Stand-in for the ERP back end that cannot be had: LORBELIA's quality checks (production
// controls, final quality checklist, additional controls), on the tables of sql/60_quality.sql, and
// the members that run the SQL the app sends (the commands of lb_qc_sql, filled in by the app).
using System.Globalization;

namespace Lantano.Server;

public static class LorbeliaQuality
{
    const int PageSize = 10;

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        // List
        h["TMQualityCheckListSettingsByModuleAndUser"] = async ctx =>
        {
            int rowCount = Convert.ToInt32(await ctx.Scalar(
                "SELECT COUNT(*) FROM lb_qc_check WHERE module = $module AND user_id = $user",
                ("$module", ctx.Arg<int>("module")), ("$user", ctx.RequireUser())));
            return new { RowCount = rowCount, PageCount = (rowCount + PageSize - 1) / PageSize };
        };
        h["TMQualityCheckGetListByModuleAndUser"] = async ctx =>
            (await ctx.Rows(
                "SELECT c.id, c.module, p.order_no, q.production_line, p.material, s.name AS used_check_set, " +
                "(SELECT o.name FROM lb_tm_operator o WHERE o.id = c.operator_id) AS operator, c.date_of_check " +
                "FROM lb_qc_check c LEFT JOIN lb_tm_prod_order p ON p.id = c.prod_order_id " +
                "LEFT JOIN lb_qc_prod_order q ON q.prod_order_id = c.prod_order_id " +
                "LEFT JOIN lb_qc_check_set s ON s.id = c.used_check_set_id " +
                "WHERE c.module = $module AND c.user_id = $user ORDER BY c.date_of_check DESC, c.id LIMIT $size OFFSET $offset",
                ("$module", ctx.Arg<int>("module")), ("$user", ctx.RequireUser()),
                ("$size", PageSize), ("$offset", (Math.Max(ctx.Arg<int>("pageNo"), 1) - 1) * PageSize)))
            .Select(r => new
            {
                ID = Guid.Parse((string)r["id"]!),
                Module = Convert.ToInt32(r["module"]),
                ProdOrderNo = r["order_no"] as string,
                ProductionLine = r["production_line"] as string,
                Material = r["material"] as string,
                UsedCheckSet = r["used_check_set"] as string,
                Operator = r["operator"] as string,
                DateOfCheck = Date(r["date_of_check"]),
            }).ToList();

        // New check
        h["ObjectGetNameByEntityAndID"] = async ctx => ctx.Arg<int>("entity") switch
        {
            8010 => await ctx.Scalar("SELECT name FROM lb_tm_factory WHERE id = $id", ("$id", ctx.Str("id"))),
            int entity => throw new DomainException($"Unknown entity {entity}."),
        };
        h["TMCheckSetGetRecordsByFactoryAndModule"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_qc_check_set WHERE factory_id = $factory AND module = $module ORDER BY name",
            ("$factory", ctx.Str("factoryID")), ("$module", ctx.Arg<int>("moduleSeq")));
        h["TMProdOrderGetRecordsByFilterForQC"] = ctx => GuidRecords(ctx,
            "SELECT p.id, p.order_no AS name, q.sales_order_no AS name2 FROM lb_tm_prod_order p " +
            "LEFT JOIN lb_qc_prod_order q ON q.prod_order_id = p.id " +
            "WHERE $filter = '' OR (CASE WHEN $byProdOrder THEN p.order_no ELSE q.sales_order_no END) LIKE '%' || $filter || '%' " +
            "ORDER BY CASE WHEN $byProdOrder THEN p.order_no ELSE q.sales_order_no END",
            ("$filter", ctx.Str("filter") ?? ""), ("$byProdOrder", ctx.Arg<bool>("byProdOrder")));
        h["TMQualityCheckTypeGetRecordsByModuleOrderAndFactory"] = ctx => GuidRecords(ctx,
            "SELECT id, name, sort FROM lb_qc_check_type WHERE module = $module AND factory_id = $factory ORDER BY sort, name",
            ("$module", ctx.Arg<int>("module")), ("$factory", ctx.Str("factoryID")));
        h["TMFactoryGetByProductionOrder"] = async ctx =>
            await ctx.Scalar("SELECT factory_id FROM lb_tm_prod_order WHERE id = $id", ("$id", ctx.Str("prodOrderID")))
                ?? throw new DomainException($"Unknown production order {ctx.Str("prodOrderID")}.");
        h["MaterialCodeGetByTranRowItem"] = async ctx =>
            await ctx.Scalar("SELECT material FROM lb_tm_prod_order WHERE id = $id", ("$id", ctx.Str("tranRowItemID")));
        // The set of the check type for the material (a set for any material when none is made for
        // it) that is valid on the date of the check; null when there is none.
        h["TMCheckSetIDGet"] = async ctx =>
            await ctx.Scalar(
                "SELECT id FROM lb_qc_check_set WHERE factory_id = $factory AND check_type_id = $type " +
                "AND (material IS NULL OR material = $material) " +
                "AND (valid_from IS NULL OR valid_from <= $date) AND (valid_to IS NULL OR valid_to >= $date) " +
                "ORDER BY material IS NULL LIMIT 1",
                ("$factory", ctx.Str("factoryID")), ("$type", ctx.Str("checkTypeID")), ("$material", ctx.Str("material")),
                ("$date", ctx.Arg<DateTime?>("dateOfCheck")?.ToString("s")));
        h["TMQualityCheckSave"] = TMQualityCheckSave;

        // Edit
        h["TMQualityCheckGet"] = TMQualityCheckGet;
        h["TMQualityCheckGetSqls"] = async ctx =>
            (await ctx.Rows(
                "SELECT id, type, key_field, list_fields, command FROM lb_qc_sql WHERE id IN " +
                "(SELECT value_sql_id FROM lb_qc_check_detail WHERE check_id = $id UNION SELECT range_sql_id FROM lb_qc_check_detail WHERE check_id = $id) " +
                "ORDER BY id", ("$id", ctx.Str("qualityCheckID"))))
            .Select(r => new
            {
                ID = Guid.Parse((string)r["id"]!),
                Type = (string)r["type"]!,
                KeyField = r["key_field"] as string,
                ListFields = r["list_fields"] as string,
                Command = (string)r["command"]!,
            }).ToList();
        h["TMQualityCheckGetDetails"] = async ctx =>
            (await ctx.Rows(
                "SELECT * FROM lb_qc_check_detail WHERE check_id = $id ORDER BY sort", ("$id", ctx.Str("qualityCheckID"))))
            .Select(r => new
            {
                ID = Guid.Parse((string)r["id"]!),
                QualityCheckID = Guid.Parse((string)r["check_id"]!),
                Order = Convert.ToInt32(r["sort"]),
                EditorType = Convert.ToInt32(r["editor_type"]),
                Code = r["code"] as string,
                Name = r["name"] as string,
                Value = r["value"] as string,
                RangeFrom = r["range_from"] as double?,
                RangeTo = r["range_to"] as double?,
                ValueSqlID = r["value_sql_id"] is string v ? Guid.Parse(v) : (Guid?)null,
                RangeSqlID = r["range_sql_id"] is string g ? Guid.Parse(g) : (Guid?)null,
            }).ToList();
        h["TMQualityCheckSQLRefreshGet"] = TMQualityCheckSQLRefreshGet;
        h["TMQualityCheckSaveShort"] = async ctx =>
        {
            await ctx.Exec(
                "UPDATE lb_qc_check SET operator_id = $operator, note = $note, check_result = $result, info1 = $info1, info2 = $info2 " +
                "WHERE id = $id AND module = $module",
                ("$operator", ctx.Str("operatorID")), ("$note", ctx.Str("note")), ("$result", ctx.Arg<bool>("checkResult")),
                ("$info1", ctx.Str("info1")), ("$info2", ctx.Str("info2")), ("$id", ctx.Str("ID")), ("$module", ctx.Arg<int>("module")));
            return Ctx.NoBody;
        };
        h["TMQualityCheckDetailSave"] = async ctx =>
        {
            foreach (var item in ctx.Arg<List<DetailSave>>("list") ?? [])
                await ctx.Exec(
                    "UPDATE lb_qc_check_detail SET value = $value, " +
                    "range_from = CASE WHEN $saveRange THEN $from ELSE range_from END, range_to = CASE WHEN $saveRange THEN $to ELSE range_to END " +
                    "WHERE id = $id AND check_id = $check",
                    ("$value", item.Value), ("$saveRange", item.SaveRange), ("$from", item.RangeFrom), ("$to", item.RangeTo),
                    ("$id", item.ID.ToString()), ("$check", ctx.Str("ID")));
            return Ctx.NoBody;
        };
        h["TMMeasurementPositionGetRecords"] = async ctx =>
            (await ctx.Rows("SELECT id, name, sort FROM lb_qc_measurement_position ORDER BY sort"))
                .Select(r => new { ID = r["id"] as string, Name = r["name"] as string, Sort = Convert.ToInt32(r["sort"]) }).ToList();

        // The SQL the app sends, run as it comes (GetGuidRecordsBySQl is served by LorbeliaClaims).
        h["GetStringListBySQl"] = async ctx =>
            (await ctx.Rows(ctx.Str("sql")!)).Select(r => Text(r.Values.FirstOrDefault())).ToList();
        h["GetValueBySQl"] = async ctx => await ctx.Scalar(ctx.Str("sql")!);
        h["GetStringRecordsBySQl"] = async ctx =>
            (await ctx.Rows(ctx.Str("sql")!)).Select(r => r.Values.ToList()).Select(v => new
            {
                ID = Text(v[0]),
                Name = v.Count > 1 ? Text(v[1]) : null,
                Sort = v.Count > 2 ? Convert.ToInt32(v[2] ?? 0L) : 0,
            }).ToList();
        h["TMQualityCheckGetRangesBySql"] = async ctx =>
        {
            var (from, to) = await Ranges(ctx, ctx.Str("sql")!);
            return new { From = from, To = to };
        };
    }

    record DetailSave(Guid ID, string? Caption, string? OrigValue, string? Value, double? RangeFrom, double? RangeTo, bool SaveRange);

    record SqlRefresh(Guid ID, Guid QualityCheckID, int Order, string? Code, string? Value, string? ValueForSql,
        bool HasRanges, string? RangeSql, double? RangeFrom, double? RangeTo, bool IsCalculated, string? ValueSql, bool IsSeparator);

    /// <summary>A new check and its details, the items of its check set.</summary>
    static async Task<object?> TMQualityCheckSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        string id = ctx.Str("ID")!;
        await ctx.Exec(
            "INSERT INTO lb_qc_check (id, module, factory_id, prod_order_id, check_type_id, operator_id, date_of_check, used_check_set_id, " +
            "note, info1, info2, user_id, when_inserted) " +
            "VALUES ($id, $module, $factory, $order, $type, $operator, $date, $set, $note, $info1, $info2, $user, $now)",
            ("$id", id), ("$module", ctx.Arg<int>("module")), ("$factory", ctx.Str("factoryID")), ("$order", ctx.Str("prodOrderID")),
            ("$type", ctx.Str("checkTypeID")), ("$operator", ctx.Str("operatorID")), ("$date", ctx.Arg<DateTime?>("dateOfCheck")?.ToString("s")),
            ("$set", ctx.Str("usedCheckSetID")), ("$note", ctx.Str("note")), ("$info1", ctx.Str("info1")), ("$info2", ctx.Str("info2")),
            ("$user", user), ("$now", Ctx.Now()));
        foreach (var item in await ctx.Rows("SELECT * FROM lb_qc_check_set_item WHERE check_set_id = $set ORDER BY sort", ("$set", ctx.Str("usedCheckSetID"))))
            await ctx.Exec(
                "INSERT INTO lb_qc_check_detail (id, check_id, sort, code, name, editor_type, value_sql_id, range_sql_id) " +
                "VALUES ($id, $check, $sort, $code, $name, $editor, $valueSql, $rangeSql)",
                ("$id", Guid.NewGuid().ToString()), ("$check", id), ("$sort", item["sort"]), ("$code", item["code"]), ("$name", item["name"]),
                ("$editor", item["editor_type"]), ("$valueSql", item["value_sql_id"]), ("$rangeSql", item["range_sql_id"]));
        return Ctx.NoBody;
    }

    static async Task<object?> TMQualityCheckGet(Ctx ctx)
    {
        var r = await ctx.Row(
            "SELECT c.*, f.name AS factory, p.order_no, p.material, q.sales_order_no, q.production_line, q.material_desc, " +
            "t.name AS check_type, s.name AS used_check_set, (SELECT o.name FROM lb_tm_operator o WHERE o.id = c.operator_id) AS operator " +
            "FROM lb_qc_check c LEFT JOIN lb_tm_factory f ON f.id = c.factory_id LEFT JOIN lb_tm_prod_order p ON p.id = c.prod_order_id " +
            "LEFT JOIN lb_qc_prod_order q ON q.prod_order_id = c.prod_order_id LEFT JOIN lb_qc_check_type t ON t.id = c.check_type_id " +
            "LEFT JOIN lb_qc_check_set s ON s.id = c.used_check_set_id WHERE c.id = $id",
            ("$id", ctx.Str("qualityCheckID"))) ?? throw new DomainException($"Unknown quality check {ctx.Str("qualityCheckID")}.");
        return new
        {
            ID = Guid.Parse((string)r["id"]!),
            FactoryID = Guid.Parse((string)r["factory_id"]!),
            Factory = r["factory"] as string,
            ProdOrderID = r["prod_order_id"] is string p ? Guid.Parse(p) : (Guid?)null,
            ProdOrderNo = r["order_no"] as string,
            SalesOrderNo = r["sales_order_no"] as string,
            CheckTypeID = r["check_type_id"] is string t ? Guid.Parse(t) : (Guid?)null,
            CheckType = r["check_type"] as string,
            Material = r["material"] as string,
            ProductionLine = r["production_line"] as string,
            MaterialDesc = r["material_desc"] as string,
            OperatorID = r["operator_id"] is string o ? Guid.Parse(o) : (Guid?)null,
            Operator = r["operator"] as string,
            DateOfCheck = Date(r["date_of_check"]),
            UsedCheckSetID = r["used_check_set_id"] is string s ? Guid.Parse(s) : (Guid?)null,
            UsedCheckSet = r["used_check_set"] as string,
            Note = r["note"] as string,
            Info1 = r["info1"] as string,
            Info2 = r["info2"] as string,
            CheckResult = Convert.ToInt64(r["check_result"]) != 0,
            WhenInserted = Date(r["when_inserted"]),
            CanEditAfter24Hours = Convert.ToInt64(r["can_edit_after_24_hours"]) != 0,
        };
    }

    /// <summary>
    /// The details of a check with their commands: in their order, a calculated detail gets the
    /// value of its command, then each detail with ranges the ranges of its command; #HeadID# and
    /// #CODE# are filled in as the app does, with the values just calculated.
    /// </summary>
    static async Task<object?> TMQualityCheckSQLRefreshGet(Ctx ctx)
    {
        var list = (ctx.Arg<List<SqlRefresh>>("sqlRefresh") ?? []).OrderBy(x => x.Order).ToList();
        var literals = list.Where(x => !x.IsSeparator && x.Code != null).ToDictionary(x => x.Code!, x => x.ValueForSql ?? "NULL");
        string Fill(string sql, Guid headID)
        {
            sql = sql.Replace("#HeadID#", headID.ToString());
            foreach (var (code, literal) in literals)
                sql = sql.Replace("#" + code + "#", literal);
            return sql;
        }

        var values = list.ToDictionary(x => x.ID, x => x.Value);
        foreach (var x in list.Where(x => x.IsCalculated && x.ValueSql != null))
        {
            object? value = await ctx.Scalar(Fill(x.ValueSql!, x.QualityCheckID));
            values[x.ID] = Text(value);
            if (x.Code != null)
                literals[x.Code] = value switch
                {
                    null => "NULL",
                    string s => "'" + s.Replace("'", "''") + "'",
                    _ => Text(value)!,
                };
        }

        var result = new List<object>();
        foreach (var x in list)
        {
            var (from, to) = x.HasRanges && x.RangeSql != null ? await Ranges(ctx, Fill(x.RangeSql, x.QualityCheckID)) : (x.RangeFrom, x.RangeTo);
            result.Add(new { x.ID, x.QualityCheckID, x.Order, x.Code, Value = values[x.ID], x.ValueForSql, x.HasRanges, x.RangeSql,
                RangeFrom = from, RangeTo = to, x.IsCalculated, x.ValueSql, x.IsSeparator });
        }
        return result;
    }

    /// <summary>The first two columns of the first row (none: no ranges).</summary>
    static async Task<(double? From, double? To)> Ranges(Ctx ctx, string sql)
    {
        var row = await ctx.Row(sql);
        if (row == null) return (null, null);
        var v = row.Values.ToList();
        return (Number(v.ElementAtOrDefault(0)), Number(v.ElementAtOrDefault(1)));
    }

    static double? Number(object? value) => value == null ? null
        : value is string s ? (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null)
        : Convert.ToDouble(value, CultureInfo.InvariantCulture);

    /// <summary>A value as the app's texts hold it (numbers in the invariant culture).</summary>
    static string? Text(object? value) => value switch
    {
        null => null,
        double d => d.ToString(CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };

    static DateTime? Date(object? value) => value is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : null;

    /// <summary>GuidRecord rows from columns id, name and the optional name2, sort.</summary>
    static async Task<object?> GuidRecords(Ctx ctx, string sql, params (string Name, object? Value)[] args) =>
        (await ctx.Rows(sql, args)).Select(r => new
        {
            ID = Guid.Parse((string)r["id"]!),
            Name = r["name"] as string,
            Name2 = r.GetValueOrDefault("name2") as string,
            Sort = Convert.ToInt32(r.GetValueOrDefault("sort") ?? 0L),
        }).ToList();
}
