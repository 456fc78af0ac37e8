using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>
/// PELREVO's machines (material addition, tub return) and the foreman's invalid verifications log,
/// from the menu of a phone where the foreman logged in earlier. Seeded data: stubs/Server/sql/120_machines.sql.
/// </summary>
[Collection("apps")]
public class PelrevoMachinesTests(ServerFixture server)
{
    /// <summary>A phone where the foreman logged in earlier (a copy of that data folder), on the menu.</summary>
    Phone ForemanAtTheMenu() => Phones.LoggedIn(AppProfile.Pelrevo, "foreman");

    /// <summary>The foreman's phone on the screen of that entry of that menu group.</summary>
    Phone OnScreen(string group, string entry)
    {
        var phone = ForemanAtTheMenu();
        TapExactly(phone, "tap: " + group);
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

    /// <summary>The entries, editors and pickers on the screen, as the screen shows them.</summary>
    static string[] Fields(Phone phone)
    {
        phone.Screen();
        return phone.Items.Where(i => i.Kind is ItemKind.Entry or ItemKind.Editor or ItemKind.Picker).Select(i => i.Text).ToArray();
    }

    /// <summary>What the app printed (the device's beeps) while <paramref name="action"/> ran.</summary>
    static string Heard(Action action)
    {
        var old = Console.Out;
        var heard = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(heard));
        try { action(); }
        finally { Console.SetOut(old); }
        return heard.ToString();
    }

    static string Error(string code, string rawCode) =>
        string.Format((string)typeof(AppRes).GetProperty("ScanStatusError_" + code)!.GetValue(null)!, rawCode);

    /// <summary>Tub return's weight entry (the entry after the read-only tub code).</summary>
    static ScreenItem WeightEntry(Phone phone)
    {
        phone.Screen();
        return phone.Items.Last(i => i.Kind == ItemKind.Entry);
    }

    static ScreenItem Send(Phone phone)
    {
        phone.Screen();
        return phone.Items.First(i => i.Text.StartsWith("button Send to processing"));
    }

    // Material addition ------------------------------------------------------------------------

    [Fact]
    public void MaterialAddition_TheMachineGivesItsPlannedProductAndMaterials_TheLabelFillsTheAddition_AndSendingRecordsIt()
    {
        server.Restart();
        using var phone = OnScreen("Machines", "Material addition");
        Assert.IsType<MachinesMaterialAdditionPage>(phone.CurrentPage);
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));

        phone.TakeNotes();
        var heard = Heard(() => phone.Scan("XX9"));
        Assert.Contains($"toast: {string.Format(AppRes.MachineWithCodeNotFound, "XX9")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));

        phone.Scan("M01");
        var lines = Lines(phone);
        Assert.Contains("Carding machine 1", lines);
        Assert.Contains("Fibre 1.7 dtex white", lines);
        Assert.Contains(AppRes.RuggliChooseMaterialInfoLabel, lines);
        Assert.Equal(["picker = (none)  {0:Viscose fibre 1.7 dtex 1:Spin finish oil}"], Fields(phone));
        Assert.EndsWith("(disabled)", Send(phone).Text);

        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), "Viscose fibre 1.7 dtex");
        Assert.Contains(string.Format(AppRes.MachinesScanMaterialInfoLabel, "Viscose fibre 1.7 dtex"), Lines(phone));
        // VF label: quantity 5 digits with 1 decimal place, batch 6, serial number 6.
        phone.Scan("VF02500B2401A000117");
        Assert.Contains("VF02500B2401A000117", Lines(phone));
        Assert.Equal(["entry = \"250\"", "entry = \"B2401A\"", "entry = \"000117\"", "editor = \"\""], Fields(phone)[1..]);

        phone.TakeNotes();
        heard = Heard(() => phone.Tap(Send(phone)));
        Assert.Contains("beep (OK)", heard);
        Assert.DoesNotContain(phone.TakeNotes(), n => n.StartsWith("toast:"));
        Assert.DoesNotContain("VF02500B2401A000117", Lines(phone));
        Assert.EndsWith("(disabled)", Send(phone).Text);

        // The server kept the addition: the same package (its serial number) is not added twice.
        phone.Scan("VF02500B2401A000117");
        heard = Heard(() => phone.Tap(Send(phone)));
        Assert.Contains($"toast: {Error("SAA", "VF02500B2401A000117")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
    }

    [Fact]
    public void MaterialAddition_AMachineWithoutPlanOrMaterialsIsRefused_ALabelChoosesItsMaterial_AndOneOfAnotherMaterialIsRefused()
    {
        using var phone = OnScreen("Machines", "Material addition");
        phone.TakeNotes();
        phone.Scan("M02");
        Assert.Contains($"toast: {AppRes.MachinesNoPlanFound}", phone.TakeNotes());
        phone.Scan("A01");
        Assert.Contains($"toast: {string.Format(AppRes.ProductBOMEmpty, "Fibre 6.7 dtex raw")}", phone.TakeNotes());
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));

        // R01 makes Fibre 3.3 dtex black; a label scanned before a material is chosen chooses the
        // material it fits, with that material's default packaging.
        phone.Scan("R01");
        Assert.Contains("Fibre 3.3 dtex black", Lines(phone));
        phone.Scan("CB250B25007C0001");
        Assert.Equal(
        [
            "picker = Carbon black masterbatch  {0:Viscose fibre 1.7 dtex 1:Spin finish oil 2:Carbon black masterbatch}",
            "entry = \"250\"", "entry = \"B25007\"", "entry = \"C0001\"", "editor = \"\"",
        ], Fields(phone));

        // A label of another material is refused and leaves the addition as it was.
        phone.TakeNotes();
        var heard = Heard(() => phone.Scan("SF0020LOT25031"));
        Assert.Contains($"toast: {Error("MBV", "SF0020LOT25031")}", phone.TakeNotes());
        Assert.Contains("beep (error)", heard);
        Assert.Contains("CB250B25007C0001", Lines(phone));
        Assert.Equal("entry = \"250\"", Fields(phone)[1]);

        // Clear starts again from the machine.
        phone.Tap("button Clear");
        Assert.Contains(AppRes.ScanMachineInfoLabel, Lines(phone));
        Assert.Empty(Fields(phone));
    }

    // Tub return -------------------------------------------------------------------------------

    [Fact]
    public void TubReturn_TheScannedTubTakesItsReturnedWeight_AndIsSent_AfterwardsItCannotBeReturnedAgain()
    {
        server.Restart();
        using var phone = OnScreen("Machines", "Tub return");
        Assert.IsType<MachinesTubReturnPage>(phone.CurrentPage);
        Assert.Contains(AppRes.ScanTubInfolabel, Lines(phone));

        // Tub A123456789002 (at most 80 back): its code has 16 characters.
        phone.Scan("A123456789000002");
        Assert.Contains(AppRes.TubFillReturnWeightInfoLabel, Lines(phone));
        phone.Type(WeightEntry(phone), "40");
        Assert.Contains(AppRes.ScanTubInfolabel, Lines(phone));
        Assert.Equal(["Tub code: A123456789000002 | Returned weight: 40 | Status: OK"], Rows(phone));

        phone.TakeNotes();
        phone.Scan("A123456789000002");
        Assert.Contains($"toast: {AppRes.TubReturnBadStatus}", phone.TakeNotes());
        Assert.Contains(AppRes.ScanTubInfolabel, Lines(phone));
    }

    [Fact]
    public void TubReturn_ACodeOfBadFormat_AnUnknownTub_AReturnedTub_AndAWeightOutOfRange_AreRefused()
    {
        using var phone = OnScreen("Machines", "Tub return");
        phone.TakeNotes();
        foreach (var (code, message) in new[]
        {
            ("A12345678900001", AppRes.ScanStatusError_IBF),              // 15 characters
            ("A12345678900001X", AppRes.ScanStatusError_IBF),             // a letter after the first character
            ("D123456789000001", AppRes.ScanStatusError_IBF),             // no tub letter
            ("A999999999000001", Error("TNF", "A999999999001")),          // its serial: characters 1-10 and 14-16
            ("C555000111000001", AppRes.TubReturnBadStatus),               // returned already (status R)
        })
        {
            var heard = Heard(() => phone.Scan(code));
            Assert.Equal((code, $"toast: {message}"), (code, phone.TakeNotes().LastOrDefault()));
            Assert.Contains("beep (error)", heard);
            Assert.Contains(AppRes.ScanTubInfolabel, Lines(phone));
        }

        // Tub A123456789001 holds at most 150: the weight must be above 0 and not above that.
        phone.Scan("A123456789000001");
        foreach (var weight in new[] { "0", "151" })
        {
            phone.Type(WeightEntry(phone), weight);
            Assert.Equal((weight, $"toast: {string.Format(AppRes.TubReturnBadWeight, 150)}"), (weight, phone.TakeNotes().LastOrDefault()));
            Assert.Contains(AppRes.TubFillReturnWeightInfoLabel, Lines(phone));
        }
        Assert.Empty(Rows(phone));
        phone.Type(WeightEntry(phone), "150");
        Assert.Equal(["Tub code: A123456789000001 | Returned weight: 150 | Status: OK"], Rows(phone));
    }

    // Invalid verifications log ----------------------------------------------------------------

    [Fact]
    public void InvalidVerificationsLog_ShowsTheFailedVerificationsNewestFirst_EachWithItsScans()
    {
        server.Restart();
        // A verification that fails now: material added on M01 before (its serial number).
        using var phone = OnScreen("Machines", "Material addition");
        phone.Scan("M01");
        phone.Scan("VF02500B2401A000101");
        phone.Tap(Send(phone));
        phone.Back();
        TapExactly(phone, "tap: Foreman");
        TapExactly(phone, "tap: Invalid verifications log");
        Assert.IsType<InvalidVerificationsLogPage>(phone.CurrentPage);

        var rows = Rows(phone);
        Assert.Equal(3, rows.Length);
        var newest = rows[0].Split(" | ");
        Assert.Equal("Material addition", newest[0]);
        Assert.Equal(
        [
            "Product: Fibre 1.7 dtex white", "Machine: Carding machine 1", "Operator: Foreman",
        ], newest[3..6]);
        Assert.Equal(["Material: Viscose fibre 1.7 dtex", "Scanned code: VF02500B2401A000101", Error("SAA", "VF02500B2401A000101")], newest[7..]);
        Assert.Equal(
            "Material addition | 13.03.2025 14:02:10 | 13.03.2025 14:02:10 | Product: Fibre 3.3 dtex black | Machine: Ruggli 1 | Operator: Foreman | " +
            "Scanned: 13.03.2025 14:02:10 | Material: Spin finish oil | Scanned code: SF20LOT2503 | Code SF20LOT2503 does not fit the material.",
            rows[1]);
        // Two failed scans of one batch make one entry from the first to the last, with both.
        Assert.Equal(
            "Material addition | 12.03.2025 07:31:02 | 12.03.2025 07:33:45 | Product: Fibre 1.7 dtex white | Machine: Carding machine 1 | Operator: Worker | " +
            "Scanned: 12.03.2025 07:31:02 | Material: Carbon black masterbatch | Scanned code: CB250B25007C0001 | Material CB250B25007C0001 is not in the product's bill of materials. | " +
            "Scanned: 12.03.2025 07:33:45 | Material: Viscose fibre 1.7 dtex | Scanned code: VF02500B2401A000101 | The serial number of material VF02500B2401A000101 was already added.",
            rows[2]);
    }
}
