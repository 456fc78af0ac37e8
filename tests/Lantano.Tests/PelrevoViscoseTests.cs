using System.Globalization;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>
/// PELREVO's viscose screens (receipt, transfers, unstocking, insertion to the carding machine with its
/// popups, error log), from the menu of a phone where the foreman logged in earlier, each on a fresh
/// database. Seeded data: stubs/Server/sql/140_viscose.sql (table 1: V25-0001..0003, table 2: V25-0004..0005,
/// both cutters off, the last change 10.03.2025 13:40; 200006..200009 in the issued material stock,
/// 200010..200012 in the viscose stock, 200013..200015 delivered).
/// </summary>
[Collection("apps")]
public class PelrevoViscoseTests(ServerFixture server)
{
    /// <summary>A phone where the foreman logged in earlier (a copy of that data folder), on the menu.</summary>
    Phone ForemanAtTheMenu() => Phones.LoggedIn(AppProfile.Pelrevo, "foreman");

    /// <summary>The foreman's phone on the viscose screen of that menu entry, on a fresh database.</summary>
    Phone OnScreen(string entry)
    {
        server.Restart();
        var phone = ForemanAtTheMenu();
        TapExactly(phone, "tap: Viscose");
        TapExactly(phone, "tap: " + entry);
        return phone;
    }

    static void TapExactly(Phone phone, string text)
    {
        phone.Screen();
        phone.Tap(phone.Items.First(i => i.Text == text));
    }

    static string[] Lines(Phone phone) => phone.Screen().Split('\n').Select(l => l.Trim()).ToArray();

    static string[] Rows(Phone phone) =>
        Lines(phone).Where(l => l.StartsWith("- row: ")).Select(l => l["- row: ".Length..]).ToArray();

    /// <summary>The line shown just below the first line that contains <paramref name="line"/> (the counts).</summary>
    static string Below(Phone phone, string line)
    {
        var lines = Lines(phone);
        return lines[Array.FindIndex(lines, l => l.Contains(line)) + 1];
    }

    static ScreenItem[] Entries(Phone phone)
    {
        phone.Screen();
        return phone.Items.Where(i => i.Kind is ItemKind.Entry or ItemKind.Editor).ToArray();
    }

    /// <summary>The n-th button of that image (return_orange, delete_red, edit_black) in the package list.</summary>
    static ScreenItem ImageButton(Phone phone, string image, int n = 0)
    {
        phone.Screen();
        return phone.Items.Where(i => i.Text.Contains(image)).ElementAt(n);
    }

    /// <summary>The table's tile: number | package count | cutter image | cutter text | last change.</summary>
    static string Tile(Phone phone, string table)
    {
        var line = Lines(phone).First(l => l.Contains($"tap: {table} |"));
        return line[(line.IndexOf("tap: ") + 5)..];
    }

    /// <summary>Text as the app shows it: formatted in the UI thread's culture.</summary>
    static string Local(Phone phone, FormattableString text) => phone.Run(() => text.ToString(CultureInfo.CurrentCulture));

    static string Error(string code, string rawCode) =>
        string.Format((string)typeof(AppRes).GetProperty("ScanStatusError_" + code)!.GetValue(null)!, rawCode);

    /// <summary>
    /// The add-batch and add-package popups take a scan's result on their own 1-second timer, which the
    /// phone does not wait for (it settles sooner): lets the app run until the screen or a note shows
    /// what <paramref name="shown"/> looks for (at most 5 s).
    /// </summary>
    static void Until(Phone phone, Func<string, bool> shown)
    {
        var notes = phone.TakeNotes().ToList();
        var until = DateTime.UtcNow.AddSeconds(5);
        while (!shown(phone.Screen() + "\n" + string.Join("\n", notes)))
        {
            Assert.True(DateTime.UtcNow < until, "The popup did not take the scan:\n" + phone.Screen() + "\n" + string.Join("\n", notes));
            phone.Settle();
            notes.AddRange(phone.TakeNotes());
        }
    }

    static void PickTime(Phone phone, string time)
    {
        phone.Tap(Entries(phone)[0]);
        Assert.IsType<Maui.NullableDateTimePicker.NullableDateTimePickerPage>(phone.CurrentPage);
        phone.Type(Entries(phone)[0], time);
        phone.Tap("button OK");
    }

    /// <summary>Taps Start or Stop, picks the time in the popup's date-time picker and confirms; returns the toasts.</summary>
    static IReadOnlyList<string> Cutter(Phone phone, string button, string time)
    {
        phone.Tap("button " + button);
        PickTime(phone, time);
        Assert.Contains(Local(phone, $"{DateTime.Parse(time, CultureInfo.InvariantCulture):g}"), Entries(phone)[0].Text);
        phone.TakeNotes();
        phone.Tap("button OK");
        return phone.TakeNotes();
    }

    // Receipt, transfers, unstocking -----------------------------------------------------------

    [Fact]
    public void ReceiptAndTransferToIssuedStock_ListEachScanWithItsStatusAndTheCount_AndLeavingAsksToStopLoading()
    {
        using var phone = OnScreen("Receipt");
        Assert.IsType<ViscoseReceiptPage>(phone.CurrentPage);
        phone.Scan("200013");
        phone.Scan("200010");
        phone.Scan("299999");
        Assert.Equal(
        [
            $"Viscose code: 299999 | Status: {Error("VNF", "299999")}",
            $"Viscose code: 200010 | Status: {Error("VAR", "200010")}",
            "Viscose code: 200013 | Status: OK",
        ], Rows(phone));
        Assert.Contains("1 / 3", Lines(phone));

        phone.Back();
        Assert.Equal(AppRes.StopLoadingBatchQuestion, phone.PendingDialog?.Message);
        phone.Answer("no");
        Assert.IsType<ViscoseReceiptPage>(phone.CurrentPage);
        phone.Back();
        phone.Answer("yes");
        Assert.IsType<MenuPage>(phone.CurrentPage);

        // The received package is in the viscose stock: it goes to the issued material stock (its code
        // typed), once.
        TapExactly(phone, "tap: Transfer to issued material stock");
        phone.Tap("button Enter code");
        phone.Type(Entries(phone)[0], "200013");
        phone.Tap("button OK");
        phone.Scan("200013");
        Assert.Equal([$"Viscose code: 200013 | Status: {Error("VNS", "200013")}", "Viscose code: 200013 | Status: OK"], Rows(phone));
        Assert.Contains("1 / 2", Lines(phone));
        phone.Back();
        Assert.Equal(AppRes.StopLoadingBatchQuestion, phone.PendingDialog?.Message);
    }

    [Fact]
    public void TransferToViscoseStock_TakesTheWeightLeft_AndUnstockingTakesAStockoutTypeFirst()
    {
        using var phone = OnScreen("Transfer to viscose stock");
        Assert.Contains(AppRes.ViscosePackagesScanInfoLabel, Lines(phone));
        // 200006 (310 in the issued material stock): what is left must not weigh more.
        phone.Scan("200006");
        Assert.Contains(AppRes.InsertReturnedWeight, Lines(phone));
        phone.Type(Entries(phone)[1], "400");
        phone.Tap("button Send");
        Assert.Contains(AppRes.ViscosePackagesScanInfoLabel, Lines(phone));
        phone.Scan("200006");
        phone.Type(Entries(phone)[1], "250");
        phone.Tap("button Send");
        Assert.Equal(
        [
            Local(phone, $"Viscose code: 200006 | Returned weight: {250.0:F2} | Status: OK"),
            Local(phone, $"Viscose code: 200006 | Returned weight: {400.0:F2} | Status: {Error("VBW", "200006")}"),
        ], Rows(phone));
        // The good ones below the caption, all at the bottom (after the check box).
        Assert.Equal(("1", "2"), (Below(phone, AppRes.ViscosePackagesScanInfoLabel), Below(phone, "check [ ]")));
        phone.Back();
        Assert.Equal(AppRes.StopLoadingBatchQuestion, phone.PendingDialog?.Message);
        phone.Answer("yes");

        TapExactly(phone, "tap: Unstocking");
        Assert.Contains(AppRes.SelectStockoutTypeInfoLabel, Lines(phone));
        phone.TakeNotes();
        phone.Scan("200006");
        Assert.Contains($"toast: {AppRes.StockoutTypeNotSelected}", phone.TakeNotes());
        Assert.Empty(Rows(phone));

        phone.Screen();
        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), "Scrap");
        Assert.Contains(AppRes.ViscosePackagesScanInfoLabel, Lines(phone));
        // 200006 is back in the viscose stock; 200001 lies on table 1.
        phone.Scan("200006");
        phone.Scan("200001");
        Assert.Equal(
        [
            $"Viscose code: 200001 | {AppRes.StockoutMovementType}: Scrap | Status: {Error("VSO", "200001")}",
            $"Viscose code: 200006 | {AppRes.StockoutMovementType}: Scrap | Status: OK",
        ], Rows(phone));
        Assert.Equal(("1", "2"), (Below(phone, AppRes.ViscosePackagesScanInfoLabel), Below(phone, "picker \"Stockout type\"")));
        phone.Back();
        Assert.Equal(AppRes.StopLoadingBatchQuestion, phone.PendingDialog?.Message);
    }

    // Insertion to the carding machine ---------------------------------------------------------

    [Fact]
    public void Insertion_ShowsBothTables_AndACutterStartsAndStopsAtATimeBetweenTheLastChangeAndNow_OneAtATime()
    {
        using var phone = OnScreen("Insertion to carding machine");
        Assert.IsType<ViscoseInsertionToCardingMachinePage>(phone.CurrentPage);
        Assert.Equal(Local(phone, $"1 | 3 | (image cutter_off.png) | {AppRes.CutterOff} | {new DateTime(2025, 3, 10, 12, 15, 0)}"), Tile(phone, "1"));
        Assert.Equal(Local(phone, $"2 | 2 | (image cutter_off.png) | {AppRes.CutterOff} | {new DateTime(2025, 3, 10, 13, 40, 0)}"), Tile(phone, "2"));
        Assert.Equal(["V25-0001", "V25-0002", "V25-0003"], Rows(phone));
        phone.Tap("tap: 2 |");
        Assert.Equal(["V25-0004", "V25-0005"], Rows(phone));
        phone.Tap("tap: 1 |");

        // Table 2 changed last (13:40): table 1's cutter may not start before that, nor in the future.
        Assert.Contains($"toast: {AppRes.CutterStartBadTime}", Cutter(phone, "Start", "2025-03-10 13:00"));
        Assert.Contains($"toast: {AppRes.CutterStartBadTime}", Cutter(phone, "Start", DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)));
        Assert.Contains(AppRes.CutterOff, Tile(phone, "1"));

        Assert.Empty(Cutter(phone, "Start", "2025-03-10 14:00"));
        Assert.Equal(Local(phone, $"1 | 3 | (image cutter_on.png) | {AppRes.CutterOn} | {new DateTime(2025, 3, 10, 14, 0, 0)}"), Tile(phone, "1"));

        // One cutter at a time; no batch onto a table whose cutter cuts; table 2's cutter is not on.
        phone.TakeNotes();
        phone.Tap("tap: 2 |");
        phone.Tap("button Start");
        phone.Tap("button Stop");
        phone.Tap("tap: 1 |");
        phone.Tap("button Batch");
        Assert.Equal(
        [
            $"toast: {AppRes.CutterMustBeStopped}", $"toast: {AppRes.CutterIsAlreadyStopped}", $"toast: {AppRes.CutterOnTableMustBeStopped}",
        ], phone.TakeNotes().Where(n => n.StartsWith("toast:")));
        Assert.IsType<ViscoseInsertionToCardingMachinePage>(phone.CurrentPage);

        Assert.Contains($"toast: {AppRes.CutterStopBadTime}", Cutter(phone, "Stop", "2025-03-10 13:59"));
        Assert.Empty(Cutter(phone, "Stop", "2025-03-10 14:30"));
        Assert.Equal(Local(phone, $"1 | 3 | (image cutter_off.png) | {AppRes.CutterOff} | {new DateTime(2025, 3, 10, 14, 30, 0)}"), Tile(phone, "1"));
    }

    [Fact]
    public void Insertion_ANewBatchOfScannedPackagesReplacesTheTablesBatch_AndAScannedPackageJoinsIt()
    {
        using var phone = OnScreen("Insertion to carding machine");
        phone.Tap("tap: 2 |");
        phone.Tap("button Batch");
        Assert.IsType<PopupAddNewBatchPage>(phone.TopPopup());
        Assert.Contains(Lines(phone), l => l.EndsWith("(disabled)") && l.Contains(AppRes.InsertPackagesLabel));

        phone.Scan("200006");
        Until(phone, s => s.Contains($"toast: {string.Format(AppRes.PackageAddedToBatch, "V25-0006")}"));
        Assert.Contains($"{AppRes.NumberOfPackages}: 1", Lines(phone));
        // The same package again; one not in the issued material stock.
        phone.Scan("200006");
        Until(phone, s => s.Contains($"toast: {string.Format(AppRes.SerialNoAlreadyAdded, "V25-0006")}"));
        phone.Scan("200010");
        Until(phone, s => s.Contains($"toast: {AppRes.ErrorWhenScanningPackage}"));
        Assert.Contains($"{AppRes.StatusLabel}: {Error("VNI", "200010")}", Lines(phone));
        Assert.Contains($"{AppRes.NumberOfPackages}: 1", Lines(phone));
        // A typed code.
        phone.Tap("keyboard");
        phone.Type(Entries(phone)[0], "200007");
        phone.Tap("button OK");
        Until(phone, s => s.Contains($"{AppRes.NumberOfPackages}: 2"));

        phone.Tap(AppRes.InsertPackagesLabel);
        Assert.Equal((AppRes.NewBatch, AppRes.NewBatchAdded), (phone.PendingDialog?.Title, phone.PendingDialog?.Message));
        phone.TakeNotes();
        phone.Answer("yes");
        // Table 2's batch (its first package loaded 10.03.2025 09:30:00) is consumed first.
        Assert.Contains($"toast: {string.Format(AppRes.ViscoseBatchWasConsumed, "250310093000")}", phone.TakeNotes());
        Assert.IsType<ViscoseInsertionToCardingMachinePage>(phone.CurrentPage);
        Assert.Equal(["V25-0006", "V25-0007"], Rows(phone));
        Assert.StartsWith("2 | 2 |", Tile(phone, "2"));
        Assert.StartsWith("1 | 3 |", Tile(phone, "1"));

        phone.Tap("button Package");
        Assert.IsType<PopupAddNewPackagePage>(phone.TopPopup());
        phone.Scan("200008");
        Until(phone, s => s.Contains("V25-0008") && !s.Contains("(disabled)"));
        Assert.Contains(Local(phone, $"{311.9:#,0.0}"), Lines(phone));
        phone.Tap("button " + AppRes.InsertPackageLabel);
        Assert.Equal(["V25-0006", "V25-0007", "V25-0008"], Rows(phone));
        Assert.StartsWith("2 | 3 |", Tile(phone, "2"));
    }

    [Fact]
    public void Insertion_EditKeepsANote_ReturnSendsBackPartOfTheWeight_AndRemoveTakesAPackageOffAfterTheQuestion()
    {
        using var phone = OnScreen("Insertion to carding machine");
        // V25-0001: a note.
        phone.Tap(ImageButton(phone, "edit_black", 0));
        Assert.IsType<PopupEditPackagePage>(phone.TopPopup());
        phone.Type(Entries(phone)[0], "wet corner");
        phone.Tap("button OK");
        phone.Tap(ImageButton(phone, "edit_black", 0));
        Assert.Equal("editor = \"wet corner\"", Entries(phone)[0].Text);
        phone.Tap("button Cancel");

        // V25-0002 (308): part of it goes back, at most its weight.
        phone.Tap(ImageButton(phone, "return_orange", 1));
        Assert.IsType<PopupReturnPackagePage>(phone.TopPopup());
        foreach (var weight in new[] { "0", "309" })
        {
            phone.Type(Entries(phone)[0], weight);
            phone.TakeNotes();
            phone.Tap("button Return");
            Assert.Equal((weight, "toast: " + phone.Run(() => string.Format(AppRes.BadClaimedWeight, 308.0))), (weight, phone.TakeNotes().LastOrDefault()));
            Assert.IsType<PopupReturnPackagePage>(phone.TopPopup());
        }
        phone.Type(Entries(phone)[0], "100");
        phone.Tap("button Return");
        Assert.Equal(["V25-0001", "V25-0003"], Rows(phone));
        Assert.StartsWith("1 | 2 |", Tile(phone, "1"));

        // V25-0003: only after the question.
        phone.Tap(ImageButton(phone, "delete_red", 1));
        Assert.Equal(AppRes.DeletePackageQuestion, phone.PendingDialog?.Message);
        phone.Answer("no");
        Assert.Equal(["V25-0001", "V25-0003"], Rows(phone));
        phone.Tap(ImageButton(phone, "delete_red", 1));
        phone.Answer("yes");
        Assert.Equal(["V25-0001"], Rows(phone));
        Assert.StartsWith("1 | 1 |", Tile(phone, "1"));

        // V25-0002 is back in the issued material stock with the weight returned.
        phone.Tap("button Package");
        phone.Scan("200002");
        Until(phone, s => s.Contains("V25-0002") && !s.Contains("(disabled)"));
        Assert.Contains(Local(phone, $"{100.0:#,0.0}"), Lines(phone));
        phone.Tap("button " + AppRes.InsertPackageLabel);
        Assert.Equal(["V25-0001", "V25-0002"], Rows(phone));
    }

    // Error log --------------------------------------------------------------------------------

    [Fact]
    public void ErrorLog_ListsTheViscoseScansThatEndedInError_NewestFirst()
    {
        using var phone = OnScreen("Receipt");
        phone.Scan("200014");
        phone.Scan("299998");
        phone.Back();
        phone.Answer("yes");
        TapExactly(phone, "tap: Error log");
        Assert.IsType<ViscoseErrorLogPage>(phone.CurrentPage);

        var rows = Rows(phone);
        Assert.Equal(3, rows.Length);
        Assert.EndsWith($" | Viscose receipt | Operator: Foreman | Material code: 299998 | {Error("VNF", "299998")}", rows[0]);
        Assert.Equal(
        [
            $"10.03.2025 10:47:30 | Transfer to issued material stock | Operator: Foreman | Material code: 200013 | {Error("VNS", "200013")}",
            $"10.03.2025 08:02:11 | Viscose receipt | Operator: Worker | Material code: 299999 | {Error("VNF", "299999")}",
        ], rows[1..]);
    }
}
