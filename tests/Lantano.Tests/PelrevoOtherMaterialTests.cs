/*
 * Drives the PELREVO other material screens on a simulated phone. Each test opens a screen from
 * the foreman's menu through OnScreen, scans labels, and fills pickers and entries with Choose,
 * ChooseIn and TypeQuantity. It then sends and reads back the rendered rows, counts and picker
 * options. Stock changes are checked across screens: a receipt or transfer changes which source
 * locations a later transfer or dispensing offers, so several tests call server.Restart first to
 * start from the seeded quantities. The picking tests walk from the paged list into a picking's
 * materials, then to its prepare and pick-up pages. On those pages, buttons repeated in every row
 * are told apart by the binding context of each row's item.
 */
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>
/// PELREVO's other material (receipt, blockage on machine, transfer, dispensing, picking), from the
/// menu of a phone where the foreman logged in earlier. Seeded data: stubs/Server/sql/130_othermaterial.sql
/// (packing tape PT01 in boxes of 36 at Stock A1, paper labels LB01 6000 at Stock B1, twelve pickings).
/// Each test that moves stock or prepares material starts on a fresh database.
/// </summary>
[Collection("apps")]
public class PelrevoOtherMaterialTests(ServerFixture server)
{
    const string Tape = "PT036T25001S001";   // packing tape: 36 rolls, batch T25001, serial number S001

    /// <summary>A phone where the foreman logged in earlier (a copy of that data folder), on the menu.</summary>
    Phone ForemanAtTheMenu() => Phones.LoggedIn(AppProfile.Pelrevo, "foreman");

    /// <summary>The foreman's phone on the other material screen of that menu entry.</summary>
    Phone OnScreen(string entry)
    {
        // The menu group is tapped before the entry, as the entry's item is matched against the
        // screen rendered after that first tap.
        var phone = ForemanAtTheMenu();
        TapExactly(phone, "tap: Other material");
        TapExactly(phone, "tap: " + entry);
        return phone;
    }

    /// <summary>
    /// Requires the item text to be exactly equal, so a short entry name such as Transfer cannot
    /// match a longer item that only contains it.
    /// </summary>
    static void TapExactly(Phone phone, string text)
    {
        phone.Screen();
        // Screen is read first so Items describes the page now shown; First throws if nothing
        // matches, which stops the test at the step that went wrong.
        phone.Tap(phone.Items.First(i => i.Text == text));
    }

    /// <summary>
    /// Trimming removes the dump's indentation so lines can be compared exactly.
    /// </summary>
    static string[] Lines(Phone phone) => phone.Screen().Split('\n').Select(l => l.Trim()).ToArray();

    /// <summary>
    /// Keeps only the list rows, in screen order, without their "- row: " prefix.
    /// </summary>
    static string[] Rows(Phone phone) =>
        Lines(phone).Where(l => l.StartsWith("- row: ")).Select(l => l["- row: ".Length..]).ToArray();

    /// <summary>The line shown just below <paramref name="line"/>.</summary>
    static string Below(Phone phone, string line)
    {
        var lines = Lines(phone);
        // The counts on these screens sit just below their captions: after one OK send, the line
        // after OtherMaterialScanMaterialInfoLabel reads 1. A missing caption gives IndexOf -1 and
        // so returns the first line, without throwing.
        return lines[Array.IndexOf(lines, line) + 1];
    }

    /// <summary>The entries and pickers on the screen, as the screen shows them.</summary>
    static string[] Fields(Phone phone)
    {
        phone.Screen();
        // Buttons and labels are left out; each item's text carries its kind, any caption in
        // quotes, its value and, for pickers, the numbered options.
        return phone.Items.Where(i => i.Kind is ItemKind.Entry or ItemKind.Picker).Select(i => i.Text).ToArray();
    }

    /// <summary>Picks <paramref name="choice"/> in the first picker that offers it.</summary>
    static void Choose(Phone phone, string choice)
    {
        phone.Screen();
        // A picker's text lists its options as index:name, so matching ":" + choice finds the
        // first picker offering that option; Choose(phone, "Box") reaches the packaging picker
        // even when location pickers follow it.
        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker && i.Text.Contains(":" + choice)), choice);
    }

    /// <summary>Picks <paramref name="choice"/> in the picker numbered <paramref name="index"/> among the screen's pickers.</summary>
    static void ChooseIn(Phone phone, int index, string choice)
    {
        phone.Screen();
        // Needed where several pickers offer the same names, as both location pickers on the
        // transfer screen list Stock A1; there index 0 is the packaging, 1 the source and 2 the
        // target.
        phone.Pick(phone.Items.Where(i => i.Kind == ItemKind.Picker).ElementAt(index), choice);
    }

    static string Picker(Phone phone, int index)
    {
        phone.Screen();
        // Returns the picker's rendered text, so a test can compare the options it offers, for
        // instance picker 1 on the transfer screen, the source location.
        return phone.Items.Where(i => i.Kind == ItemKind.Picker).ElementAt(index).Text;
    }

    /// <summary>Types into the first entry of the screen: the quantity.</summary>
    static void TypeQuantity(Phone phone, string quantity)
    {
        phone.Screen();
        // On the receipt, transfer and dispensing screens the quantity is the first entry, as the
        // Fields assertions below show, so no caption is needed to find it.
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), quantity);
    }

    static void TapButton(Phone phone, string text)
    {
        phone.Screen();
        // Requires both the Button kind and the "button " prefix, so a label or row showing the
        // same word is never tapped instead.
        phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Button && i.Text == "button " + text));
    }

    /// <summary>What the app printed (the device's beeps) while <paramref name="action"/> ran.</summary>
    static string Heard(Action action)
    {
        var old = Console.Out;
        var heard = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(heard));
        // Console.Out is put back even when the action throws, so later output in the run is not
        // swallowed by this writer.
        try { action(); }
        finally { Console.SetOut(old); }
        return heard.ToString();
    }

    /// <summary>
    /// Formats the ScanStatusError_ resource for the code with the scanned label as its argument,
    /// e.g. Error("MBV", "XX123"); an unknown code makes the reflection chain throw.
    /// </summary>
    static string Error(string code, string rawCode) =>
        string.Format((string)typeof(AppRes).GetProperty("ScanStatusError_" + code)!.GetValue(null)!, rawCode);

    // Receipt, blockage, transfer, dispensing ----------------------------------------------------

    [Fact]
    public void Receipt_TheLabelGivesMaterial_ItsPackagingFillsQuantityBatchAndSerial_AndSendingPutsItInStock()
    {
        server.Restart();
        using var phone = OnScreen("Receipt");
        Assert.IsType<OtherMaterialReceiptPage>(phone.CurrentPage);

        phone.TakeNotes();
        // An unrecognised label is refused before any material appears, and the error beep is
        // captured around the scan.
        var heard = Heard(() => phone.Scan("XX123"));
        Assert.Contains($"toast: {Error("MBV", "XX123")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);

        phone.Scan(Tape);
        Assert.Contains("Packing tape", Lines(phone));
        // Choosing Box fills the quantity with 36, while the location picker stays unset until a
        // choice is made.
        Choose(phone, "Box");
        Assert.Equal(["picker = Box  {0:Box 1:Single roll}", "entry = \"36\"",
            "picker = (none)  {0:Maintenance store 1:Production hall 2:Stock A1 3:Stock A2 4:Stock B1}"], Fields(phone));
        // This screen shows batch and serial number as plain lines, not entries, so they are
        // checked through Lines and not through Fields.
        Assert.Contains("T25001", Lines(phone));
        Assert.Contains("S001", Lines(phone));
        Choose(phone, "Stock A2");
        TapButton(phone, "Send");

        // After sending, the row reads OK, the count below the caption is 1 and the material's
        // details are cleared for the next label.
        Assert.Equal([$"Material code: {Tape} | Status: OK"], Rows(phone));
        Assert.Equal("1", Below(phone, AppRes.OtherMaterialScanMaterialInfoLabel));
        Assert.DoesNotContain("Packing tape", Lines(phone));

        // Stock A2 holds that tape now: a transfer offers to take it from there.
        phone.Back();
        TapExactly(phone, "tap: Transfer");
        phone.Scan(Tape);
        Choose(phone, "Box");
        // Picker 1 is the source on the transfer screen; it now lists Stock A2 next to the seeded
        // Stock A1.
        Assert.Equal("picker = (none)  {0:Stock A1 1:Stock A2}", Picker(phone, 1));
    }

    [Fact]
    public void BlockageOnMachine_TheMachineFirst_ThenTheMaterialsLabel_IsSentAndCounted()
    {
        using var phone = OnScreen("Blockage on machine");
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));
        phone.TakeNotes();
        phone.Scan("W09");
        // W09 is refused as a machine, and the screen keeps asking for one.
        Assert.Contains($"toast: {string.Format(AppRes.MachineWithCodeNotFound, "W09")}", phone.TakeNotes());
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));

        phone.Scan("M02");
        Assert.Contains("Carding machine 2", Lines(phone));
        Assert.Contains(AppRes.OtherMaterialScanMaterialInfoLabel, Lines(phone));
        phone.Scan("CC050K25011");
        Assert.Contains("Cardboard core", Lines(phone));
        Choose(phone, "Pallet");
        // Items on this screen carry captions, which Fields shows in quotes; the serial number
        // entry stays empty.
        Assert.Equal(["picker \"Packaging\" = Pallet  {0:Pallet}", "entry \"Quantity\" = \"50\"",
            "entry \"Batch\" = \"K25011\"", "entry \"Serial number\" = \"\""], Fields(phone));
        TapButton(phone, "Send");

        Assert.Equal(["Material code: CC050K25011 | Status: OK"], Rows(phone));
        // This screen counts as "OK: 1" and keeps the machine chosen for the next label.
        Assert.Contains("OK: 1", Lines(phone));
        Assert.Contains("Carding machine 2", Lines(phone));
    }

    /// <summary>On the transfer screen: the label, its packaging "Box", the quantity (unless the label's), from, to; Send.</summary>
    static void Transfer(Phone phone, string? quantity, string from, string to)
    {
        phone.Scan(Tape);
        Choose(phone, "Box");
        // Null keeps the quantity the Box packaging filled in, 36 for this tape.
        if (quantity is not null)
            TypeQuantity(phone, quantity);
        // Source before target, addressed by position because both pickers list the same
        // locations.
        ChooseIn(phone, 1, from);
        ChooseIn(phone, 2, to);
        TapButton(phone, "Send");
    }

    [Fact]
    public void Transfer_OffersTheLocationsHoldingTheMaterial_AndMovesTheQuantityToAnother()
    {
        server.Restart();
        using var phone = OnScreen("Transfer");
        Assert.IsType<OtherMaterialTransferPage>(phone.CurrentPage);
        phone.Scan(Tape);
        Assert.Contains("Packing tape", Lines(phone));
        Choose(phone, "Box");
        // The source picker offers only Stock A1, the one location holding the tape, while the
        // target picker offers every location.
        Assert.Equal(["picker = Box  {0:Box 1:Single roll}", "entry = \"36\"", "entry = \"T25001\"", "entry = \"S001\"",
            "picker = (none)  {0:Stock A1}",
            "picker = (none)  {0:Maintenance store 1:Production hall 2:Stock A1 3:Stock A2 4:Stock B1}"], Fields(phone));

        // 10 of the 36 move to Stock B1, so Stock A1 keeps 26 and both locations are offered as
        // sources afterwards.
        Transfer(phone, "10", "Stock A1", "Stock B1");
        Assert.Equal([$"Material code: {Tape} | Status: OK"], Rows(phone));
        Assert.Equal("1", Below(phone, AppRes.OtherMaterialScanMaterialInfoLabel));

        phone.Scan(Tape);
        Choose(phone, "Box");
        Assert.Equal("picker = (none)  {0:Stock A1 1:Stock B1}", Picker(phone, 1));
    }

    [Fact]
    public void Transfer_MoreThanTheSourceHolds_OrToTheSameLocation_IsRefused_AndAllOfItEmptiesTheSource()
    {
        server.Restart();
        using var phone = OnScreen("Transfer");
        // In order: 37 is more than the 36 at Stock A1, the same location on both sides is
        // refused, and the full 36 then go to Stock A2; the rows are newest first, so the OK row
        // leads.
        Transfer(phone, "37", "Stock A1", "Stock A2");
        Transfer(phone, null, "Stock A1", "Stock A1");
        Transfer(phone, null, "Stock A1", "Stock A2");
        Assert.Equal(
        [
            $"Material code: {Tape} | Status: OK",
            $"Material code: {Tape} | Status: {Error("OSL", Tape)}",
            $"Material code: {Tape} | Status: {Error("OSB", Tape)}",
        ], Rows(phone));
        // Only the last of the three transfers succeeded, so the count is 1.
        Assert.Equal("1", Below(phone, AppRes.OtherMaterialScanMaterialInfoLabel));

        // All 36 left Stock A1: only Stock A2 holds the tape now.
        phone.Scan(Tape);
        Choose(phone, "Box");
        Assert.Equal("picker = (none)  {0:Stock A2}", Picker(phone, 1));
    }

    [Fact]
    public void Dispensing_WantsAStockoutTypeFirst_ThenIssuesTheLabelsQuantityFromTheLocation()
    {
        server.Restart();
        using var phone = OnScreen("Dispensing");
        Assert.IsType<OtherMaterialDispensingPage>(phone.CurrentPage);
        Assert.Contains(AppRes.SelectStockoutTypeInfoLabel, Lines(phone));
        phone.TakeNotes();
        // A scan before a stockout type is chosen is refused with a toast and an error beep.
        var heard = Heard(() => phone.Scan("LB02000L25030"));
        Assert.Contains($"toast: {AppRes.StockoutTypeNotSelected}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);

        Choose(phone, "Scrap");
        Assert.Contains(AppRes.OtherMaterialScanMaterialInfoLabel, Lines(phone));
        phone.Scan("LB02000L25030");
        Assert.Contains("Paper labels", Lines(phone));
        Choose(phone, "Reel");
        Choose(phone, "Stock B1");
        // Fields follow screen order: stockout type, location and packaging pickers, then
        // quantity, batch and an empty serial number.
        Assert.Equal(["picker = Scrap  {0:Sale 1:Scrap 2:Quality sample}",
            "picker = Stock B1  {0:Maintenance store 1:Production hall 2:Stock A1 3:Stock A2 4:Stock B1}",
            "picker = Reel  {0:Reel}", "entry = \"2000\"", "entry = \"L25030\"", "entry = \"\""], Fields(phone));
        TapButton(phone, "Send");

        Assert.Equal(["Material code: LB02000L25030 | Status: OK"], Rows(phone));
        Assert.Contains("OK: 1", Lines(phone));

        // Stock B1 holds 4000 of them now: 4001 is more than that.
        phone.Scan("LB02000L25030");
        Choose(phone, "Reel");
        // 4001 is typed over the packaging's 2000 before the location is chosen.
        TypeQuantity(phone, "4001");
        Choose(phone, "Stock B1");
        TapButton(phone, "Send");
        // The refused send adds an OSB row at the top but leaves the OK count at 1.
        Assert.Equal($"Material code: LB02000L25030 | Status: {Error("OSB", "LB02000L25030")}", Rows(phone)[0]);
        Assert.Contains("OK: 1", Lines(phone));
    }

    // Picking ----------------------------------------------------------------------------------

    static ScreenItem RowButton<T>(Phone phone, string text, Func<T, bool> row)
    {
        phone.Screen();
        // Rows repeat the same button text, so a button is picked by the row item it is bound to:
        // T selects the model type and row the instance, as with the MaterialPickingMaterial whose
        // Material is Packing tape.
        return phone.Items.First(i => i.Text == "button " + text && Of(i) is T item && row(item));
    }

    /// <summary>What the item shows: its binding context (a row's item for the views of a row).</summary>
    static object? Of(ScreenItem item) => (item.Element as Microsoft.Maui.Controls.BindableObject)?.BindingContext;

    [Fact]
    public void PickingList_LoadsAPageAtATime_AndAPickingOpensItsMaterials()
    {
        using var phone = OnScreen("Picking");
        Assert.IsType<OtherMaterialPickingListPage>(phone.CurrentPage);
        // Doc numbers of the pickings rendered so far, read from the items' binding contexts
        // rather than from the text.
        string[] DocNos() => phone.Items.Select(Of).OfType<MaterialPicking>().Select(p => p.DocNo).ToArray();

        phone.Screen();
        // The first load shows PK25-0001 to PK25-0005, and the counter shows loaded over total.
        Assert.Equal(Enumerable.Range(1, 5).Select(n => $"PK25-{n:0000}"), DocNos());
        Assert.Contains("5 / 12", Lines(phone));
        phone.Tap(phone.Items.Single(i => i.Kind == ItemKind.LoadMore));
        phone.Screen();
        // One LoadMore tap adds the next five.
        Assert.Equal(Enumerable.Range(1, 10).Select(n => $"PK25-{n:0000}"), DocNos());
        phone.Tap(phone.Items.Single(i => i.Kind == ItemKind.LoadMore));
        phone.Tap(phone.Items.Single(i => i.Kind == ItemKind.LoadMore));
        phone.Screen();
        // After two more taps all 12 are loaded, in order, and the list goes no further.
        Assert.Equal(Enumerable.Range(1, 12).Select(n => $"PK25-{n:0000}"), DocNos());
        Assert.Contains("12 / 12", Lines(phone));

        phone.Tap("PK25-0003");
        Assert.IsType<OtherMaterialPickingMaterialsPage>(phone.CurrentPage);
        var lines = Lines(phone);
        Assert.Contains("PK25-0003", lines);
        Assert.Contains("Start location: Stock B1", lines);
        Assert.Contains("End location: Production hall", lines);
        // Opening a picking shows its locations and one row per material with requested, prepared
        // and picked quantities.
        Assert.Equal(["Paper labels | Requested | 4000 | Prepared | 0 | Picked | 0"], Rows(phone));
    }

    [Fact]
    public void Picking_PrepareAddsTheScannedPackages_PickUpAtTheMachineTakesThem_AndTheQuantitiesFollowOnReturn()
    {
        server.Restart();
        using var phone = OnScreen("Picking");
        phone.Tap("PK25-0001");
        Assert.Equal(
        [
            "Cardboard core | Requested | 150 | Prepared | 50 | Picked | 0",
            "Packing tape | Requested | 36 | Prepared | 0 | Picked | 0",
        ], Rows(phone));

        // Prepare: each scanned package is added; one is removed again.
        phone.Tap(RowButton<MaterialPickingMaterial>(phone, "Prepare", m => m.Material == "Packing tape"));
        Assert.IsType<OtherMaterialPickingPreparePage>(phone.CurrentPage);
        phone.TakeNotes();
        phone.Scan("XX1");
        Assert.Contains($"toast: {Error("MBV", "XX1")}", phone.TakeNotes());
        phone.Scan(Tape);
        Assert.Equal(["entry \"Barcode\" = \"PT036T25001S001\"", "entry \"Quantity\" = \"36\"", "entry \"Batch\" = \"T25001\"",
            "entry \"Serial number\" = \"S001\"", "entry \"Note\" = \"\""], Fields(phone));
        // Each Prepare sends the package currently in the entries; the 36 and 12 packages together
        // give Prepared: 48.
        TapButton(phone, "Prepare");
        phone.Scan("PT012T25001S002");
        TapButton(phone, "Prepare");
        // The server lists packages prepared within one second in no set order.
        Assert.Equal(["PT012T25001S002 | Quantity: 12 | Serial number: S002", "PT036T25001S001 | Quantity: 36 | Serial number: S001"], Rows(phone).Order());
        Assert.Contains("Prepared: 48", Lines(phone));
        phone.Scan(Tape);
        TapButton(phone, "Prepare");
        // Preparing the same label a second time is refused with the server's message.
        Assert.Contains($"toast: Material {Tape} is already prepared.", phone.TakeNotes());
        // Deleting the 12 package brings Prepared back to 36, which meets the request of 36, so
        // Remaining is 0.
        phone.Tap(RowButton<MaterialPickingPrepared>(phone, "(image delete_red.png)", p => p.Barcode == "PT012T25001S002"));
        Assert.Equal(["PT036T25001S001 | Quantity: 36 | Serial number: S001"], Rows(phone));
        Assert.Contains("Prepared: 36", Lines(phone));
        Assert.Contains("Remaining: 0", Lines(phone));

        phone.Back();
        // Back on the materials page, the tape row shows the 36 prepared.
        Assert.Equal("Packing tape | Requested | 36 | Prepared | 36 | Picked | 0", Rows(phone)[1]);

        // Pick up: the picking's machine first, then the prepared package.
        phone.Tap(RowButton<MaterialPickingMaterial>(phone, "Pick up on machine", m => m.Material == "Packing tape"));
        Assert.Equal(["Carding machine 1 | Requested | 36 | Prepared | 36 | Picked | 0"], Rows(phone));
        // The machine is chosen from its own row before the pick-up page opens.
        phone.Tap(RowButton<MaterialPickingMachine>(phone, "Pick up on machine", m => m.Machine == "Carding machine 1"));
        Assert.IsType<OtherMaterialPickingPickUpPage>(phone.CurrentPage);
        Assert.Contains(AppRes.OtherMaterialPickingValidateMachine, Lines(phone));
        phone.TakeNotes();
        phone.Scan("M02");
        // A machine other than the picking's is refused, and the page keeps asking to validate the
        // machine.
        Assert.Contains($"toast: {AppRes.OtherMaterialPickingBadMachine}", phone.TakeNotes());
        Assert.Contains(AppRes.OtherMaterialPickingValidateMachine, Lines(phone));
        phone.Scan("M01");
        Assert.Contains(AppRes.OtherMaterialScanMaterialInfoLabel, Lines(phone));
        phone.Scan(Tape);
        // PickupLabel is the button's resource text, so the tap follows the app's wording.
        TapButton(phone, AppRes.PickupLabel);
        Assert.Equal(["PT036T25001S001 | Quantity: 36 | Serial number: S001"], Rows(phone));

        phone.Back();
        // On the machine row, picking up moves the 36 from prepared to picked.
        Assert.Equal(["Carding machine 1 | Requested | 36 | Prepared | 0 | Picked | 36"], Rows(phone));
        phone.Back();
        // The materials row still counts the package as prepared while also showing it as picked.
        Assert.Equal("Packing tape | Requested | 36 | Prepared | 36 | Picked | 36", Rows(phone)[1]);
        phone.Back();
        phone.Screen();
        var picking = phone.Items.First(i => Of(i) is MaterialPicking { DocNo: "PK25-0001" }).Text;
        // The picking totals add up its rows: requested 150 + 36 = 186, prepared 50 + 36 = 86,
        // picked 36.
        Assert.EndsWith("Requested | 186 | Prepared | 86 | Picked | 36", picking);
    }

    [Fact]
    public void Picking_APickedUpPackageStaysPrepared_AndOnlyPreparedPackagesArePickedUp()
    {
        server.Restart();
        using var phone = OnScreen("Picking");
        phone.Tap("PK25-0002");
        phone.Tap(RowButton<MaterialPickingMaterial>(phone, "Prepare", m => m.Material == "Stretch wrap foil"));
        phone.TakeNotes();
        phone.Tap(RowButton<MaterialPickingPrepared>(phone, "(image delete_red.png)", p => p.Barcode == "SW0200F2503blue"));
        // A package already picked up cannot be removed, so both prepared rows remain.
        Assert.Contains("toast: The package was already picked up.", phone.TakeNotes());
        Assert.Equal(2, Rows(phone).Length);

        phone.Back();
        phone.Tap(RowButton<MaterialPickingMaterial>(phone, "Pick up on machine", m => m.Material == "Stretch wrap foil"));
        phone.Tap(RowButton<MaterialPickingMachine>(phone, "Pick up on machine", m => m.Machine == "Ruggli 1"));
        phone.Scan("R01");
        // Both labels get the not-prepared message, including the package that was just shown to
        // be already picked up.
        foreach (var label in new[] { "SW0500F2503red", "SW0200F2503blue" })
        {
            phone.Scan(label);
            TapButton(phone, AppRes.PickupLabel);
            Assert.Equal((label, $"toast: Material {label} is not prepared for this picking."), (label, phone.TakeNotes().LastOrDefault()));
        }
        phone.Scan("SW0100F2503blue");
        TapButton(phone, AppRes.PickupLabel);
        Assert.Equal(2, Rows(phone).Length);
        // The only label accepted here is picked up with quantity 1, and the list then holds two
        // rows.
        Assert.Contains(Rows(phone), r => r.StartsWith("SW0100F2503blue | Quantity: 1 | "));
    }
}
