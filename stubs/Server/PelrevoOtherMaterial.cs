// Stand-in for the ERP back end that cannot be had: PELREVO's other material (receipt, blockage on
// machine, transfer, dispensing, picking) and the lookups their screens make (other materials, stock
// locations, the locations holding a material), on the tables of sql/130_othermaterial.sql. The
// materials and their packagings are in sql/120_machines.sql, served by PelrevoMachines.cs
// (MaterialGet, MaterialPackagingGetListByMaterial, MaterialPackagingGetDefaultByMaterial). Receipt
// ("OMR"), blockage ("OMB"), transfer ("OMT") and dispensing ("OMD") are processed through
// PelrevoScans.Types and move the stock for real.
using System.Text.RegularExpressions;

namespace Lantano.Server;

public static class PelrevoOtherMaterial
{
    /// <summary>Pickings per page of OtherMaterialPickingGetList.</summary>
    const int PageSize = 5;

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["MaterialGetList"] = async ctx =>
            (await ctx.Rows("SELECT * FROM pv_material WHERE is_other = 1 OR $others = 0 ORDER BY name",
                ("$others", ctx.Arg<bool>("othersOnly") ? 1 : 0)))
            .Select(r => new { ID = r["id"], Name = r["name"], ValidationPhrase = r["validation_phrase"] }).ToList();

        h["StockLocationGetList"] = async ctx =>
            (await ctx.Rows("SELECT name FROM pv_location ORDER BY name")).Select(r => new { Name = r["name"] }).ToList();

        // The locations holding the material with that batch and serial number, with their balance.
        h["MaterialGetLocationListWithBalance"] = async ctx =>
            (await ctx.Rows(
                "SELECT l.name, s.quantity FROM pv_stock s JOIN pv_location l ON l.id = s.location_id " +
                "WHERE s.material_id = $material AND s.batch = $batch AND s.serial_no = $serial AND s.quantity > 0 ORDER BY l.name",
                ("$material", ctx.Arg<Guid>("materialID").ToString()), ("$batch", ctx.Str("batch") ?? ""), ("$serial", ctx.Str("serialNo") ?? "")))
            .Select(r => new { Name = r["name"], Balance = r["quantity"] }).ToList();

        h["OtherMaterialPickingGetListSettings"] = async ctx =>
        {
            int rows = Convert.ToInt32(await ctx.Scalar("SELECT COUNT(*) FROM pv_picking"));
            return new { RowCount = rows, PageCount = (rows + PageSize - 1) / PageSize };
        };
        h["OtherMaterialPickingGetList"] = OtherMaterialPickingGetList;
        h["OtherMaterialPickingMaterialsGetList"] = OtherMaterialPickingMaterialsGetList;
        h["OtherMaterialPickingMachinesGetList"] = OtherMaterialPickingMachinesGetList;
        h["OtherMaterialPickingPreparedGetList"] = async ctx =>
            (await ctx.Rows(PreparedSelect + "WHERE p.picking_id = $picking AND p.material_id = $material ORDER BY p.prepared_at, p.rowid",
                ("$picking", ctx.Arg<Guid>("pickingID").ToString()), ("$material", ctx.Arg<Guid>("materialID").ToString())))
            .Select(PreparedJson).ToList();
        h["OtherMaterialPickingAddToPrepared"] = OtherMaterialPickingAddToPrepared;
        h["OtherMaterialPickingRemoveFromPrepared"] = OtherMaterialPickingRemoveFromPrepared;
        h["OtherMaterialPickingPickupGetList"] = async ctx =>
            (await ctx.Rows(
                "SELECT p.*, u.id AS pickup_id, u.machine_id, u.note AS pickup_note, m.name AS machine FROM pv_picking_pickup u " +
                "JOIN pv_picking_prepared p ON p.id = u.prepared_id JOIN pv_machine m ON m.id = u.machine_id " +
                "WHERE p.picking_id = $picking AND p.material_id = $material AND u.machine_id = $machine ORDER BY u.picked_at, u.rowid",
                ("$picking", ctx.Arg<Guid>("pickingID").ToString()), ("$material", ctx.Arg<Guid>("materialID").ToString()),
                ("$machine", ctx.Arg<Guid>("machineID").ToString())))
            .Select(r => new
            {
                ID = r["pickup_id"], PickingID = r["picking_id"], MaterialID = r["material_id"], Barcode = r["barcode"],
                Quantity = r["quantity"], Batch = r["batch"], SerialNo = r["serial_no"], Note = r["pickup_note"] ?? r["note"],
                MachineID = r["machine_id"], Machine = r["machine"],
            }).ToList();
        h["OtherMaterialPickingAddToPickup"] = OtherMaterialPickingAddToPickup;

        PelrevoScans.Types["OMR"] = new("Other material receipt", Receipt);
        PelrevoScans.Types["OMB"] = new("Other material blockage on machine", Blockage);
        PelrevoScans.Types["OMT"] = new("Other material transfer", Transfer);
        PelrevoScans.Types["OMD"] = new("Other material dispensing", Dispensing);

        PelrevoScans.ErrorTexts["OMN"] = "The material of code {0} was not found.";
        PelrevoScans.ErrorTexts["OQB"] = "The quantity of material {0} is not valid.";
        PelrevoScans.ErrorTexts["OSB"] = "The stock of material {0} at the location is too low.";
        PelrevoScans.ErrorTexts["OSL"] = "Material {0} is already at that location.";
        PelrevoScans.ErrorTexts["OTN"] = "The stock-out type of material {0} was not found.";
    }

    // Quantities of a picking's materials: requested over its machines, prepared over its prepared
    // packages, picked over those of them picked up.
    const string Requested = "(SELECT COALESCE(SUM(requested), 0) FROM pv_picking_machine x WHERE x.picking_id = {0})";
    const string Prepared = "(SELECT COALESCE(SUM(quantity), 0) FROM pv_picking_prepared x WHERE x.picking_id = {0})";
    const string Picked = "(SELECT COALESCE(SUM(x.quantity), 0) FROM pv_picking_prepared x JOIN pv_picking_pickup y ON y.prepared_id = x.id WHERE x.picking_id = {0})";

    static async Task<object?> OtherMaterialPickingGetList(Ctx ctx)
    {
        int pageNo = ctx.Arg<int>("pageNo");
        var rows = await ctx.Rows(
            "SELECT k.id, k.doc_no, k.end_date, s.name AS start_location, e.name AS end_location, " +
            string.Format(Requested, "k.id") + " AS requested, " + string.Format(Prepared, "k.id") + " AS prepared, " +
            string.Format(Picked, "k.id") + " AS picked " +
            "FROM pv_picking k JOIN pv_location s ON s.id = k.start_location_id JOIN pv_location e ON e.id = k.end_location_id " +
            "ORDER BY k.end_date, k.doc_no LIMIT $size OFFSET $offset",
            ("$size", PageSize), ("$offset", Math.Max(pageNo - 1, 0) * PageSize));
        return rows.Select(r => new
        {
            ID = r["id"], DocNo = r["doc_no"], EndDate = r["end_date"] == null ? (DateTime?)null : DateTime.Parse((string)r["end_date"]!),
            StartLocation = r["start_location"], EndLocation = r["end_location"],
            RequestedQuantity = r["requested"], PreparedQuantity = r["prepared"], PickedQuantity = r["picked"],
        }).ToList();
    }

    static async Task<object?> OtherMaterialPickingMaterialsGetList(Ctx ctx)
    {
        string picking = ctx.Arg<Guid>("pickingID").ToString();
        var rows = await ctx.Rows(
            "SELECT k.material_id, m.name, SUM(k.requested) AS requested, " +
            "(SELECT COALESCE(SUM(quantity), 0) FROM pv_picking_prepared x WHERE x.picking_id = k.picking_id AND x.material_id = k.material_id) AS prepared, " +
            "(SELECT COALESCE(SUM(x.quantity), 0) FROM pv_picking_prepared x JOIN pv_picking_pickup y ON y.prepared_id = x.id " +
            " WHERE x.picking_id = k.picking_id AND x.material_id = k.material_id) AS picked " +
            "FROM pv_picking_machine k JOIN pv_material m ON m.id = k.material_id WHERE k.picking_id = $picking " +
            "GROUP BY k.picking_id, k.material_id, m.name ORDER BY m.name", ("$picking", picking));
        return rows.Select(r => new
        {
            PickingID = picking, MaterialID = r["material_id"], Material = r["name"],
            RequestedQuantity = r["requested"], PreparedQuantity = r["prepared"], PickedQuantity = r["picked"],
        }).ToList();
    }

    /// <summary>
    /// The machines a material of a picking goes to. A machine's prepared quantity is what is
    /// prepared of the material and not picked up yet (ready to bring to any of its machines).
    /// </summary>
    static async Task<object?> OtherMaterialPickingMachinesGetList(Ctx ctx)
    {
        string picking = ctx.Arg<Guid>("pickingID").ToString(), material = ctx.Arg<Guid>("materialID").ToString();
        var rows = await ctx.Rows(
            "SELECT k.machine_id, m.name, k.requested, " +
            "(SELECT COALESCE(SUM(x.quantity), 0) FROM pv_picking_prepared x LEFT JOIN pv_picking_pickup y ON y.prepared_id = x.id " +
            " WHERE x.picking_id = k.picking_id AND x.material_id = k.material_id AND y.id IS NULL) AS prepared, " +
            "(SELECT COALESCE(SUM(x.quantity), 0) FROM pv_picking_prepared x JOIN pv_picking_pickup y ON y.prepared_id = x.id " +
            " WHERE x.picking_id = k.picking_id AND x.material_id = k.material_id AND y.machine_id = k.machine_id) AS picked " +
            "FROM pv_picking_machine k JOIN pv_machine m ON m.id = k.machine_id " +
            "WHERE k.picking_id = $picking AND k.material_id = $material ORDER BY m.name",
            ("$picking", picking), ("$material", material));
        return rows.Select(r => new
        {
            PickingID = picking, MaterialID = material, MachineID = r["machine_id"], Machine = r["name"],
            RequestedQuantity = r["requested"], PreparedQuantity = r["prepared"], PickedQuantity = r["picked"],
        }).ToList();
    }

    const string PreparedSelect = "SELECT p.* FROM pv_picking_prepared p ";

    static object PreparedJson(Dictionary<string, object?> r) => new
    {
        ID = r["id"], PickingID = r["picking_id"], MaterialID = r["material_id"], Barcode = r["barcode"],
        Quantity = r["quantity"], Batch = r["batch"], SerialNo = r["serial_no"], Note = r["note"],
    };

    /// <summary>The item a picking screen sends (MaterialPickingPrepared, MaterialPickingPickup).</summary>
    public sealed class PickingItem
    {
        public Guid ID { get; set; }
        public Guid PickingID { get; set; }
        public Guid MaterialID { get; set; }
        public string? Barcode { get; set; }
        public double? Quantity { get; set; }
        public string? Batch { get; set; }
        public string? SerialNo { get; set; }
        public string? Note { get; set; }
        public Guid MachineID { get; set; }
        public string? Machine { get; set; }
    }

    static object Done() => new { Status = "F", StatusText = (string?)null };

    static object Refused(string text) => new { Status = "E", StatusText = text };

    /// <summary>
    /// A package of a material of the picking: its label fits the material, it holds a quantity,
    /// and a package with its serial number is not prepared already.
    /// </summary>
    static async Task<object?> OtherMaterialPickingAddToPrepared(Ctx ctx)
    {
        var item = ctx.Arg<PickingItem>("item") ?? throw new DomainException("No item was sent.");
        var material = await ctx.Row(
            "SELECT m.* FROM pv_picking_machine k JOIN pv_material m ON m.id = k.material_id WHERE k.picking_id = $picking AND k.material_id = $material LIMIT 1",
            ("$picking", item.PickingID.ToString()), ("$material", item.MaterialID.ToString()));
        if (material == null) return Refused("The material is not in this picking.");
        if (string.IsNullOrEmpty(item.Barcode)) return Refused("Scan the material code.");
        if (!Regex.IsMatch(item.Barcode, (string)material["validation_phrase"]!)) return Refused($"Code {item.Barcode} does not fit the material.");
        if (item.Quantity is not > 0) return Refused($"The quantity of material {item.Barcode} is not valid.");
        if (!string.IsNullOrWhiteSpace(item.SerialNo) && await ctx.Scalar(
                "SELECT id FROM pv_picking_prepared WHERE material_id = $material AND serial_no = $serial",
                ("$material", item.MaterialID.ToString()), ("$serial", item.SerialNo)) != null)
            return Refused($"Material {item.Barcode} is already prepared.");
        await ctx.Exec(
            "INSERT INTO pv_picking_prepared (id, picking_id, material_id, barcode, quantity, batch, serial_no, note, user_id, prepared_at) " +
            "VALUES ($id, $picking, $material, $barcode, $quantity, $batch, $serial, $note, $user, $now)",
            ("$id", Guid.NewGuid().ToString()), ("$picking", item.PickingID.ToString()), ("$material", item.MaterialID.ToString()),
            ("$barcode", item.Barcode), ("$quantity", item.Quantity), ("$batch", item.Batch), ("$serial", item.SerialNo),
            ("$note", item.Note), ("$user", ctx.RequireUser()), ("$now", Ctx.Now()));
        return Done();
    }

    /// <summary>A prepared package leaves the picking again, unless it was picked up.</summary>
    static async Task<object?> OtherMaterialPickingRemoveFromPrepared(Ctx ctx)
    {
        string id = ctx.Arg<Guid>("id").ToString();
        if (await ctx.Scalar("SELECT id FROM pv_picking_prepared WHERE id = $id", ("$id", id)) == null)
            return Refused("The prepared package was not found.");
        if (await ctx.Scalar("SELECT id FROM pv_picking_pickup WHERE prepared_id = $id", ("$id", id)) != null)
            return Refused("The package was already picked up.");
        await ctx.Exec("DELETE FROM pv_picking_prepared WHERE id = $id", ("$id", id));
        return Done();
    }

    /// <summary>
    /// A prepared package of the material (its label), not picked up yet, is handed over at a
    /// machine that the picking has for the material.
    /// </summary>
    static async Task<object?> OtherMaterialPickingAddToPickup(Ctx ctx)
    {
        var item = ctx.Arg<PickingItem>("item") ?? throw new DomainException("No item was sent.");
        if (await ctx.Scalar(
                "SELECT machine_id FROM pv_picking_machine WHERE picking_id = $picking AND material_id = $material AND machine_id = $machine",
                ("$picking", item.PickingID.ToString()), ("$material", item.MaterialID.ToString()), ("$machine", item.MachineID.ToString())) == null)
            return Refused("This is not the machine of the picking.");
        if (string.IsNullOrEmpty(item.Barcode)) return Refused("Scan the material code.");
        object? prepared = await ctx.Scalar(
            "SELECT p.id FROM pv_picking_prepared p LEFT JOIN pv_picking_pickup u ON u.prepared_id = p.id " +
            "WHERE p.picking_id = $picking AND p.material_id = $material AND p.barcode = $barcode AND u.id IS NULL ORDER BY p.prepared_at, p.rowid LIMIT 1",
            ("$picking", item.PickingID.ToString()), ("$material", item.MaterialID.ToString()), ("$barcode", item.Barcode));
        if (prepared == null) return Refused($"Material {item.Barcode} is not prepared for this picking.");
        await ctx.Exec(
            "INSERT INTO pv_picking_pickup (id, prepared_id, machine_id, note, user_id, picked_at) VALUES ($id, $prepared, $machine, $note, $user, $now)",
            ("$id", Guid.NewGuid().ToString()), ("$prepared", prepared), ("$machine", item.MachineID.ToString()),
            ("$note", item.Note), ("$user", ctx.RequireUser()), ("$now", Ctx.Now()));
        return Done();
    }

    /// <summary>
    /// The material of a scan (MaterialID), when its label (RawCode) fits it and holds a quantity
    /// (Weight); else the error code.
    /// </summary>
    static async Task<(Dictionary<string, object?>? Material, string? Error)> CheckMaterial(Ctx ctx, Scan scan)
    {
        var material = await ctx.Row("SELECT * FROM pv_material WHERE id = $id", ("$id", scan.MaterialID?.ToString()));
        if (material == null) return (null, "OMN");
        if (!Regex.IsMatch(scan.RawCode ?? "", (string)material["validation_phrase"]!)) return (null, "MBV");
        if (scan.Weight is not > 0) return (null, "OQB");
        return (material, null);
    }

    static Task<object?> LocationByName(Ctx ctx, string? name) =>
        ctx.Scalar("SELECT id FROM pv_location WHERE name = $name", ("$name", name));

    /// <summary>Adds (or with a negative quantity takes) stock of the scan's material, batch and serial number.</summary>
    static Task<int> AddStock(Ctx ctx, Scan scan, object location, double quantity) =>
        ctx.Exec(
            "INSERT INTO pv_stock (location_id, material_id, batch, serial_no, quantity) VALUES ($location, $material, $batch, $serial, $quantity) " +
            "ON CONFLICT (location_id, material_id, batch, serial_no) DO UPDATE SET quantity = quantity + excluded.quantity",
            ("$location", location), ("$material", scan.MaterialID?.ToString()), ("$batch", scan.Microbatch ?? ""),
            ("$serial", scan.SerialNo ?? ""), ("$quantity", quantity));

    /// <summary>The stock of the scan's material, batch and serial number at the location.</summary>
    static async Task<double> Balance(Ctx ctx, Scan scan, object location) =>
        Convert.ToDouble(await ctx.Scalar(
            "SELECT COALESCE(SUM(quantity), 0) FROM pv_stock WHERE location_id = $location AND material_id = $material AND batch = $batch AND serial_no = $serial",
            ("$location", location), ("$material", scan.MaterialID?.ToString()), ("$batch", scan.Microbatch ?? ""), ("$serial", scan.SerialNo ?? "")));

    static Task<int> Record(Ctx ctx, Scan scan, object? from = null, object? to = null, object? machine = null, object? stockoutType = null) =>
        ctx.Exec(
            "INSERT INTO pv_stock_move (id, type, material_id, barcode, quantity, batch, serial_no, location_from_id, location_to_id, machine_id, stockout_type_id, note, user_id, moved_at) " +
            "VALUES ($id, $type, $material, $barcode, $quantity, $batch, $serial, $from, $to, $machine, $stockout, $note, $user, $now)",
            ("$id", scan.ScanID.ToString()), ("$type", scan.Type), ("$material", scan.MaterialID?.ToString()), ("$barcode", scan.RawCode),
            ("$quantity", scan.Weight), ("$batch", scan.Microbatch ?? ""), ("$serial", scan.SerialNo ?? ""), ("$from", from), ("$to", to),
            ("$machine", machine), ("$stockout", stockoutType), ("$note", scan.Note), ("$user", ctx.UserId), ("$now", Ctx.Now()));

    /// <summary>Material received into the stock at LocationTo.</summary>
    static async Task<string?> Receipt(Ctx ctx, Scan scan)
    {
        var (_, error) = await CheckMaterial(ctx, scan);
        if (error != null) return error;
        object? to = await LocationByName(ctx, scan.LocationTo);
        if (to == null) return "LNF";
        await AddStock(ctx, scan, to, scan.Weight!.Value);
        await Record(ctx, scan, to: to);
        return null;
    }

    /// <summary>Material blocked on the machine MachineID (its code in RawCode2).</summary>
    static async Task<string?> Blockage(Ctx ctx, Scan scan)
    {
        object? machine = await ctx.Scalar("SELECT id FROM pv_machine WHERE id = $id AND instr('ABMR', kind) > 0", ("$id", scan.MachineID?.ToString()));
        if (machine == null) return "MNF";
        var (_, error) = await CheckMaterial(ctx, scan);
        if (error != null) return error;
        await Record(ctx, scan, machine: machine);
        return null;
    }

    /// <summary>Material moved from LocationFrom to LocationTo; no more than LocationFrom holds.</summary>
    static async Task<string?> Transfer(Ctx ctx, Scan scan)
    {
        var (_, error) = await CheckMaterial(ctx, scan);
        if (error != null) return error;
        object? from = await LocationByName(ctx, scan.LocationFrom), to = await LocationByName(ctx, scan.LocationTo);
        if (from == null || to == null) return "LNF";
        if ((string)from == (string)to) return "OSL";
        if (await Balance(ctx, scan, from) < scan.Weight) return "OSB";
        await AddStock(ctx, scan, from, -scan.Weight!.Value);
        await AddStock(ctx, scan, to, scan.Weight.Value);
        await Record(ctx, scan, from, to);
        return null;
    }

    /// <summary>Material issued from the stock at LocationFrom by the stock-out type in RawCode2; no more than it holds.</summary>
    static async Task<string?> Dispensing(Ctx ctx, Scan scan)
    {
        object? stockoutType = await ctx.Scalar("SELECT id FROM pv_stockout_type WHERE id = $id", ("$id", scan.RawCode2));
        if (stockoutType == null) return "OTN";
        var (_, error) = await CheckMaterial(ctx, scan);
        if (error != null) return error;
        object? from = await LocationByName(ctx, scan.LocationFrom);
        if (from == null) return "LNF";
        if (await Balance(ctx, scan, from) < scan.Weight) return "OSB";
        await AddStock(ctx, scan, from, -scan.Weight!.Value);
        await Record(ctx, scan, from, stockoutType: stockoutType);
        return null;
    }
}
