// Stand-in for the ERP back end that cannot be had: PELREVO's viscose (receipt, transfer to the issued
// material stock and back to the viscose stock, unstocking, the two processing tables of the carding
// machine with their cutters, batches and packages, error log), on the tables of sql/140_viscose.sql.
// The package scans are processed through PelrevoScans.Types.
using System.Globalization;
using System.Text.Json;

namespace Lantano.Server;

public static class PelrevoViscose
{
    /// <summary>The app's ViscosePackage as the server reads it.</summary>
    public sealed class ViscosePackage
    {
        public Guid ID { get; set; }
        public Guid? BatchID { get; set; }
        public string? Table { get; set; }
        public string? SerialNo { get; set; }
        public double? Weight { get; set; }
        public string? Note { get; set; }
    }

    static readonly string[] ViscoseTypes = ["VRC", "VTI", "VTS", "VUS", "VIC"];

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["ViscoseProcessingTablesGet"] = TablesGet;
        h["ViscosePackagesGetList"] = async ctx =>
            (await ctx.Rows("SELECT * FROM pv_viscose_package WHERE state = 'T' ORDER BY table_no, loading_time, serial_no"))
                .Select(Package).ToList();

        h["VPStartCutter"] = ctx => SetCutter(ctx, true, ctx.Arg<DateTime>("startTime"));
        h["VPStopCutter"] = ctx => SetCutter(ctx, false, ctx.Arg<DateTime>("stopTime"));

        // The packages of the batch on the table are used up; the table has no batch until the next.
        h["VPBatchConsumed"] = async ctx =>
        {
            string table = await Table(ctx);
            string? batch = ctx.Arg<Guid?>("batchID")?.ToString();
            await ctx.Exec("UPDATE pv_viscose_package SET state = 'C' WHERE state = 'T' AND table_no = $table AND batch_id = $batch",
                ("$table", table), ("$batch", batch));
            await ctx.Exec("UPDATE pv_viscose_batch SET consumed_at = $now WHERE id = $batch", ("$now", Ctx.Now()), ("$batch", batch));
            await ctx.Exec("UPDATE pv_viscose_table SET current_batch = NULL WHERE table_no = $table AND current_batch = $batch",
                ("$table", table), ("$batch", batch));
            return Ctx.NoBody;
        };

        // A new batch of packages from the issued material stock becomes the table's current batch.
        h["VPBatchInsert"] = async ctx =>
        {
            string table = await Table(ctx);
            string batch = (ctx.Arg<Guid?>("batchID") ?? throw new DomainException("No batch was sent.")).ToString();
            var packages = ctx.Arg<List<ViscosePackage>>("packages") ?? [];
            if (packages.Count == 0) throw new DomainException("The batch has no packages.");
            foreach (var package in packages)
                await CheckIssued(ctx, package);
            await ctx.Exec("INSERT INTO pv_viscose_batch (id, table_no, created_at) VALUES ($id, $table, $now)",
                ("$id", batch), ("$table", table), ("$now", Ctx.Now()));
            await ctx.Exec("UPDATE pv_viscose_table SET current_batch = $batch WHERE table_no = $table", ("$batch", batch), ("$table", table));
            foreach (var package in packages)
                await Load(ctx, package, table, batch);
            return Ctx.NoBody;
        };

        // One more package for the table's current batch.
        h["VPPackageInsert"] = async ctx =>
        {
            string table = await Table(ctx);
            string? batch = ctx.Arg<Guid?>("batchID")?.ToString();
            object? current = await ctx.Scalar("SELECT current_batch FROM pv_viscose_table WHERE table_no = $table", ("$table", table));
            if (batch == null || current as string != batch) throw new DomainException($"There is no batch {batch} on table {table}.");
            var package = ctx.Arg<ViscosePackage>("package") ?? throw new DomainException("No package was sent.");
            await CheckIssued(ctx, package);
            await Load(ctx, package, table, batch);
            return Ctx.NoBody;
        };

        // Taken off the table: back to the issued material stock with its weight.
        h["VPRemovePackage"] = async ctx =>
        {
            var package = await OnTable(ctx);
            await ctx.Exec("UPDATE pv_viscose_package SET state = 'I', table_no = NULL, batch_id = NULL, loading_time = NULL WHERE id = $id",
                ("$id", package.ID.ToString()));
            return Ctx.NoBody;
        };

        // What is left of the package (returnedWeight) goes back to the issued material stock.
        h["VPReturnPackage"] = async ctx =>
        {
            var package = await OnTable(ctx);
            double returned = ctx.Arg<double>("returnedWeight");
            object? weight = await ctx.Scalar("SELECT weight FROM pv_viscose_package WHERE id = $id", ("$id", package.ID.ToString()));
            if (returned <= 0 || returned > Convert.ToDouble(weight))
                throw new DomainException($"The returned weight must be more than 0 and at most {weight}.");
            await ctx.Exec("UPDATE pv_viscose_package SET state = 'I', weight = $weight, table_no = NULL, batch_id = NULL, loading_time = NULL WHERE id = $id",
                ("$weight", returned), ("$id", package.ID.ToString()));
            return Ctx.NoBody;
        };

        h["VPConsumePackage"] = async ctx =>
        {
            var package = await OnTable(ctx);
            await ctx.Exec("UPDATE pv_viscose_package SET state = 'C' WHERE id = $id", ("$id", package.ID.ToString()));
            return Ctx.NoBody;
        };

        h["VPEditPackage"] = async ctx =>
        {
            var package = await OnTable(ctx);
            await ctx.Exec("UPDATE pv_viscose_package SET note = $note WHERE id = $id", ("$note", package.Note), ("$id", package.ID.ToString()));
            return Ctx.NoBody;
        };

        // No viscose scan carries a location in RawCode2 (the unstocking's is the stock-out type), and
        // the error log shows a RawCode2 as a location, so it is left out.
        h["ViscoseErrorGetList"] = async ctx =>
            ((IEnumerable<object>)(await PelrevoScans.ErrorList(ctx, ViscoseTypes))!).Select(e =>
            {
                var error = JsonSerializer.SerializeToNode(e, ServerHost.Json)!;
                error["RawCode2"] = null;
                return error;
            }).ToList();

        PelrevoScans.Types["VRC"] = new("Viscose receipt", Receipt);
        PelrevoScans.Types["VTI"] = new("Transfer to issued material stock", TransferToIssued);
        PelrevoScans.Types["VTS"] = new("Transfer to viscose stock", TransferToViscoseStock);
        PelrevoScans.Types["VUS"] = new("Viscose unstocking", Unstocking);
        PelrevoScans.Types["VIC"] = new("Insertion to the carding machine", InsertionCheck);

        PelrevoScans.ErrorTexts["VNF"] = "Viscose package {0} was not found.";
        PelrevoScans.ErrorTexts["VAR"] = "Viscose package {0} was already received.";
        PelrevoScans.ErrorTexts["VNS"] = "Viscose package {0} is not in the viscose stock.";
        PelrevoScans.ErrorTexts["VNI"] = "Viscose package {0} is not in the issued material stock.";
        PelrevoScans.ErrorTexts["VBW"] = "The weight of viscose package {0} is not valid.";
        PelrevoScans.ErrorTexts["VSO"] = "Viscose package {0} cannot be unstocked from where it is.";
        PelrevoScans.ErrorTexts["VST"] = "The stock-out type of viscose package {0} was not found.";
    }

    static object Package(Dictionary<string, object?> r) => new
    {
        ID = Guid.Parse((string)r["id"]!),
        BatchID = r["batch_id"] is string batch ? Guid.Parse(batch) : (Guid?)null,
        Table = r["table_no"],
        SerialNo = r["serial_no"],
        Weight = r["weight"],
        Finish = r["finish"],
        Humidity = r["humidity"],
        Absorption = r["absorption"],
        Note = r["note"],
        LoadingTime = r["loading_time"] is string time ? DateTime.Parse(time, CultureInfo.InvariantCulture) : (DateTime?)null,
    };

    /// <summary>Both tables; LastChange is the latest cutter change, before which no cutter may start or stop.</summary>
    static async Task<object?> TablesGet(Ctx ctx)
    {
        var rows = (await ctx.Rows("SELECT * FROM pv_viscose_table")).ToDictionary(r => (string)r["table_no"]!);
        DateTime? Changed(string table) => rows[table]["cutter_last_change"] is string time ? DateTime.Parse(time, CultureInfo.InvariantCulture) : null;
        Guid? Batch(string table) => rows[table]["current_batch"] is string batch ? Guid.Parse(batch) : null;
        bool On(string table) => Convert.ToInt64(rows[table]["cutter_on"]) != 0;
        return new
        {
            LastChange = new[] { Changed("1"), Changed("2") }.Max() ?? DateTime.MinValue,
            T1CurrentBatch = Batch("1"),
            T2CurrentBatch = Batch("2"),
            T1IsCutterOn = On("1"),
            T2IsCutterOn = On("2"),
            T1CutterLastChange = Changed("1"),
            T2CutterLastChange = Changed("2"),
        };
    }

    static async Task<string> Table(Ctx ctx)
    {
        string? table = ctx.Str("table");
        if (await ctx.Scalar("SELECT table_no FROM pv_viscose_table WHERE table_no = $table", ("$table", table)) == null)
            throw new DomainException($"Unknown table {table}.");
        return table!;
    }

    /// <summary>Starts or stops the table's cutter at time; only one cutter cuts at a time.</summary>
    static async Task<object?> SetCutter(Ctx ctx, bool on, DateTime time)
    {
        string table = await Table(ctx);
        var row = (await ctx.Row("SELECT cutter_on FROM pv_viscose_table WHERE table_no = $table", ("$table", table)))!;
        if (on && await ctx.Scalar("SELECT COUNT(*) FROM pv_viscose_table WHERE cutter_on = 1") is long n && n > 0)
            throw new DomainException("The cutter must be stopped first.");
        if (!on && Convert.ToInt64(row["cutter_on"]) == 0)
            throw new DomainException("The cutter is already stopped.");
        await ctx.Exec("UPDATE pv_viscose_table SET cutter_on = $on, cutter_last_change = $time WHERE table_no = $table",
            ("$on", on ? 1 : 0), ("$time", (time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time).ToString("s")), ("$table", table));
        return Ctx.NoBody;
    }

    static async Task CheckIssued(Ctx ctx, ViscosePackage package)
    {
        object? state = await ctx.Scalar("SELECT state FROM pv_viscose_package WHERE serial_no = $serial", ("$serial", package.SerialNo));
        if (state as string != "I")
            throw new DomainException($"Viscose package {package.SerialNo} is not in the issued material stock.");
    }

    static Task<int> Load(Ctx ctx, ViscosePackage package, string table, string batch) =>
        ctx.Exec("UPDATE pv_viscose_package SET state = 'T', table_no = $table, batch_id = $batch, loading_time = $now, note = $note WHERE serial_no = $serial",
            ("$table", table), ("$batch", batch), ("$now", Ctx.Now()), ("$note", package.Note), ("$serial", package.SerialNo));

    /// <summary>The body's package, which must lie on a table.</summary>
    static async Task<ViscosePackage> OnTable(Ctx ctx)
    {
        var package = ctx.Arg<ViscosePackage>("package") ?? throw new DomainException("No package was sent.");
        object? state = await ctx.Scalar("SELECT state FROM pv_viscose_package WHERE id = $id", ("$id", package.ID.ToString()));
        if (state as string != "T") throw new DomainException($"Viscose package {package.SerialNo} is not on a table.");
        return package;
    }

    static Task<Dictionary<string, object?>?> Find(Ctx ctx, Scan scan) =>
        ctx.Row("SELECT * FROM pv_viscose_package WHERE code = $code", ("$code", scan.RawCode));

    /// <summary>Fills the scan's result fields from the package.</summary>
    static void Fill(Scan scan, Dictionary<string, object?> package)
    {
        scan.SerialNo = (string?)package["serial_no"];
        scan.Weight = Convert.ToDouble(package["weight"]);
        scan.Finish = package["finish"] as double?;
        scan.Humidity = package["humidity"] as double?;
        scan.Absorption = package["absorption"] as double?;
    }

    static Task<int> SetState(Ctx ctx, Scan scan, string state) =>
        ctx.Exec("UPDATE pv_viscose_package SET state = $state WHERE code = $code", ("$state", state), ("$code", scan.RawCode));

    /// <summary>A delivered package is received into the viscose stock.</summary>
    static async Task<string?> Receipt(Ctx ctx, Scan scan)
    {
        var package = await Find(ctx, scan);
        if (package == null) return "VNF";
        Fill(scan, package);
        if ((string)package["state"]! != "N") return "VAR";
        await SetState(ctx, scan, "S");
        return null;
    }

    /// <summary>A package in the viscose stock goes to the issued material stock.</summary>
    static async Task<string?> TransferToIssued(Ctx ctx, Scan scan)
    {
        var package = await Find(ctx, scan);
        if (package == null) return "VNF";
        Fill(scan, package);
        if ((string)package["state"]! != "S") return "VNS";
        await SetState(ctx, scan, "I");
        return null;
    }

    /// <summary>A package in the issued material stock goes back to the viscose stock with the weight left (Weight).</summary>
    static async Task<string?> TransferToViscoseStock(Ctx ctx, Scan scan)
    {
        var package = await Find(ctx, scan);
        if (package == null) return "VNF";
        double? weight = scan.Weight;
        Fill(scan, package);
        scan.Weight = weight;
        if ((string)package["state"]! != "I") return "VNI";
        if (weight is not > 0 || weight > Convert.ToDouble(package["weight"])) return "VBW";
        await SetState(ctx, scan, "S");
        await ctx.Exec("UPDATE pv_viscose_package SET weight = $weight WHERE code = $code", ("$weight", weight), ("$code", scan.RawCode));
        return null;
    }

    /// <summary>A package in the viscose or issued material stock leaves the stock by the stock-out type in RawCode2.</summary>
    static async Task<string?> Unstocking(Ctx ctx, Scan scan)
    {
        var package = await Find(ctx, scan);
        if (package == null) return "VNF";
        Fill(scan, package);
        object? stockoutType = await ctx.Scalar("SELECT id FROM pv_stockout_type WHERE id = $id", ("$id", scan.RawCode2));
        if (stockoutType == null) return "VST";
        if ((string)package["state"]! is not ("S" or "I")) return "VSO";
        await SetState(ctx, scan, "O");
        await ctx.Exec("UPDATE pv_viscose_package SET stockout_type_id = $type WHERE code = $code", ("$type", stockoutType), ("$code", scan.RawCode));
        return null;
    }

    /// <summary>A package for a table must be in the issued material stock; the scan hands back its data.
    /// Loading it on the table is VPBatchInsert's or VPPackageInsert's work.</summary>
    static async Task<string?> InsertionCheck(Ctx ctx, Scan scan)
    {
        var package = await Find(ctx, scan);
        if (package == null) return "VNF";
        Fill(scan, package);
        if ((string)package["state"]! != "I") return "VNI";
        return null;
    }
}
