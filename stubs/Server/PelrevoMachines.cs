// Stand-in for the ERP back end that cannot be had: PELREVO's machines (material addition, tub
// return, invalid verifications log) and the lookups their screens make (the product planned on a
// machine, its bill of materials, materials and their packagings, tubs), on the tables of
// sql/120_machines.sql. Material additions ("MMA") and tub returns ("MRT") are processed through
// PelrevoScans.Types; a material addition that fails its verification shows in MachinesErrorGetList.
using System.Text.RegularExpressions;

namespace Lantano.Server;

public static class PelrevoMachines
{
    /// <summary>The scan types whose failed verifications the invalid verifications log shows.</summary>
    static readonly string[] VerificationTypes = ["MMA"];

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["ProductGetFromPlanByMachineAndTime"] = async ctx =>
        {
            var r = await PlannedProduct(ctx, ctx.Arg<Guid>("machineID").ToString(), ctx.Arg<DateTime>("planTime"));
            return r == null ? null : new { ID = r["id"], Name = r["name"] };
        };

        h["ProductBOMGetList"] = async ctx =>
            (await ctx.Rows(
                "SELECT m.* FROM pv_product_bom b JOIN pv_material m ON m.id = b.material_id " +
                "WHERE b.product_id = $product ORDER BY b.sort, m.name", ("$product", ctx.Arg<Guid>("productID").ToString())))
            .Select(MaterialJson).ToList();

        h["MaterialGet"] = async ctx =>
        {
            var r = await ctx.Row("SELECT * FROM pv_material WHERE id = $id", ("$id", ctx.Arg<Guid>("materialID").ToString()));
            return r == null ? null : MaterialJson(r);
        };

        h["MaterialPackagingGetDefaultByMaterial"] = async ctx =>
        {
            var r = await ctx.Row("SELECT * FROM pv_material_packaging WHERE material_id = $material ORDER BY is_default DESC, sort, name LIMIT 1",
                ("$material", ctx.Arg<Guid>("materialID").ToString()));
            return r == null ? null : PackagingJson(r);
        };

        h["MaterialPackagingGetListByMaterial"] = async ctx =>
            (await ctx.Rows("SELECT * FROM pv_material_packaging WHERE material_id = $material ORDER BY sort, name",
                ("$material", ctx.Arg<Guid>("materialID").ToString())))
            .Select(PackagingJson).ToList();

        h["TubGetBySerialNo"] = async ctx =>
        {
            var r = await ctx.Row("SELECT id, status, weight FROM pv_tub WHERE serial_no = $serial", ("$serial", ctx.Str("serialNo")));
            return r == null ? null : new { ID = r["id"], Status = r["status"], Weight = r["weight"] };
        };

        h["MachinesErrorGetList"] = MachinesErrorGetList;

        PelrevoScans.Types["MMA"] = new("Material addition", MaterialAddition);
        PelrevoScans.Types["MRT"] = new("Tub return", TubReturn);

        PelrevoScans.ErrorTexts["MNF"] = "The machine of material {0} was not found.";
        PelrevoScans.ErrorTexts["PNP"] = "The product of material {0} is not planned on the machine now.";
        PelrevoScans.ErrorTexts["MNB"] = "Material {0} is not in the product's bill of materials.";
        PelrevoScans.ErrorTexts["MBV"] = "Code {0} does not fit the material.";
        PelrevoScans.ErrorTexts["SAA"] = "The serial number of material {0} was already added.";
        PelrevoScans.ErrorTexts["TNF"] = "Tub {0} was not found.";
        PelrevoScans.ErrorTexts["TNR"] = "Tub {0} cannot be returned.";
        PelrevoScans.ErrorTexts["TBW"] = "The returned weight of tub {0} is not valid.";
    }

    static Task<Dictionary<string, object?>?> PlannedProduct(Ctx ctx, string? machineID, DateTime time) =>
        ctx.Row("SELECT p.id, p.name FROM pv_machine_plan pl JOIN pv_product p ON p.id = pl.product_id " +
                "WHERE pl.machine_id = $machine AND pl.start_time <= $time AND pl.end_time > $time ORDER BY pl.start_time DESC LIMIT 1",
            ("$machine", machineID), ("$time", time.ToString("s")));

    static object MaterialJson(Dictionary<string, object?> r) =>
        new { ID = r["id"], Name = r["name"], ValidationPhrase = r["validation_phrase"] };

    static object PackagingJson(Dictionary<string, object?> r) => new
    {
        ID = r["id"],
        Name = r["name"],
        UOMName = r["uom_name"],
        QuantityStartPos = r["quantity_start_pos"],
        QuantityLength = r["quantity_length"],
        QuantityDecPlace = r["quantity_dec_place"],
        BatchNoStartPos = r["batch_no_start_pos"],
        BatchNoLength = r["batch_no_length"],
        SerNoStartPos = r["ser_no_start_pos"],
        SerNoLength = r["ser_no_length"],
        NoteStartPos = r["note_start_pos"],
        NoteLength = r["note_length"],
    };

    /// <summary>
    /// Verifies material added to a machine: the label (RawCode) of a material (MaterialID) of the
    /// bill of materials of the product (ProductID) planned now on the machine (MachineID, code in
    /// RawCode2), whose serial number was not added before; then records it.
    /// </summary>
    static async Task<string?> MaterialAddition(Ctx ctx, Scan scan)
    {
        object? machine = await ctx.Scalar("SELECT id FROM pv_machine WHERE id = $id AND instr('ABMR', kind) > 0", ("$id", scan.MachineID?.ToString()));
        if (machine == null) return "MNF";
        var product = await PlannedProduct(ctx, (string)machine, DateTime.Now);
        if (product == null || (string)product["id"]! != scan.ProductID?.ToString()) return "PNP";
        var material = await ctx.Row(
            "SELECT m.* FROM pv_product_bom b JOIN pv_material m ON m.id = b.material_id WHERE b.product_id = $product AND m.id = $material",
            ("$product", product["id"]), ("$material", scan.MaterialID?.ToString()));
        if (material == null) return "MNB";
        if (!Regex.IsMatch(scan.RawCode ?? "", (string)material["validation_phrase"]!)) return "MBV";
        if (!string.IsNullOrEmpty(scan.SerialNo) && await ctx.Scalar(
                "SELECT id FROM pv_machine_material WHERE material_id = $material AND serial_no = $serial",
                ("$material", material["id"]), ("$serial", scan.SerialNo)) != null)
            return "SAA";
        await ctx.Exec(
            "INSERT INTO pv_machine_material (id, machine_id, product_id, material_id, barcode, quantity, batch, serial_no, note, prev_balance, user_id, added_at) " +
            "VALUES ($id, $machine, $product, $material, $barcode, $quantity, $batch, $serial, $note, $balance, $user, $now)",
            ("$id", scan.ScanID.ToString()), ("$machine", machine), ("$product", product["id"]), ("$material", material["id"]),
            ("$barcode", scan.RawCode), ("$quantity", scan.Weight), ("$batch", scan.Microbatch), ("$serial", scan.SerialNo),
            ("$note", scan.Note), ("$balance", scan.Volume), ("$user", ctx.UserId), ("$now", Ctx.Now()));
        return null;
    }

    /// <summary>A tub at a machine (MaterialID) comes back with a weight (Weight) above 0 and at most its own.</summary>
    static async Task<string?> TubReturn(Ctx ctx, Scan scan)
    {
        var tub = await ctx.Row("SELECT * FROM pv_tub WHERE id = $id", ("$id", scan.MaterialID?.ToString()));
        if (tub == null) return "TNF";
        if ((string)tub["status"]! != "P") return "TNR";
        if (scan.Weight is not > 0 || (tub["weight"] != null && scan.Weight > Convert.ToDouble(tub["weight"]))) return "TBW";
        await ctx.Exec("UPDATE pv_tub SET status = 'R', returned_weight = $weight, returned_at = $now WHERE id = $id",
            ("$weight", scan.Weight), ("$now", Ctx.Now()), ("$id", tub["id"]));
        return null;
    }

    /// <summary>
    /// The failed verifications of material added to machines, newest first: the failed scans of a
    /// batch on one machine and product make one entry, with each scan as a detail.
    /// </summary>
    static async Task<object?> MachinesErrorGetList(Ctx ctx)
    {
        var rows = await ctx.Rows(
            "SELECT s.batch_id, s.type, s.raw_code, s.scanned_at, s.status_text, u.name AS operator, " +
            "m.name AS machine, p.name AS product, COALESCE(json_extract(s.data, '$.Material'), mat.name) AS material " +
            "FROM pv_scan s LEFT JOIN pv_user u ON u.id = s.user_id " +
            "LEFT JOIN pv_machine m ON m.id = json_extract(s.data, '$.MachineID') " +
            "LEFT JOIN pv_product p ON p.id = json_extract(s.data, '$.ProductID') " +
            "LEFT JOIN pv_material mat ON mat.id = json_extract(s.data, '$.MaterialID') " +
            "WHERE s.status = 'E' ORDER BY s.scanned_at, s.id");
        return rows.Where(r => VerificationTypes.Contains((string)r["type"]!))
            .GroupBy(r => (Batch: r["batch_id"], Type: r["type"], Machine: r["machine"], Product: r["product"], Operator: r["operator"]))
            .Select(g =>
            {
                var details = g.Select(r =>
                {
                    string? code = r["status_text"] as string;
                    return new
                    {
                        WhenScanned = DateTime.Parse((string)r["scanned_at"]!),
                        Material = r["material"],
                        RawCode = r["raw_code"],
                        StatusText = code != null && PelrevoScans.ErrorTexts.TryGetValue(code, out var text) ? string.Format(text, r["raw_code"]) : code,
                    };
                }).ToList();
                return new
                {
                    TypeText = PelrevoScans.Types.GetValueOrDefault((string)g.Key.Type!)?.Text ?? g.Key.Type,
                    MinTime = details.Min(d => d.WhenScanned),
                    MaxTime = details.Max(d => d.WhenScanned),
                    Product = g.Key.Product,
                    Machine = g.Key.Machine,
                    Operator = g.Key.Operator,
                    Details = details,
                };
            })
            .OrderByDescending(e => e.MaxTime).ToList();
    }
}
