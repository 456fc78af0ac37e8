/*
 * Fills, saves and reads back the technical module forms. Each test logs in on a fresh phone,
 * opens one form from the menu and first tries Save with a mandatory field empty, checking that
 * the server's row count does not change. It then fills the rest and saves. The stored row is read
 * through the app's own SQL client, with its columns joined by "|" via printf so a single string
 * comparison covers them all. The test then checks which fields the form clears and which it keeps
 * for the next entry. The LorbeliaSteps helpers find fields by the label line above them rather
 * than by item number.
 */
using System.Text.RegularExpressions;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;

namespace Lantano.Tests;

/// <summary>
/// LORBELIA's technical module forms, each from the menu in the device stand-in: filled
/// from its pickers (protective foil also by scanning), saved, read back from the server's data.
/// </summary>
[Collection("apps")]
public class LorbeliaTechnicalTests(ServerFixture server)
{
    /// <summary>
    /// Ids of the factory and of two operators, as they appear in the stored rows.
    /// </summary>
    const string NorthFactory = "f0000000-0000-0000-0000-000000000001";
    const string AnnaNovak = "e0000000-0000-0000-0000-000000000001";
    const string PeterHorvat = "e0000000-0000-0000-0000-000000000002";

    [Fact]
    public void InterimStorage_FilledFromItsPickers_IsStored_AndTheFormClears()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Interim Storage");
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        // Choosing the operator already filled in the shift.
        Assert.StartsWith("picker = Morning shift", phone.ItemAfter("Shift").Text);
        phone.Pick(phone.ItemAfter("Material"), "Polyol A");
        phone.Pick(phone.ItemAfter("Tank type"), "Tank P2");

        var stored = "SELECT count(*) FROM lb_tm_interim_storage";
        // Row count before the refused Save, compared with the count after it.
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(before, phone.ServerSql(stored).Single());

        // "..." shows more fields, among them the batch picker and the description.
        phone.Tap("...");
        phone.Screen();
        // The batch picker is found by a batch number in its text.
        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker && i.Text.Contains("B-2024-002")), "B-2024-002");
        phone.Type(phone.ItemAfter("Description"), "refill after cleaning");
        phone.Tap("Save");

        Assert.Equal(
            $"{NorthFactory}|{AnnaNovak}|5a000000-0000-0000-0000-000000000001|c0000000-0000-0000-0000-000000000001|7a000000-0000-0000-0000-000000000002|B-2024-002",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s|%s', factory_id, operator_id, shift_id, material_id, tank_type_id, batch_no) " +
                            "FROM lb_tm_interim_storage WHERE description = 'refill after cleaning'").Single());
        // After the save the operator is cleared and the batch entry is empty again.
        Assert.StartsWith("picker = (none)", phone.ItemAfter("Operator").Text);
        Assert.Equal("entry = \"\"", phone.ItemAfter("Batch no.").Text);
    }

    [Fact]
    public void MixheadExchange_OfASwitchedMixhead_NeedsItsMaterial_ThenIsStored_KeepingOperatorAndMixhead()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Mixhead Exchange");
        phone.Pick(phone.ItemAfter("Operator"), "Peter Horvat");
        phone.Pick(phone.ItemAfter("Mixhead"), "Mixhead MX-2 (switch)");

        var stored = "SELECT count(*) FROM lb_tm_mixhead_exchange";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(before, phone.ServerSql(stored).Single());

        // For a switched mixhead the material is mandatory. The same tank is picked for off and
        // on.
        phone.Pick(phone.ItemAfter("Material"), "Isocyanate B");
        phone.Pick(phone.ItemAfter("Tank off"), "Tank I1");
        phone.Pick(phone.ItemAfter("Tank on"), "Tank I1");
        phone.Screen();
        // The form's first check box gives the stored slurry value of 1.
        phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Check));
        phone.Tap("Save");

        // There is no WHERE clause, so the expected row only has to be among all the rows.
        Assert.Contains(
            $"{NorthFactory}|{PeterHorvat}|3e000000-0000-0000-0000-000000000002|c0000000-0000-0000-0000-000000000002|7a000000-0000-0000-0000-000000000003|7a000000-0000-0000-0000-000000000003|1",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s|%s|%s', factory_id, operator_id, mixhead_id, material_id, tank_off_id, tank_on_id, slurry) FROM lb_tm_mixhead_exchange"));
        // Operator and mixhead stay picked for the next exchange, while the material is cleared.
        Assert.StartsWith("picker = Peter Horvat", phone.ItemAfter("Operator").Text);
        Assert.StartsWith("picker = Mixhead MX-2 (switch)", phone.ItemAfter("Mixhead").Text);
        Assert.StartsWith("picker = (none)", phone.ItemAfter("Material").Text);
    }

    [Fact]
    public void WoolConsumption_WithAFilteredProductionOrder_IsStored_AndTheNextPalletCanFollow()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Wool Consumption");
        phone.Tap("...");
        phone.Screen();
        // Typing "2001" into the filter entry narrows the production order picker, and its label
        // shows the filter.
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), "2001");
        Assert.Contains("Production order (Filtered by '2001')", phone.Screen());
        Assert.EndsWith("{0:PO-2001}", phone.ItemAfter("Production order").Text);
        phone.Pick(phone.ItemAfter("Production order"), "PO-2001");
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        phone.Pick(phone.ItemAfter("Wool"), "Mineral wool 120 kg/m3");

        var stored = "SELECT count(*) FROM lb_tm_wool_consumption";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(before, phone.ServerSql(stored).Single());

        phone.Type(phone.ItemAfter("Batch no."), "WB-17");
        phone.Type(phone.ItemAfter("Pallet no."), "P-9");
        phone.Type(phone.ItemAfter("Used quantity"), "12");
        // The typed "yyyy-MM-dd HH:mm" text is stored with a "T" separator and seconds.
        phone.Type(phone.ItemAfter("When received"), "2024-05-01 10:30");
        phone.Tap("Save");

        Assert.Equal(
            $"{NorthFactory}|d0000000-0000-0000-0000-000000000003|{AnnaNovak}|MW120|P-9|12|2024-05-01T10:30:00",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s|%s|%s', factory_id, prod_order_id, operator_id, wool_id, pallet_no, used_quantity, when_received) " +
                            "FROM lb_tm_wool_consumption WHERE batch_no = 'WB-17'").Single());
        // After the save the pallet label shows the last pallet number and its entry is empty,
        // while the batch number stays.
        var screen = phone.Screen();
        Assert.Contains("Pallet no. (Last Pallet No. P-9)", screen);
        Assert.Equal("entry = \"\"", phone.ItemAfter("Pallet no.").Text);
        Assert.Equal("entry = \"WB-17\"", phone.ItemAfter("Batch no.").Text);
    }

    [Fact]
    public void WoolConsumption_ForAUserWithThatRightAlone_StartsStraightInTheForm_OfTheUsersFactory()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "tmwool", "tmwool");
        Assert.IsType<TMWoolConsumptionPage>(phone.CurrentPage);
        // The user's factory preselects the production order and the operator.
        Assert.EndsWith("{0:PO-3001}", phone.ItemAfter("Production order").Text);
        Assert.EndsWith("{0:Marta Kovac}", phone.ItemAfter("Operator").Text);
    }

    [Fact]
    public void LamellaWidthCheck_ShowsTheVariantsRows_RefusesABadWidth_ThenStoresTheEnteredWidths()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Lamella Width Check");
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        phone.Tap("Save");
        // With no variant picked, the save is refused before any width is read.
        phone.AnswerMandatoryFieldsMessage();

        phone.Pick(phone.ItemAfter("Wool material variant"), "Lamella 150 x 1200");
        phone.Screen();
        var widths = phone.Items.Where(i => i.Kind == ItemKind.Entry).ToList();
        // The variant brings two rows of five width entries. Per row they store as s1, s2, c1, e2
        // and e1, so widths[2] is row 1's C1 and widths[9] is row 2's e1.
        Assert.Equal(2 * 5, widths.Count);
        phone.Type(widths[0], "1201");
        phone.Type(widths[1], "1199");
        phone.Type(widths[2], "12x0");
        phone.Type(widths[9], "1198");

        var stored = "SELECT count(*) FROM lb_tm_lamella_width_check";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        // "12x0" in row 1's C1 is refused with a message naming that column and row. The message
        // is trimmed before comparing.
        Assert.Equal("Column C1 in row 1: Incorrect number format in Measured Width field.", phone.PendingDialog?.Message?.Trim());
        phone.Answer("ok");
        Assert.Equal(before, phone.ServerSql(stored).Single());

        // A width cleared after the refusal is sent as no measurement.
        phone.Screen();
        // Items are looked up again after a fresh Screen, because their numbers may have moved.
        phone.Type(phone.Items.Where(i => i.Kind == ItemKind.Entry).ElementAt(1), "");
        phone.Type(phone.Items.Where(i => i.Kind == ItemKind.Entry).ElementAt(2), "1200");
        phone.Tap("Save");

        // The newest check of the variant: created_at descending, with rowid deciding between
        // equal times.
        var check = phone.ServerSql("SELECT id FROM lb_tm_lamella_width_check WHERE variant_id = 'b1000000-0000-0000-0000-000000000002' " +
                                    "ORDER BY created_at DESC, rowid DESC LIMIT 1").Single();
        // Row 1 now has s1 1201, s2 cleared to no value and c1 1200. Row 2 has only e1 1198.
        Assert.Equal(["1|1201.0||1200.0||", "2|||||1198.0"],
            phone.ServerSql($"SELECT printf('%d|%s|%s|%s|%s|%s', row_no, s1, s2, c1, e2, e1) FROM lb_tm_lamella_width_check_row WHERE check_id = '{check}' ORDER BY row_no"));
        phone.Screen();
        // After the save every width entry is empty again.
        Assert.All(phone.Items.Where(i => i.Kind == ItemKind.Entry), i => Assert.EndsWith("= \"\"", i.Text));
    }

    [Fact]
    public void RipAndPanel_WithAPhoto_IsSavedByItsBackgroundTask_WithItsFile()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Rip And Panel");
        phone.Pick(phone.ItemAfter("Production order"), "PO-1002");
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        phone.Pick(phone.ItemAfter("Test type"), "Panel test");
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        // The refused save queued no background task.
        Assert.Equal(0, phone.Run(() => Global.BackgroundTaskList.Count));

        phone.Pick(phone.ItemAfter("Test result"), "Failed");
        phone.Type(phone.ItemAfter("Description"), "rip cracked at 40 kN");
        var photo = phone.TakeAPhoto();
        phone.TakeNotes();
        phone.Tap("Save");

        // The save runs as a background task, whose finish is noted. The photo is stored as a file
        // row whose parent is the saved record.
        Assert.Contains("background tasks: finished", phone.TakeNotes());
        Assert.Equal(
            $"{NorthFactory}|d0000000-0000-0000-0000-000000000002|{AnnaNovak}|P|NOK|{Convert.ToHexString(photo)}",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s|%s', r.factory_id, r.prod_order_id, r.operator_id, r.test_type_id, r.test_result_id, hex(f.data)) " +
                            "FROM lb_tm_rip_and_panel r JOIN lb_dms_file f ON f.parent_id = r.id WHERE r.description = 'rip cracked at 40 kN'").Single());
        Assert.StartsWith("picker = (none)", phone.ItemAfter("Production order").Text);
        Assert.StartsWith("picker = (none)", phone.ItemAfter("Test type").Text);
        // Production order and test type are cleared, and the screen shows an empty list again.
        Assert.Contains("(empty list)", phone.Screen());
    }

    [Fact]
    public void ProtectiveFoilConsumption_FilledByScanningAll_AndRescanningTheBatch_IsStored()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Protective Foil Consumption");
        phone.Tap("Scan all");
        // "Scan all" asks for four codes in turn, each answered by typing into the first entry.
        // Lower-case codes resolve to items shown in upper case, for example "po-2001" to PO-2001.
        foreach (var (prompt, code) in new[] { ("Scan Production Order No.", "po-2001"), ("Scan External / Internal", "I"), ("Scan Foil Code", "foil-80"), ("Scan Roll Batch No.", "R-555") })
        {
            Assert.Contains(prompt, phone.Screen());
            phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), code);
        }
        Assert.IsType<TMProtectiveFoilConsumptionPage>(phone.CurrentPage);
        Assert.StartsWith("picker = PO-2001", phone.ItemAfter("Production order").Text);
        Assert.StartsWith("picker = Internal", phone.ItemAfter("External / internal").Text);
        Assert.StartsWith("picker = FOIL-80", phone.ItemAfter("Foil").Text);
        Assert.Equal("entry = \"R-555\"", phone.ItemAfter("Roll batch no.").Text);

        var stored = "SELECT count(*) FROM lb_tm_protective_foil_consumption";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        // The scan filled everything but the operator, so the save is refused.
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(before, phone.ServerSql(stored).Single());

        phone.Pick(phone.ItemAfter("Operator"), "Peter Horvat");
        // The second item after the roll batch label rescans only that field.
        phone.Tap(phone.ItemAfter("Roll batch no.", 1));
        Assert.Contains("Scan Roll Batch No.", phone.Screen());
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), "R-556");
        phone.Tap("Save");

        Assert.Equal(
            $"{NorthFactory}|{PeterHorvat}|d0000000-0000-0000-0000-000000000003|I|9f000000-0000-0000-0000-000000000002",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s', factory_id, operator_id, prod_order_id, ext_int_id, foil_id) " +
                            "FROM lb_tm_protective_foil_consumption WHERE batch_no = 'R-556'").Single());
        // The operator is kept after the save, while the order and the roll batch are cleared.
        Assert.StartsWith("picker = Peter Horvat", phone.ItemAfter("Operator").Text);
        Assert.StartsWith("picker = (none)", phone.ItemAfter("Production order").Text);
        Assert.Equal("entry = \"\"", phone.ItemAfter("Roll batch no.").Text);
    }

    [Fact]
    public void MWProcessControl_WithItsTemperatures_IsStored_AndTheTemperaturesClear()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("MW Process Control");
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        phone.Pick(phone.ItemAfter("Production order"), "PO-1001");

        var stored = "SELECT count(*) FROM lb_tm_mw_process_control";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(before, phone.ServerSql(stored).Single());

        // The glue supplier is picked, and the remaining fields are typed in.
        phone.Pick(phone.ItemAfter("Glue supplier"), "GlueCo");
        phone.Type(phone.ItemAfter("When tested"), "2024-05-07 09:15");
        phone.Type(phone.ItemAfter("Temperature before glue"), "21");
        phone.Type(phone.ItemAfter("Laminator plates temperature"), "60-65");
        // The form has two "Temperature before glue" labels. nth 1 is the second one, stored as
        // the bottom temperature.
        phone.Type(phone.ItemAfter("Temperature before glue", nth: 1), "23");
        phone.Tap("Save");

        Assert.Equal(
            $"{NorthFactory}|{AnnaNovak}|d0000000-0000-0000-0000-000000000001|GlueCo|21.0|60-65|23.0",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s|%s|%s|%s', factory_id, operator_id, prod_order_id, glue_supplier, top_temp_before_glue, " +
                            "top_laminator_plates_temp, bot_temp_before_glue) FROM lb_tm_mw_process_control WHERE when_tested = '2024-05-07T09:15:00'").Single());
        // Both temperatures are cleared after the save, while the glue supplier is kept.
        Assert.Equal("entry = \"\"", phone.ItemAfter("Temperature before glue").Text);
        Assert.Equal("entry = \"\"", phone.ItemAfter("Temperature before glue", nth: 1).Text);
        Assert.StartsWith("picker = GlueCo", phone.ItemAfter("Glue supplier").Text);
    }
}

/// <summary>Steps that the LORBELIA form tests (technical module, quality checks, gatehouse) share.</summary>
static class LorbeliaSteps
{
    /// <summary>A phone booted with a fresh data folder, logged in, with the login's messages answered.</summary>
    public static Phone LoggedIn(ServerFixture server, string login, string password)
    {
        // Without a data folder, so no user is stored and the login starts from the login page.
        var phone = Phones.Boot(AppProfile.Lorbelia);
        // The app's background task list is static: in one test process it would outlive the app.
        // A fresh phone starts with none.
        phone.Run(() => Global.BackgroundTaskList.Clear());
        phone.LogIn(server.Lorbelia, login, password);
        // Every dialog of the login is answered, whatever it says.
        while (phone.PendingDialog is not null)
            phone.Answer("ok");
        // Discards the login's notes, so a test sees only the notes of its own steps.
        phone.TakeNotes();
        return phone;
    }

    /// <summary>In a fresh render, the touchable item <paramref name="skip"/> places (from 0) after the
    /// <paramref name="nth"/> line (from 0) that is <paramref name="label"/> or starts with it and a space:
    /// forms label their fields, and the numbers of the items move as clear buttons come and go.</summary>
    public static ScreenItem ItemAfter(this Phone phone, string label, int skip = 0, int nth = 0)
    {
        // Lines lose a trailing '\r'. A label matches when its trimmed line is the label or starts
        // with it and a space, so "Pallet no. (Last Pallet No. P-9)" matches "Pallet no.".
        var lines = phone.Render().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        var labels = Enumerable.Range(0, lines.Count)
            .Where(i => lines[i].Trim() == label || lines[i].Trim().StartsWith(label + " ")).ToList();
        // Fewer than nth + 1 matching labels throws with the whole screen in the message.
        if (labels.Count <= nth)
            throw new HostException($"No label \"{label}\" (#{nth}) on the screen:\n{string.Join('\n', lines)}");
        // Item numbers come from "[n]" at the start of the lines after the label, including later
        // fields' lines. With "[7]" and "[8]" on the next two lines, skip 0 gives item 7 and skip
        // 1 gives item 8. ElementAt throws if there are too few.
        var numbers = lines.Skip(labels[nth] + 1)
            .Select(l => Regex.Match(l, @"^\s*\[(\d+)\]"))
            .Where(m => m.Success)
            .Select(m => int.Parse(m.Groups[1].Value));
        return phone.Item(numbers.ElementAt(skip));
    }

    /// <summary>Vehicle Inspection → LJ 123-AB → Vehicle OK → Save while the server is out of reach: the
    /// task stays in the list, in error. The server is left stopped.</summary>
    public static BTVehicleInspection QueueAnUnsentVehicleInspection(this Phone phone, ServerFixture server)
    {
        phone.Tap("Vehicle Inspection");
        phone.Tap("LJ 123-AB");
        phone.Pick(phone.ItemAfter("Result"), "Vehicle OK");
        // The server app is stopped before Save, so the background task cannot send and stays in
        // the list.
        server.App.StopAsync().GetAwaiter().GetResult();
        phone.Tap("Save");
        while (phone.PendingDialog is not null)
            phone.Answer("ok");
        // Single requires exactly one queued vehicle inspection.
        return phone.Run(() => Global.BackgroundTaskList.OfType<BTVehicleInspection>().Single());
    }

    /// <summary>The forms' refusal to save with a mandatory field empty, answered.</summary>
    public static void AnswerMandatoryFieldsMessage(this Phone phone)
    {
        // Asserts the exact refusal text and then dismisses it.
        Assert.Equal("Fill all mandatory fields.", phone.PendingDialog?.Message);
        phone.Answer("ok");
    }

    /// <summary>Photo → Take photo → the camera gets a small picture file; returns the file's bytes.</summary>
    public static byte[] TakeAPhoto(this Phone phone)
    {
        byte[] bytes = [0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0x01, 0x74, 0x65, 0x73, 0x74, 0xFF, 0xD9];
        // The bytes are written into a new folder, so every photo has its own file.
        var path = Path.Combine(ServerFixture.NewFolder("photo"), "photo.jpg");
        File.WriteAllBytes(path, bytes);
        phone.Tap("Photo");
        phone.Tap("Take photo");
        // "Take photo" must leave a file request pending, which the written file then answers.
        Assert.NotNull(phone.PendingFileRequest);
        phone.File(path);
        // The caller compares these bytes with the file data stored on the server.
        return bytes;
    }

    /// <summary>The first column of each row of <paramref name="sql"/>, run on the server's data through
    /// the app's own client (GetStringListBySQl).</summary>
    public static List<string?> ServerSql(this Phone phone, string sql)
    {
        // Uses the same client the app resolved, so the query goes to the server the phone is
        // logged in to.
        var client = phone.Services.GetRequiredService<IFABSRestApiClient>();
        // Task.Run starts the asynchronous call off the calling thread before the result is
        // awaited synchronously.
        return Task.Run(() => client.GetStringListBySQl(sql)).GetAwaiter().GetResult().ToList();
    }
}
