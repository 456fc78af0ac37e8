// Stand-in for the ERP back end that cannot be had: LORBELIA's technical module forms (interim
// storage, mixhead exchange, wool consumption, lamella width check, rip and panel, protective foil
// consumption, MW process control) and the gatehouse (vehicle inspection, truck load check). Tables
// and seed in sql/50_technical.sql. The saves of rip and panel, vehicle inspection and truck load
// check come from the app's background tasks and return the parent ID of the files uploaded next.
using System.Text.Json;

namespace Lantano.Server;

public static class LorbeliaTechnical
{
    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        // Factories and operators
        h["TMFactoryGetByUserAndModule"] = async ctx => await Factory(ctx, ctx.Arg<int>("module"));
        h["TMFactoryGetByUser"] = async ctx => await Factory(ctx, null);
        h["TMOperatorGetRecordsByFactoryAndModule"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_tm_operator WHERE factory_id = $factory AND module = $module ORDER BY name",
            ("$factory", ctx.Str("factoryID")), ("$module", ctx.Arg<int>("moduleSeq")));

        // Interim storage and mixhead exchange
        h["TMChemMaterialGetRecordsByFactory"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_tm_chem_material WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID")));
        h["TMChemShiftGetRecordsByOperator"] = ctx => GuidRecords(ctx,
            "SELECT id, name, sort FROM lb_tm_shift WHERE operator_id = $operator ORDER BY sort, name", ("$operator", ctx.Str("operatorID")));
        h["TMChemShiftGetDefaultForOperator"] = async ctx => await ctx.Scalar(
            "SELECT id FROM lb_tm_shift WHERE operator_id = $operator AND is_default = 1 ORDER BY sort LIMIT 1", ("$operator", ctx.Str("operatorID")));
        h["TMTankTypeGetRecordsByFactoryAndChemMaterial"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_tm_tank_type WHERE factory_id = $factory AND material_id = $material ORDER BY name",
            ("$factory", ctx.Str("factoryID")), ("$material", ctx.Str("materialID")));
        h["TMInterimStorageBatchNoGetList"] = async ctx => (await ctx.Rows(
            "SELECT batch_no FROM lb_tm_interim_storage WHERE batch_no IS NOT NULL AND batch_no <> '' " +
            "GROUP BY batch_no ORDER BY MAX(created_at) DESC, batch_no")).Select(r => (string?)r["batch_no"]).ToList();
        h["TMInterimStorageSave"] = TMInterimStorageSave;
        h["TMMixheadTypeGetRecordsByFactory"] = ctx => GuidRecords(ctx,
            "SELECT id, name, sort FROM lb_tm_mixhead_type WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID")));
        h["TMMixheadExchangeSave"] = TMMixheadExchangeSave;

        // Production orders: the same orders of the factory for wool consumption and MW process
        // control (WOC), rip and panel (RAP) and protective foil consumption (PFC).
        h["TMProdOrderGetRecordsByFilterWOC"] = ProdOrders;
        h["TMProdOrderGetRecordsByFilterRAP"] = ProdOrders;
        h["TMProdOrderGetRecordsByFilterPFC"] = ProdOrders;

        // Wool consumption and lamella width check
        h["TMMaterialWoolTypeGetRecordsByFactory"] = ctx => StringRecords(ctx,
            "SELECT id, name FROM lb_tm_wool_type WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID")));
        h["TMWoolConsumptionSave"] = TMWoolConsumptionSave;
        h["TMWoolMaterialVariantGetRecordsByFactory"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_tm_wool_variant WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID")));
        h["TMWoolMaterialVariantGetRowCount"] = async ctx => Convert.ToInt32(await ctx.Scalar(
            "SELECT row_count FROM lb_tm_wool_variant WHERE id = $id", ("$id", ctx.Str("materialVariantID"))) ?? 0);
        h["TMLamellaWidthCheckSave"] = TMLamellaWidthCheckSave;

        // Rip and panel
        h["TMRIPAndPanelTestTypeGetRecords"] = ctx => StringRecords(ctx, "SELECT id, name, sort FROM lb_tm_rap_test_type ORDER BY sort");
        h["TMRIPAndPanelTestResultGetRecords"] = ctx => StringRecords(ctx, "SELECT id, name, sort FROM lb_tm_rap_test_result ORDER BY sort");
        h["TMRipAndPanelSave"] = TMRipAndPanelSave;

        // Protective foil consumption
        h["InteriorExteriorGetRecords"] = ctx => StringRecords(ctx, "SELECT id, name, sort FROM lb_tm_ext_int ORDER BY sort");
        h["TMProtectiveFoilGetRecordsByFactory"] = ctx => GuidRecords(ctx,
            "SELECT id, name FROM lb_tm_protective_foil WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID")));
        h["TMProtectiveFoilConsumptionSave"] = TMProtectiveFoilConsumptionSave;

        // MW process control
        h["TMGlueSupplierGetListByFactory"] = async ctx => (await ctx.Rows(
            "SELECT name FROM lb_tm_glue_supplier WHERE factory_id = $factory ORDER BY name", ("$factory", ctx.Str("factoryID"))))
            .Select(r => (string?)r["name"]).ToList();
        h["TMMWProcessControlSave"] = TMMWProcessControlSave;

        // Gatehouse
        h["LGInspectionResultGetRecords"] = ctx => StringRecords(ctx, "SELECT id, name, sort FROM lb_lg_inspection_result ORDER BY sort");
        h["LGVehicleInspectionGetList"] = LGVehicleInspectionGetList;
        h["LGVehicleInspectionSave"] = LGVehicleInspectionSave;
        h["LGTruckLoadCheckGetList"] = LGTruckLoadCheckGetList;
        h["LGIsGPSTrackerMandatoryGet"] = async ctx => Convert.ToInt64(await ctx.Scalar(
            "SELECT gps_tracker_mandatory FROM lb_lg_truck_load WHERE truck_load_info_id = $info", ("$info", ctx.Str("truckLoadInfoID"))) ?? 0L) != 0;
        h["LGTruckLoadCheckSave"] = LGTruckLoadCheckSave;
    }

    /// <summary>The caller's factory for the module (any module when null), else the empty Guid.</summary>
    static async Task<Guid> Factory(Ctx ctx, int? module)
    {
        object? id = await ctx.Scalar(
            "SELECT factory_id FROM lb_tm_user_factory WHERE user_id = $user AND ($module IS NULL OR module = $module) ORDER BY module LIMIT 1",
            ("$user", ctx.RequireUser()), ("$module", module));
        return id == null ? Guid.Empty : Guid.Parse((string)id);
    }

    static Task<object?> ProdOrders(Ctx ctx) => GuidRecords(ctx,
        "SELECT id, order_no AS name, material AS name2 FROM lb_tm_prod_order " +
        "WHERE factory_id = $factory AND ($filter = '' OR order_no LIKE '%' || $filter || '%' OR material LIKE '%' || $filter || '%') " +
        "ORDER BY order_no",
        ("$factory", ctx.Str("factoryID")), ("$filter", ctx.Str("filter") ?? ""));

    /// <summary>GuidRecord rows from columns id, name and the optional name2, sort.</summary>
    static async Task<object?> GuidRecords(Ctx ctx, string sql, params (string Name, object? Value)[] args) =>
        (await ctx.Rows(sql, args)).Select(r => new
        {
            ID = Guid.Parse((string)r["id"]!),
            Name = r["name"] as string,
            Name2 = r.GetValueOrDefault("name2") as string,
            Sort = Convert.ToInt32(r.GetValueOrDefault("sort") ?? 0L),
        }).ToList();

    /// <summary>StringRecord rows from columns id, name and the optional sort.</summary>
    static async Task<object?> StringRecords(Ctx ctx, string sql, params (string Name, object? Value)[] args) =>
        (await ctx.Rows(sql, args)).Select(r => new
        {
            ID = r["id"] as string,
            Name = r["name"] as string,
            Sort = Convert.ToInt32(r.GetValueOrDefault("sort") ?? 0L),
        }).ToList();

    static string New() => Guid.NewGuid().ToString();

    /// <summary>A date of the body as stored (ISO 8601), or null.</summary>
    static string? Date(Ctx ctx, string name) => ctx.Arg<DateTime?>(name)?.ToString("s");

    static async Task<object?> TMInterimStorageSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        await ctx.Exec(
            "INSERT INTO lb_tm_interim_storage (id, factory_id, operator_id, shift_id, material_id, tank_type_id, batch_no, description, user_id, created_at) " +
            "VALUES ($id, $factory, $operator, $shift, $material, $tank, $batch, $description, $user, $now)",
            ("$id", New()), ("$factory", ctx.Str("factoryID")), ("$operator", ctx.Str("operatorID")), ("$shift", ctx.Str("shiftID")),
            ("$material", ctx.Str("materialID")), ("$tank", ctx.Str("tankTypeID")), ("$batch", ctx.Str("batchNo")),
            ("$description", ctx.Str("description")), ("$user", user), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    static async Task<object?> TMMixheadExchangeSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        await ctx.Exec(
            "INSERT INTO lb_tm_mixhead_exchange (id, factory_id, operator_id, mixhead_id, material_id, tank_off_id, tank_on_id, slurry, user_id, created_at) " +
            "VALUES ($id, $factory, $operator, $mixhead, $material, $tankOff, $tankOn, $slurry, $user, $now)",
            ("$id", New()), ("$factory", ctx.Str("factoryID")), ("$operator", ctx.Str("operatorID")), ("$mixhead", ctx.Str("mixheadID")),
            ("$material", ctx.Str("materialID")), ("$tankOff", ctx.Str("tankOffID")), ("$tankOn", ctx.Str("tankOnID")),
            ("$slurry", ctx.Arg<bool>("slurry") ? 1 : 0), ("$user", user), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    static async Task<object?> TMWoolConsumptionSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        await ctx.Exec(
            "INSERT INTO lb_tm_wool_consumption (id, factory_id, prod_order_id, operator_id, wool_id, batch_no, pallet_no, used_quantity, " +
            "not_used_quantity, when_received, user_id, created_at) " +
            "VALUES ($id, $factory, $order, $operator, $wool, $batch, $pallet, $used, $notUsed, $received, $user, $now)",
            ("$id", New()), ("$factory", ctx.Str("factoryID")), ("$order", ctx.Str("prodOrderID")), ("$operator", ctx.Str("operatorID")),
            ("$wool", ctx.Str("wool")), ("$batch", ctx.Str("batchNo")), ("$pallet", ctx.Str("palletNo")),
            ("$used", ctx.Arg<int?>("usedQuantity")), ("$notUsed", ctx.Arg<int?>("notUsedQuantity")),
            ("$received", Date(ctx, "whenReceived")), ("$user", user), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    /// <summary>The head and its rows; a row keeps the numbers of the widths that were entered.</summary>
    static async Task<object?> TMLamellaWidthCheckSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        var detail = ctx.Arg<List<JsonElement>>("detail") ?? [];
        string id = New();
        await ctx.Exec(
            "INSERT INTO lb_tm_lamella_width_check (id, factory_id, operator_id, variant_id, user_id, created_at) " +
            "VALUES ($id, $factory, $operator, $variant, $user, $now)",
            ("$id", id), ("$factory", ctx.Str("factoryID")), ("$operator", ctx.Str("operatorID")),
            ("$variant", ctx.Str("woolMaterialVariantID")), ("$user", user), ("$now", Ctx.Now()));
        foreach (var row in detail)
        {
            double? Width(string name) => row.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : null;
            await ctx.Exec(
                "INSERT INTO lb_tm_lamella_width_check_row (check_id, row_no, s1, s2, c1, e2, e1) VALUES ($id, $row, $s1, $s2, $c1, $e2, $e1)",
                ("$id", id), ("$row", row.GetProperty("RowNo").GetInt32()), ("$s1", Width("S1D")), ("$s2", Width("S2D")),
                ("$c1", Width("C1D")), ("$e2", Width("E2D")), ("$e1", Width("E1D")));
        }
        return Ctx.NoBody;
    }

    /// <summary>Called by the app's background task; the new record's ID parents its files.</summary>
    static async Task<object?> TMRipAndPanelSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        string id = New();
        await ctx.Exec(
            "INSERT INTO lb_tm_rip_and_panel (id, factory_id, prod_order_id, operator_id, test_type_id, test_result_id, description, user_id, created_at) " +
            "VALUES ($id, $factory, $order, $operator, $type, $result, $description, $user, $now)",
            ("$id", id), ("$factory", ctx.Str("factoryID")), ("$order", ctx.Str("prodOrderID")), ("$operator", ctx.Str("operatorID")),
            ("$type", ctx.Str("testType")), ("$result", ctx.Str("testResult")), ("$description", ctx.Str("description")),
            ("$user", user), ("$now", Ctx.Now()));
        return Guid.Parse(id);
    }

    static async Task<object?> TMProtectiveFoilConsumptionSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        await ctx.Exec(
            "INSERT INTO lb_tm_protective_foil_consumption (id, factory_id, operator_id, prod_order_id, ext_int_id, foil_id, batch_no, description, user_id, created_at) " +
            "VALUES ($id, $factory, $operator, $order, $extInt, $foil, $batch, $description, $user, $now)",
            ("$id", New()), ("$factory", ctx.Str("factoryID")), ("$operator", ctx.Str("operatorID")), ("$order", ctx.Str("prodOrderID")),
            ("$extInt", ctx.Str("extInt")), ("$foil", ctx.Str("foilID")), ("$batch", ctx.Str("batchNo")),
            ("$description", ctx.Str("description")), ("$user", user), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    static async Task<object?> TMMWProcessControlSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        await ctx.Exec(
            "INSERT INTO lb_tm_mw_process_control (id, factory_id, when_tested, operator_id, prod_order_id, glue_supplier, " +
            "top_temp_before_glue, top_temp_after_stirring, top_temp_before_laminator, top_laminator_plates_temp, " +
            "bot_temp_before_glue, bot_temp_after_stirring, bot_temp_before_laminator, bot_laminator_plates_temp, user_id, created_at) " +
            "VALUES ($id, $factory, $when, $operator, $order, $glue, $topGlue, $topStirring, $topLaminator, $topPlates, " +
            "$botGlue, $botStirring, $botLaminator, $botPlates, $user, $now)",
            ("$id", New()), ("$factory", ctx.Str("factoryID")), ("$when", Date(ctx, "whenTested")), ("$operator", ctx.Str("operatorID")),
            ("$order", ctx.Str("prodOrderID")), ("$glue", ctx.Str("glueSupplier")),
            ("$topGlue", ctx.Arg<double?>("topTempBeforeGlue")), ("$topStirring", ctx.Arg<double?>("topTempAfterStirring")),
            ("$topLaminator", ctx.Arg<double?>("topTempBeforeLaminator")), ("$topPlates", ctx.Str("topLaminatorPlatesTemp")),
            ("$botGlue", ctx.Arg<double?>("botTempBeforeGlue")), ("$botStirring", ctx.Arg<double?>("botTempAfterStirring")),
            ("$botLaminator", ctx.Arg<double?>("botTempBeforeLaminator")), ("$botPlates", ctx.Str("botLaminatorPlatesTemp")),
            ("$user", user), ("$now", Ctx.Now()));
        return Ctx.NoBody;
    }

    /// <summary>Every vehicle at the gatehouse; an inspected one is no longer required and shows its result.</summary>
    static async Task<object?> LGVehicleInspectionGetList(Ctx ctx) =>
        (await ctx.Rows(
            "SELECT v.*, r.name AS result_name, r.sort AS result_sort FROM lb_lg_vehicle_inspection v " +
            "LEFT JOIN lb_lg_inspection_result r ON r.id = v.result_id ORDER BY v.arrival")).Select(r => new
        {
            GatehouseID = Guid.Parse((string)r["gatehouse_id"]!),
            LicencePlate = r["licence_plate"] as string,
            Arrival = r["arrival"] as string,
            Carrier = r["carrier"] as string,
            Driver = r["driver"] as string,
            Spedition = r["spedition"] as string,
            InspectionRequired = Convert.ToInt64(r["inspection_required"]) != 0 && r["result_id"] == null,
            Result = r["result_id"] == null ? null : new { ID = (string)r["result_id"]!, Name = r["result_name"] as string, Sort = Convert.ToInt32(r["result_sort"]) },
            Description = r["description"] as string,
        }).ToList();

    /// <summary>Called by the app's background task; the gatehouse entry parents the inspection's files.</summary>
    static async Task<object?> LGVehicleInspectionSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        string? gatehouseId = ctx.Str("gatehouseID");
        int changed = await ctx.Exec(
            "UPDATE lb_lg_vehicle_inspection SET result_id = $result, description = $description, inspected_by = $user, inspected_at = $now " +
            "WHERE gatehouse_id = $id",
            ("$result", ctx.Str("resultID")), ("$description", ctx.Str("description")), ("$user", user), ("$now", Ctx.Now()), ("$id", gatehouseId));
        if (changed == 0) throw new DomainException($"Unknown gatehouse entry {gatehouseId}.");
        return Guid.Parse(gatehouseId!);
    }

    static async Task<object?> LGTruckLoadCheckGetList(Ctx ctx) =>
        (await ctx.Rows("SELECT * FROM lb_lg_truck_load ORDER BY arrival")).Select(r => new
        {
            GatehouseID = Guid.Parse((string)r["gatehouse_id"]!),
            TruckLoadCheckID = r["truck_load_check_id"] is string check ? Guid.Parse(check) : (Guid?)null,
            TruckLoadInfoID = r["truck_load_info_id"] is string info ? Guid.Parse(info) : (Guid?)null,
            FactoryPosition = r["factory_position"] as string,
            ShipmentNo = r["shipment_no"] as string,
            TruckID = r["truck_id"] as string,
            TruckLP = r["truck_lp"] as string,
            SemitrailerLP = r["semitrailer_lp"] as string,
            Arrival = r["arrival"] as string,
            Carrier = r["carrier"] as string,
            Driver = r["driver"] as string,
            CheckDetail = r["check_detail"] as string,
            IsFinished = Convert.ToInt64(r["is_finished"]) != 0,
            GPSTrackerID = r["gps_tracker_id"] as string,
        }).ToList();

    /// <summary>
    /// Called by the app's background task. The first check of a truck gets its ID here; that ID
    /// parents the check's files.
    /// </summary>
    static async Task<object?> LGTruckLoadCheckSave(Ctx ctx)
    {
        string user = ctx.RequireUser();
        string? gatehouseId = ctx.Str("gatehouseID");
        var row = await ctx.Row("SELECT truck_load_check_id FROM lb_lg_truck_load WHERE gatehouse_id = $id", ("$id", gatehouseId))
            ?? throw new DomainException($"Unknown gatehouse entry {gatehouseId}.");
        string checkId = ctx.Str("truckLoadCheckID") ?? row["truck_load_check_id"] as string ?? New();
        await ctx.Exec(
            "UPDATE lb_lg_truck_load SET truck_load_check_id = $check, check_detail = $detail, is_finished = $finished, " +
            "gps_tracker_id = $tracker, checked_by = $user, checked_at = $now WHERE gatehouse_id = $id",
            ("$check", checkId), ("$detail", ctx.Str("checkDetail")), ("$finished", ctx.Arg<bool>("isFinished") ? 1 : 0),
            ("$tracker", ctx.Str("gpsTrackerID")),
            ("$user", user), ("$now", Ctx.Now()), ("$id", gatehouseId));
        return Guid.Parse(checkId);
    }
}
