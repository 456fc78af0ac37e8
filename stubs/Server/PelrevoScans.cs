// Stand-in for the ERP back end that cannot be had: the scans of PELREVO's scanning screens. The app
// sends each scan (its ScanBarCode) with ProcessScanCode, follows it with CheckScanStatus until it is
// no longer pending ("P"), and counts a batch's finished scans of a type with OKCodesCountGet. Every
// scan type is processed by its entry in Types, which each area sets from its own Register, e.g.
// PelrevoScans.Types["VRC"] = new("Viscose receipt", ProcessReceipt); the blue box types are in
// PelrevoBlueBox.cs. The scans are kept in pv_scan (sql/110_bluebox.sql).
using System.Text.Json;

namespace Lantano.Server;

/// <summary>
/// A scan type: its name in the error logs, its processing, and whether its RawCode2 is a location
/// (the error log shows it as one). Process works on the data and returns null when the scan is
/// done (status "F") or the error code that the app maps through its ScanStatusError_ texts
/// (status "E", the code in StatusText). It may fill the scan's result fields (SerialNo, Weight ...)
/// and, when done, its StatusText ("OK" otherwise), which CheckScanStatus hands back.
/// </summary>
public record ScanType(string Text, Func<Ctx, Scan, Task<string?>> Process, bool RawCode2IsLocation = false);

/// <summary>The app's ScanBarCode as the server reads and keeps it.</summary>
public sealed class Scan
{
    public Guid ScanID { get; set; }
    public Guid BatchID { get; set; }
    public string? Type { get; set; }
    public string? RawCode { get; set; }
    public string? RawCode2 { get; set; }
    public string? Status { get; set; }
    public string? StatusText { get; set; }
    public Guid? MachineID { get; set; }
    public Guid? ProductID { get; set; }
    public Guid? MaterialID { get; set; }
    public string? Material { get; set; }
    public string? MaterialName { get; set; }
    public string? Product { get; set; }
    public string? Microbatch { get; set; }
    public string? SerialNo { get; set; }
    public double? Weight { get; set; }
    public double? Finish { get; set; }
    public double? Humidity { get; set; }
    public double? Absorption { get; set; }
    public double? Volume { get; set; }
    public string? Note { get; set; }
    public string? LocationFrom { get; set; }
    public string? LocationTo { get; set; }
}

public static class PelrevoScans
{
    /// <summary>Scan type ("BRS", "VRC" ...) → its processing; the areas add theirs in their Register.</summary>
    public static readonly Dictionary<string, ScanType> Types = new();

    /// <summary>Error code → its text in the error logs ({0}: the scan's RawCode); the areas add theirs.</summary>
    public static readonly Dictionary<string, string> ErrorTexts = new();

    public static void Register(Dictionary<string, Func<Ctx, Task<object?>>> h)
    {
        h["ProcessScanCode"] = ProcessScanCode;
        h["CheckScanStatus"] = CheckScanStatus;
        h["OKCodesCountGet"] = async ctx => Convert.ToInt32(await ctx.Scalar(
            "SELECT COUNT(*) FROM pv_scan WHERE type = $type AND batch_id = $batch AND status = 'F'",
            ("$type", ctx.Str("type")), ("$batch", ctx.Arg<Guid>("batchID").ToString())));
    }

    /// <summary>Keeps the scan as pending, then processes it by its type.</summary>
    static async Task<object?> ProcessScanCode(Ctx ctx)
    {
        var scan = ctx.Arg<Scan>("scan") ?? throw new DomainException("No scan was sent.");
        scan.Status = "P";
        scan.StatusText = null;
        await ctx.Exec(
            "INSERT INTO pv_scan (id, batch_id, type, raw_code, raw_code2, user_id, scanned_at, status, data) " +
            "VALUES ($id, $batch, $type, $raw, $raw2, $user, $now, 'P', $data)",
            ("$id", scan.ScanID.ToString()), ("$batch", scan.BatchID.ToString()), ("$type", scan.Type),
            ("$raw", scan.RawCode), ("$raw2", scan.RawCode2), ("$user", ctx.RequireUser()), ("$now", Ctx.Now()),
            ("$data", JsonSerializer.Serialize(scan, ServerHost.Json)));

        string? error = Types.TryGetValue(scan.Type ?? "", out var type)
            ? await type.Process(ctx, scan)
            : $"Unknown scan type {scan.Type}.";
        scan.Status = error == null ? "F" : "E";
        scan.StatusText = error ?? scan.StatusText ?? "OK";
        await ctx.Exec("UPDATE pv_scan SET status = $status, status_text = $text, data = $data WHERE id = $id",
            ("$status", scan.Status), ("$text", scan.StatusText), ("$data", JsonSerializer.Serialize(scan, ServerHost.Json)),
            ("$id", scan.ScanID.ToString()));
        return Ctx.NoBody;
    }

    /// <summary>The scan as it stands now, with its status.</summary>
    static async Task<object?> CheckScanStatus(Ctx ctx)
    {
        var id = ctx.Arg<Scan>("scan")?.ScanID ?? Guid.Empty;
        object? data = await ctx.Scalar("SELECT data FROM pv_scan WHERE id = $id", ("$id", id.ToString()))
            ?? throw new DomainException($"Unknown scan {id}.");
        return JsonSerializer.Deserialize<Scan>((string)data, ServerHost.Json);
    }

    /// <summary>
    /// The scans of the given types that ended in error, newest first, as the app's ScanError (for
    /// BlueBoxErrorGetList, ViscoseErrorGetList ...).
    /// </summary>
    public static async Task<object?> ErrorList(Ctx ctx, params string[] types)
    {
        var rows = await ctx.Rows(
            "SELECT s.type, s.raw_code, s.raw_code2, s.scanned_at, s.status_text, u.name AS operator " +
            "FROM pv_scan s LEFT JOIN pv_user u ON u.id = s.user_id WHERE s.status = 'E' ORDER BY s.scanned_at DESC, s.id");
        return rows.Where(r => types.Contains((string)r["type"]!)).Select(r =>
        {
            var type = Types.GetValueOrDefault((string)r["type"]!);
            string? code = r["status_text"] as string;
            return new
            {
                WhenScanned = DateTime.Parse((string)r["scanned_at"]!),
                TypeText = type?.Text ?? r["type"],
                Operator = r["operator"],
                RawCode = r["raw_code"],
                RawCode2 = r["raw_code2"],
                ShowLocation = type?.RawCode2IsLocation ?? false,
                StatusText = code != null && ErrorTexts.TryGetValue(code, out var text) ? string.Format(text, r["raw_code"]) : code,
            };
        }).ToList();
    }
}
