// Stand-in for the ERP back end that cannot be had: PELREVO's blue boxes (Ruggli stocking, transfer
// to stock, transfer to wrappers, unstocking to wrapper, refund from wrapper, unstocking, error log)
// and the lookups their screens make (locations, wrappers, products, stock-out types), on the tables
// of sql/110_bluebox.sql. The box scans are processed through PelrevoScans.Types.
namespace Lantano.Server;

public static class PelrevoBlueBox
{
    static readonly string[] BlueBoxTypes = ["BRS", "BTS", "BTW", "BUW", "BRW", "BUS"];

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["LocationGetByCode"] = async ctx =>
            await ctx.Scalar("SELECT id FROM pv_location WHERE code = $code", ("$code", ctx.Str("locationCode")));

        // The filter lists the machine kinds asked for ("B" wrappers, "ABMR" ...).
        h["MachineGetByFilterAndBarcode"] = async ctx =>
        {
            var r = await ctx.Row("SELECT id, name FROM pv_machine WHERE barcode = $barcode AND instr($filter, kind) > 0",
                ("$barcode", ctx.Str("barcode")), ("$filter", ctx.Str("filter") ?? ""));
            return r == null ? null : new { ID = r["id"], Name = r["name"] };
        };

        // A blue box's code stands for the box's product.
        h["ProductGetProductIDByInternalCode"] = async ctx =>
            await ctx.Scalar(
                "SELECT id FROM pv_product WHERE internal_code = $code UNION ALL " +
                "SELECT product_id FROM pv_blue_box WHERE code = $code LIMIT 1", ("$code", ctx.Str("code")));

        h["StockoutTypeGetList"] = async ctx =>
            (await ctx.Rows("SELECT id, name, sort FROM pv_stockout_type ORDER BY sort, name"))
                .Select(r => new { ID = r["id"], Name = r["name"], Name2 = (string?)null, Sort = Convert.ToInt32(r["sort"]) }).ToList();

        h["BlueBoxErrorGetList"] = ctx => PelrevoScans.ErrorList(ctx, BlueBoxTypes);

        PelrevoScans.Types["BRS"] = new("Ruggli stocking", RuggliStocking, RawCode2IsLocation: true);
        PelrevoScans.Types["BTS"] = new("Transfer to stock", TransferToStock, RawCode2IsLocation: true);
        PelrevoScans.Types["BTW"] = new("Transfer to wrappers", TransferToWrappers);
        PelrevoScans.Types["BUW"] = new("Unstocking to wrapper", UnstockingToWrapper);
        PelrevoScans.Types["BRW"] = new("Refund from wrapper", RefundFromWrapper);
        PelrevoScans.Types["BUS"] = new("Unstocking", Unstocking);

        PelrevoScans.ErrorTexts["LNF"] = "Location of blue box {0} was not found.";
        PelrevoScans.ErrorTexts["BNF"] = "Blue box {0} was not found.";
        PelrevoScans.ErrorTexts["BAS"] = "Blue box {0} is already in stock.";
        PelrevoScans.ErrorTexts["BNS"] = "Blue box {0} is not in stock.";
        PelrevoScans.ErrorTexts["BNA"] = "Blue box {0} cannot be taken from where it is.";
        PelrevoScans.ErrorTexts["BNW"] = "Blue box {0} is not on a wrapper.";
        PelrevoScans.ErrorTexts["BBQ"] = "The quantity of blue box {0} is not valid.";
        PelrevoScans.ErrorTexts["WNF"] = "The wrapper of blue box {0} was not found.";
        PelrevoScans.ErrorTexts["SNF"] = "The stock-out type of blue box {0} was not found.";
    }

    static Task<Dictionary<string, object?>?> Box(Ctx ctx, Scan scan) =>
        ctx.Row("SELECT * FROM pv_blue_box WHERE code = $code", ("$code", scan.RawCode));

    static Task<int> Move(Ctx ctx, Scan scan, string state, object? locationID = null, object? machineID = null, object? stockoutTypeID = null) =>
        ctx.Exec("UPDATE pv_blue_box SET state = $state, location_id = $location, machine_id = $machine, stockout_type_id = $stockout WHERE code = $code",
            ("$state", state), ("$location", locationID), ("$machine", machineID), ("$stockout", stockoutTypeID), ("$code", scan.RawCode));

    /// <summary>A box from the Ruggli line (not in stock) goes into stock at the location in RawCode2.</summary>
    static async Task<string?> RuggliStocking(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        object? location = await ctx.Scalar("SELECT id FROM pv_location WHERE code = $code", ("$code", scan.RawCode2));
        if (location == null) return "LNF";
        if ((string)box["state"]! is "S" or "T") return "BAS";
        if ((string)box["state"]! != "N") return "BNA";
        await Move(ctx, scan, "S", location);
        return null;
    }

    /// <summary>A box not in stock, in stock elsewhere or at the wrappers goes to the location in RawCode2.</summary>
    static async Task<string?> TransferToStock(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        object? location = await ctx.Scalar("SELECT id FROM pv_location WHERE code = $code", ("$code", scan.RawCode2));
        if (location == null) return "LNF";
        if ((string)box["state"]! == "S" && box["location_id"] as string == (string)location) return "BAS";
        if ((string)box["state"]! is not ("N" or "S" or "T")) return "BNA";
        await Move(ctx, scan, "S", location);
        return null;
    }

    /// <summary>A box in stock goes to the stock at the wrappers.</summary>
    static async Task<string?> TransferToWrappers(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        if ((string)box["state"]! != "S") return "BNS";
        await Move(ctx, scan, "T");
        return null;
    }

    /// <summary>A box in stock (or at the wrappers) goes onto the wrapper MachineID.</summary>
    static async Task<string?> UnstockingToWrapper(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        object? machine = await ctx.Scalar("SELECT id FROM pv_machine WHERE id = $id AND kind = 'B'", ("$id", scan.MachineID?.ToString()));
        if (machine == null) return "WNF";
        if ((string)box["state"]! is not ("S" or "T")) return "BNS";
        await Move(ctx, scan, "W", machineID: machine);
        return null;
    }

    /// <summary>A box on a wrapper comes back, out of stock, with the quantity left in it (Volume).</summary>
    static async Task<string?> RefundFromWrapper(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        if ((string)box["state"]! != "W") return "BNW";
        if (scan.Volume is not > 0 || scan.Volume > Convert.ToDouble(box["quantity"])) return "BBQ";
        await Move(ctx, scan, "N");
        await ctx.Exec("UPDATE pv_blue_box SET quantity = $quantity WHERE code = $code", ("$quantity", scan.Volume), ("$code", scan.RawCode));
        return null;
    }

    /// <summary>A box in stock (or at the wrappers) leaves the stock by the stock-out type in RawCode2.</summary>
    static async Task<string?> Unstocking(Ctx ctx, Scan scan)
    {
        var box = await Box(ctx, scan);
        if (box == null) return "BNF";
        object? stockoutType = await ctx.Scalar("SELECT id FROM pv_stockout_type WHERE id = $id", ("$id", scan.RawCode2));
        if (stockoutType == null) return "SNF";
        if ((string)box["state"]! is not ("S" or "T")) return "BNS";
        await Move(ctx, scan, "O", stockoutTypeID: stockoutType);
        return null;
    }
}
