/*
 * Drives the PELREVO blue box screens on a simulated phone and checks what they show, print and
 * send. Each test reaches its screen through OnScreen, which calls server.Restart and then taps
 * through the foreman's menu. The test then feeds scans or taps and reads the result back in one
 * of three ways: through the rendered text (Rows, Lines, Above), through the page's bound
 * ScannedCodes list read by reflection, or through Console output captured by Heard. Expected
 * error texts are built from the app's own AppRes resources, so the assertions follow whatever
 * wording those resources hold. One test stops the server partway through and restarts it in a
 * finally block, so later tests in the shared "apps" collection still find it running.
 */
using System.Globalization;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using MauiHost;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Lantano.Tests;

/// <summary>
/// PELREVO's blue box screens and the scan pipeline under them, from the menu of a phone where the
/// foreman logged in earlier, each on a fresh database.
/// </summary>
[Collection("apps")]
public class PelrevoBlueBoxTests(ServerFixture server)
{
    /// <summary>A phone where the foreman logged in earlier (a copy of that data folder), on the menu.</summary>
    Phone ForemanAtTheMenu(DeviceOptions? options) => Phones.LoggedIn(AppProfile.Pelrevo, "foreman", options);

    /// <summary>The foreman's phone on the blue box screen of that menu entry.</summary>
    Phone OnScreen(string entry, DeviceOptions? options = null)
    {
        // Restarting before the phone logs in gives every test the same starting data, so a code
        // such as BB0001 gets the same status whatever order the tests run in.
        server.Restart();
        var phone = ForemanAtTheMenu(options);
        // The group must be tapped before its entry, as each TapExactly matches against the screen
        // rendered after the previous tap.
        TapExactly(phone, "tap: Blue boxes");
        TapExactly(phone, "tap: " + entry);
        return phone;
    }

    /// <summary>
    /// Matches the whole item text, not a part of it, so a menu entry cannot be confused with
    /// another item whose text only contains the same words.
    /// </summary>
    static void TapExactly(Phone phone, string text)
    {
        phone.Screen();
        // Screen is read before Items is searched, as every helper here does, so the match runs on
        // the current render; First throws when no item's text is exactly equal, which fails the
        // test at the tap that went wrong.
        phone.Tap(phone.Items.First(i => i.Text == text));
    }

    /// <summary>The list rows on the screen, newest first.</summary>
    static string[] Rows(Phone phone) =>
        phone.Screen().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("- row: ")).Select(l => l["- row: ".Length..]).ToArray();

    /// <summary>
    /// Lines are trimmed so that indentation in the screen dump does not affect exact checks such
    /// as Contains and IndexOf.
    /// </summary>
    static string[] Lines(Phone phone) => phone.Screen().Split('\n').Select(l => l.Trim()).ToArray();

    /// <summary>The line shown just above <paramref name="line"/> (the screens show their counts above their captions).</summary>
    static string Above(Phone phone, string line)
    {
        var lines = Lines(phone);
        // For lines ["(1)", "Blue box code"], asking for "Blue box code" gives "(1)"; a missing
        // line gives index -2 and a line in first place gives -1, and both throw.
        return lines[Array.IndexOf(lines, line) - 1];
    }

    /// <summary>
    /// Reads ScannedCodes from the binding context's runtime type, on the phone's thread through
    /// Run, and copies the items into a list so the assertion sees a snapshot; the order is the
    /// bound collection's, newest first as the first test's rows show.
    /// </summary>
    static List<ScanBarCode> Scans(Phone phone) =>
        phone.Run(() => ((IEnumerable<ScanBarCode>)phone.CurrentPage!.BindingContext.GetType().GetProperty("ScannedCodes")!.GetValue(phone.CurrentPage.BindingContext)!).ToList());

    /// <summary>What the app printed (the device's beeps) while <paramref name="action"/> ran.</summary>
    static string Heard(Action action)
    {
        var old = Console.Out;
        var heard = new StringWriter();
        // The synchronized wrapper makes writes from any thread safe, and nothing reads the writer
        // until the action has returned.
        Console.SetOut(TextWriter.Synchronized(heard));
        // Console.Out is restored in finally, so an action that throws does not leave the rest of
        // the run writing into this StringWriter.
        try { action(); }
        finally { Console.SetOut(old); }
        return heard.ToString();
    }

    /// <summary>
    /// Builds the status text the app shows: for code "BAS" and "BB0004", the ScanStatusError_BAS
    /// resource is formatted with BB0004 as its argument; an unknown code makes the reflection
    /// chain throw.
    /// </summary>
    static string Error(string code, string rawCode) =>
        string.Format((string)typeof(AppRes).GetProperty("ScanStatusError_" + code)!.GetValue(null)!, rawCode);

    [Fact]
    public void RuggliStocking_RefusesAnUnknownLocation_ThenListsEachBoxWithItsStatus_AndCountsTheGoodOnes()
    {
        using var phone = OnScreen("Ruggli stocking");
        phone.TakeNotes();
        // The unknown location is scanned inside Heard so the error beep is captured along with
        // the toast.
        var heard = Heard(() => phone.Scan("L999"));
        Assert.Contains($"toast: {Error("LNF", "L999")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        // After the refusal the screen still asks for a location.
        Assert.Contains(AppRes.BlueBoxScanLocationInfoLabel, Lines(phone));

        phone.Scan("L001");
        Assert.Contains(string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, "L001"), Lines(phone));
        phone.Scan("BB0001");
        phone.Scan("BB0004");
        Assert.Equal(
        [
            $"Blue box: BB0004 | Location: L001 | Status: {Error("BAS", "BB0004")}",
            "Blue box: BB0001 | Location: L001 | Status: OK",
        ], Rows(phone));
        // The bound models carry the outcome: E with red for the refused box and F with green for
        // the accepted one, in the same newest-first order as the rows.
        Assert.Equal([("E", Colors.Red), ("F", Colors.Green)], Scans(phone).Select(s => (s.Status, s.StatusColor)));
        // "(1)" above the blue box caption counts only the OK box, while "(2)" above Boxes counts
        // both scans.
        Assert.Equal("(1)", Above(phone, "Blue box code"));
        Assert.Equal("(2)", Above(phone, "Boxes"));

        // With the server gone, the scan ends in error and the count that follows says why.
        server.App.StopAsync().GetAwaiter().GetResult();
        try
        {
            phone.Scan("BB0002");
            Assert.StartsWith("Error: Call failed.", phone.DialogText());
            phone.Answer("ok");
            // The failed call still adds a row, marked E, at the top of the list, and the app
            // records no unhandled error.
            Assert.Equal("E", Scans(phone)[0].Status);
            Assert.Empty(phone.Errors);
        }
        finally
        {
            // Restarting in finally brings the server back even when an assertion above fails,
            // because the other tests in this collection use the same server.
            server.Restart();
        }
    }

    [Fact]
    public void RuggliStocking_BackAsksToStopLoading_ANewBatchCountsAfresh_AndRestoreBringsBackTheKeptScans()
    {
        using var phone = OnScreen("Ruggli stocking");
        phone.Scan("L001");
        phone.Scan("BB0001");

        // Back while a location is loaded asks before leaving it; answering no keeps the location
        // and its screen.
        phone.Back();
        Assert.Equal(string.Format(AppRes.BlueBoxStopLoading, "L001"), phone.PendingDialog?.Message);
        phone.Answer("no");
        Assert.Contains(string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, "L001"), Lines(phone));
        phone.Back();
        phone.Answer("yes");
        Assert.Contains(AppRes.BlueBoxScanLocationInfoLabel, Lines(phone));
        // Confirming clears the visible list, so the count that follows starts again from the new
        // batch.
        Assert.Empty(Rows(phone));

        phone.Scan("L002");
        phone.Scan("BB0002");
        Assert.Equal("(1)", Above(phone, "Blue box code"));

        // Restore brings back the earlier batch's kept scans; they are listed after the current
        // batch's newest row.
        phone.Tap("Restore");
        Assert.Equal(["Blue box: BB0002 | Location: L002 | Status: OK", "Blue box: BB0001 | Location: L001 | Status: OK"],
            Rows(phone).Take(2));

        // Leaving the screen: the next scan reaches no screen.
        phone.Back();
        phone.Answer("yes");
        phone.Back();
        Assert.IsType<Lantano.PELREVO.Mobile.Views.MenuPage>(phone.CurrentPage);
        phone.TakeNotes();
        phone.Scan("BB0003");
        // With the menu on top no scanning screen is open, so the scan is only noted as not
        // enabled.
        Assert.Contains(phone.TakeNotes(), n => n.Contains("not enabled"));
    }

    [Fact]
    public void TransferToStock_MovesBoxesToTheScannedLocation_AndRefusesABoxThatLeftTheStock()
    {
        using var phone = OnScreen("Transfer to stock");
        phone.Scan("L003");
        phone.Scan("BB0004");
        phone.Scan("BB0011");
        Assert.Equal(
        [
            $"Blue box: BB0011 | Location: L003 | Status: {Error("BNA", "BB0011")}",
            "Blue box: BB0004 | Location: L003 | Status: OK",
        ], Rows(phone));
        // "1 / 2" counts the OK scans against all scans on this screen.
        Assert.Contains("1 / 2", Lines(phone));

        phone.Back();
        Assert.Equal(string.Format(AppRes.BlueBoxStopLoading, "L003"), phone.PendingDialog?.Message);
    }

    [Fact]
    public void TransferToWrappers_TakesBoxesInStock_AndRefusesOneNotInStock()
    {
        using var phone = OnScreen("Transfer to wrappers");
        phone.Scan("BB0005");
        phone.Scan("BB0001");
        Assert.Equal([$"Blue box: BB0001 | Status: {Error("BNS", "BB0001")}", "Blue box: BB0005 | Status: OK"], Rows(phone));
        Assert.Contains("1 / 2", Lines(phone));
    }

    [Fact]
    public void UnstockingToWrapper_WantsAKnownWrapperFirst_ThenPutsTheBoxesOnIt()
    {
        using var phone = OnScreen("Unstocking to wrapper");
        Assert.Contains(AppRes.BlueBoxScanWrapperCodeLabel, Lines(phone));
        phone.TakeNotes();
        var heard = Heard(() => phone.Scan("W99"));
        Assert.Contains($"toast: {string.Format(AppRes.WrapperWithCodeNotFound, "W99")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        Assert.Contains(AppRes.BlueBoxScanWrapperCodeLabel, Lines(phone));

        phone.Scan("W01");
        Assert.Contains(AppRes.BlueBoxesScanInfoLabel, Lines(phone));
        phone.Scan("BB0007");
        phone.Scan("BB0001");
        Assert.Equal(
        [
            $"Wrapper: W01 | Blue box: BB0001 | Status: {Error("BNS", "BB0001")}",
            "Wrapper: W01 | Blue box: BB0007 | Status: OK",
        ], Rows(phone));
        // This screen writes its count without spaces, unlike the "1 / 2" of the other screens.
        Assert.Contains("1/2", Lines(phone));
    }

    [Fact]
    public void Unstocking_WantsAStockoutTypeFirst_ThenTheBoxesLeaveByIt()
    {
        using var phone = OnScreen("Unstocking");
        phone.TakeNotes();
        var heard = Heard(() => phone.Scan("BB0008"));
        Assert.Contains($"toast: {AppRes.StockoutTypeNotSelected}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        Assert.Empty(Rows(phone));

        // Choosing Scrap in the screen's first picker lets the same box code produce a row this
        // time.
        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), "Scrap");
        phone.Scan("BB0008");
        phone.Scan("BB0001");
        Assert.Equal(
        [
            $"Stockout type: Scrap | Blue box: BB0001 | Status: {Error("BNS", "BB0001")}",
            "Stockout type: Scrap | Blue box: BB0008 | Status: OK",
        ], Rows(phone));
        Assert.Contains("1 / 2", Lines(phone));
    }

    [Fact]
    public void RefundFromWrapper_TakesTheBoxThenTheQuantityLeftInIt_AndSendsThem()
    {
        using var phone = OnScreen("Refund from wrapper");
        phone.TakeNotes();
        phone.Scan("X999");
        Assert.Contains($"toast: {string.Format(AppRes.ProductWithCodeNotFound, "X999")}", phone.TakeNotes());

        phone.Scan("BB0009");
        Assert.Contains("Blue box: BB0009", Lines(phone));
        // A non-numeric quantity is refused with the bad-format message, and the screen still
        // waits for the quantity of BB0009.
        phone.Scan("abc");
        Assert.Contains($"toast: {AppRes.ScanStatusError_IBF}", phone.TakeNotes());
        phone.Scan("120");
        phone.Tap("Send");
        phone.Scan("BB0010");
        // The second send ends with the BBQ status, while the first row stays OK.
        phone.Scan("999");
        phone.Tap("Send");
        Assert.Equal(
        [
            $"Blue box: BB0010 | Returned quantity: 999 | Status: {Error("BBQ", "BB0010")}",
            "Blue box: BB0009 | Returned quantity: 120 | Status: OK",
        ], Rows(phone));
    }

    [Fact]
    public void TheErrorLog_ListsTheScansThatEndedInError_WithWhoWhenAndWhy()
    {
        using var phone = OnScreen("Transfer to wrappers");
        phone.Scan("BB0001");
        phone.Scan("BB0005");
        phone.Back();
        // Loaded once as the page opens; pull to refresh loads it again.
        Assert.Equal(1, server.Calls("BlueBoxErrorGetList", () => TapExactly(phone, "tap: Error log")));
        Assert.Equal(1, server.Calls("BlueBoxErrorGetList", () => phone.Tap("pull to refresh")));

        var rows = Rows(phone);
        // The three rows are the BB0001 refusal just made plus two earlier entries; BB0005 was
        // accepted and adds no entry.
        Assert.Equal(3, rows.Length);
        var newest = rows[0].Split(" | ");
        var when = DateTime.ParseExact(newest[0], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        // The newest row is stamped with the local time of the scan, so it must lie within the
        // last minute.
        Assert.InRange(DateTime.Now - when, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        Assert.Equal(["Transfer to wrappers", "Operator: Foreman", "Material code: BB0001", "Blue box BB0001 is not in stock."], newest[1..]);
        // The oldest row comes from the seeded data and keeps its fixed time and its Location
        // field.
        Assert.Equal("10.03.2025 07:42:15 | Ruggli stocking | Operator: Worker | Material code: BB0004 | Location: L002 | Blue box BB0004 is already in stock.",
            rows[2]);
    }

    [Fact]
    public void EnterCode_ATypedCodeIsHandledAsAScan_AnEmptyOneIsRefused_AndTheKeyboardSwitches()
    {
        // While the popup is open its caller waits: the phone would wait its long "busy" quiet at each touch.
        using var phone = OnScreen("Ruggli stocking", new DeviceOptions { BusyQuiet = TimeSpan.FromSeconds(1) });
        phone.Tap("Enter code");
        phone.TakeNotes();
        // OK on an empty entry is refused with a toast and an error beep, and the popup stays
        // open.
        var heard = Heard(() => phone.Tap("button OK"));
        Assert.Contains($"toast: {AppRes.CodeMustNotBeEmpty}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        Assert.IsType<Lantano.PELREVO.Mobile.Views.PopupEnterCodePage>(phone.TopPopup());

        var entry = (Entry)phone.Items.First(i => i.Kind == ItemKind.Entry).Element;
        // The entry opens with the numeric keyboard; the keyboard_txt icon switches it to plain
        // text, and the icon then shows keyboard_num so the user can switch back.
        Assert.Equal(Keyboard.Numeric, phone.Run(() => entry.Keyboard));
        phone.Tap("keyboard_txt.svg");
        Assert.Equal(Keyboard.Plain, phone.Run(() => entry.Keyboard));
        Assert.Contains("keyboard_num.svg", phone.Screen());

        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), "L001");
        phone.Tap("button OK");
        // A typed code takes the same path as a scan: L001 moves the screen on to asking for blue
        // boxes.
        Assert.Contains(string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, "L001"), Lines(phone));
        phone.Tap("Enter code");
        phone.Tap("button Cancel");
        Assert.Contains(string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, "L001"), Lines(phone));
        // Cancel closes the popup without a scan, so no row appears and the location stays as it
        // was.
        Assert.Empty(Rows(phone));
    }
}
