/*
 * Tests the quality-check modules. It covers each module's list and its paging, a new production
 * control tied to an order and check type, a new additional control made from a picked check set,
 * and an edit of detail values with range marks, a calculated average and a photo. Each test logs
 * in through LorbeliaSteps.LoggedIn. It reads the screen text, items found by their label through
 * ItemAfter, and the server's tables through ServerSql. Tests that write run inside OnFreshData.
 */
using System.Text.RegularExpressions;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Maui.Graphics;

namespace Lantano.Tests;

/// <summary>
/// LORBELIA's quality checks: production controls, final quality checklist and additional
/// controls, from the menu in the device stand-in. The seed holds the admin's checks (twelve
/// production controls, two of each other module) and a check set with every editor type.
/// </summary>
[Collection("apps")]
public class LorbeliaQualityTests(ServerFixture server)
{
    /// <summary>
    /// The ID of the check that the PO-1001 row opens, which is the first row of the list. The edit
    /// test reads its details and files back by this ID.
    /// </summary>
    const string NewestControl = "ce000000-0000-0000-0000-000000000001";

    /// <summary>
    /// Multiline makes ^ match at each line start, so every line beginning, after spaces, with "-
    /// row:" counts as one row.
    /// </summary>
    static int Rows(string screen) => Regex.Matches(screen, @"^\s*- row:", RegexOptions.Multiline).Count;

    void OnFreshData(Action test)
    {
        // The server is restarted before the test and again in finally, even when an assertion
        // throws.
        server.Restart();
        try
        {
            test();
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void EachModule_OpensItsListOfTheUsersChecks_APageAtATime()
    {
        // Restarting first keeps the counts at the seed's, unaffected by checks that other tests
        // added.
        server.Restart();
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");

        phone.Tap("Production Controls");
        var screen = phone.Screen();
        Assert.StartsWith("=== Production Control ===", screen);
        // The first page holds 10 of the 12 checks, and "load more" brings the other 2.
        Assert.Equal(10, Rows(screen));
        Assert.Contains("10 / 12", screen);
        phone.Tap("load more");
        screen = phone.Screen();
        Assert.Equal(12, Rows(screen));
        Assert.Contains("12 / 12", screen);
        phone.Back();

        phone.Tap("Final Quality Checklist");
        screen = phone.Screen();
        Assert.StartsWith("=== Final Quality Checklist ===", screen);
        Assert.Equal(2, Rows(screen));
        Assert.Contains("PO-1001", phone.Item(1).Text);
        Assert.Contains("PO-1002", phone.Item(2).Text);
        phone.Back();

        phone.Tap("Additional Controls");
        screen = phone.Screen();
        Assert.StartsWith("=== Additional Control ===", screen);
        Assert.Equal(2, Rows(screen));
        Assert.Contains("Packaging control", phone.Item(1).Text);
        Assert.Contains("Label control", phone.Item(2).Text);
    }

    [Fact]
    public void NewProductionControl_OfAFilteredOrder_WhoseCheckTypeHasASet_OpensTheEditPageOnTheNewCheck() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Production Controls");
        phone.Tap("New");
        // Saving the empty new check must raise the mandatory fields message, which the helper
        // answers.
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();

        phone.Tap("...");
        Assert.Contains("Set Production Order Filter", phone.Screen());
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), "1002");
        phone.Screen();
        // A picker's text ends with its options as {index:text}. Ending in {0:PO-1002} means the
        // filter left PO-1002 as the only option. Picking it fills in the order's sales order,
        // SO-5002.
        phone.Pick(phone.Items.Single(i => i.Kind == ItemKind.Picker && i.Text.EndsWith("{0:PO-1002}")), "PO-1002");
        Assert.Contains("entry = \"SO-5002\"", phone.Screen());
        phone.Pick(phone.ItemAfter("Operator"), "Anna Novak");
        PickCheckType(phone, "Compression test");

        var stored = "SELECT count(*) FROM lb_qc_check";
        var before = phone.ServerSql(stored).Single();
        phone.Tap("Save");
        // The first check type has no set, so Save refuses with "No Set Found." and the count of
        // lb_qc_check stays as before, so nothing was stored.
        Assert.Equal("No Set Found.", phone.PendingDialog?.Message);
        phone.Answer("ok");
        Assert.Equal(before, phone.ServerSql(stored).Single());

        // The second check type has a set, so Save creates the check and opens its detail page.
        PickCheckType(phone, "Thickness and appearance");
        phone.Type(phone.ItemAfter("Note"), "made by the new check test");
        phone.Tap("Save");

        Assert.IsType<TMQualityCheckDetailEditPage>(phone.CurrentPage);
        var screen = phone.Screen();
        Assert.StartsWith("=== Production Control Detail ===", screen);
        Assert.Contains("PO-1002 - Sandwich panel 120", screen);
        Assert.Contains("Nominal thickness (mm)", screen);
        // The query packs the module, order, check type, operator, check set and number of detail
        // rows into one string. The new check must have module 1 and 10 details.
        Assert.Equal(
            "1|d0000000-0000-0000-0000-000000000002|ca000000-0000-0000-0000-000000000001|e0000000-0000-0000-0000-000000000001|cb000000-0000-0000-0000-000000000001|10",
            phone.ServerSql("SELECT printf('%d|%s|%s|%s|%s|%d', module, prod_order_id, check_type_id, operator_id, used_check_set_id, " +
                            "(SELECT count(*) FROM lb_qc_check_detail d WHERE d.check_id = c.id)) FROM lb_qc_check c WHERE note = 'made by the new check test'").Single());
    });

    /// <summary>The check type's entry opens its picker, loaded for the chosen order.</summary>
    static void PickCheckType(Phone phone, string checkType)
    {
        phone.Type(phone.ItemAfter("Check type"), "");
        phone.Screen();
        // The first picker whose text contains the type is taken, and then its option is chosen.
        phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker && i.Text.Contains(checkType)), checkType);
    }

    [Fact]
    public void NewAdditionalControl_UsesThePickedCheckSet_WithoutAnOrder() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Additional Controls");
        phone.Tap("New");
        phone.Pick(phone.ItemAfter("Used check set"), "Label control");
        phone.Pick(phone.ItemAfter("Operator"), "Peter Horvat");
        phone.Type(phone.ItemAfter("Info 1"), "Pallet 99");
        phone.Tap("Save");

        Assert.IsType<TMQualityCheckDetailEditPage>(phone.CurrentPage);
        var screen = phone.Screen();
        Assert.StartsWith("=== Additional Control Detail ===", screen);
        Assert.Contains("Label readable", screen);
        Assert.Contains("Printed at", screen);
        // With no order, prod_order_id is empty between the bars, and the module is 15.
        Assert.Equal("15||cb000000-0000-0000-0000-000000000004|e0000000-0000-0000-0000-000000000002",
            phone.ServerSql("SELECT printf('%d|%s|%s|%s', module, prod_order_id, used_check_set_id, operator_id) FROM lb_qc_check WHERE info1 = 'Pallet 99'").Single());
    });

    [Fact]
    public void EditingACheck_MarksValuesOutOfRange_FollowsTheCalculatedValue_AndStoresValuesAndPhoto() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Production Controls");
        phone.Tap("PO-1001");
        Assert.IsType<TMQualityCheckDetailEditPage>(phone.CurrentPage);
        Assert.StartsWith("picker = 100 ", phone.ItemAfter("Nominal thickness (mm)").Text);
        Assert.Equal("entry = \"99.5\"", phone.ItemAfter("Thickness left (mm)").Text);
        // The average is calculated, so its entry is disabled and changes only through the values
        // it follows.
        Assert.Equal("entry = \"100\" (disabled)", phone.ItemAfter("Average thickness (mm)").Text);

        phone.Type(phone.ItemAfter("Thickness left (mm)"), "103");
        // Left at 103 is out of its range and gets marked, while the right value stays unmarked.
        // The average follows at once.
        Assert.True(IsMarked(phone, "THICK1"));
        Assert.False(IsMarked(phone, "THICK2"));
        Assert.Equal("entry = \"101.75\" (disabled)", phone.ItemAfter("Average thickness (mm)").Text);
        // Picking option index "1" sets the nominal to 80, which moves the ranges, so the right
        // value is marked too. THICK1's range is then stored as 78.0 to 82.0.
        phone.Pick(phone.ItemAfter("Nominal thickness (mm)"), "1");
        Assert.StartsWith("picker = 80 ", phone.ItemAfter("Nominal thickness (mm)").Text);
        Assert.True(IsMarked(phone, "THICK2"));

        // skip: 1 selects the second item after the label, the option whose value is 0.
        phone.Tap(phone.ItemAfter("Surface without damage", skip: 1));
        Assert.Contains("(o) 0", phone.ItemAfter("Surface without damage", skip: 1).Text);
        Assert.EndsWith("{0:RAL 9002 1:RAL 9006 2:RAL 7016}", phone.ItemAfter("Colour").Text);
        phone.Pick(phone.ItemAfter("Colour"), "RAL 9006");
        phone.Type(phone.ItemAfter("Remark"), "small scratch");
        phone.Type(phone.ItemAfter("Sample taken at"), "2024-05-08 10:00");
        // The item right after the right thickness entry is its clear button. Clearing the right
        // value also empties the average.
        var clearRight = phone.ItemAfter("Thickness right (mm)", skip: 1);
        Assert.Equal(ItemKind.Button, clearRight.Kind);
        phone.Tap(clearRight);
        Assert.Equal("entry = \"\"", phone.ItemAfter("Thickness right (mm)").Text);
        Assert.Equal("entry = \"\" (disabled)", phone.ItemAfter("Average thickness (mm)").Text);

        phone.Tap("Save");
        // Only details whose editor_type isn't 0 are compared, in sort order. The sample time
        // comes back in the server's format, not as typed.
        Assert.Equal(
            ["NOMINAL=80", "THICK1=103", "THICK2=", "THICKAVG=", "SURFACE=0", "COLOUR=RAL 9006", "REMARK=small scratch", "SAMPLED=05/08/2024 10:00:00"],
            phone.ServerSql($"SELECT printf('%s=%s', code, value) FROM lb_qc_check_detail WHERE check_id = '{NewestControl}' AND editor_type <> 0 ORDER BY sort"));
        Assert.Equal("78.0|82.0", phone.ServerSql($"SELECT printf('%s|%s', range_from, range_to) FROM lb_qc_check_detail WHERE check_id = '{NewestControl}' AND code = 'THICK1'").Single());

        phone.Tap("PO-1001 - Sandwich panel 100");
        var photo = phone.TakeAPhoto();
        phone.TakeNotes();
        // Saving the photo runs a background task. Its bytes must be stored in lb_dms_file under
        // the check's ID, compared as hex.
        phone.Tap("Save");
        Assert.Contains("background tasks: finished", phone.TakeNotes());
        Assert.Contains($"dc045d83-b937-4cf1-bc3f-68094215c4cc|{Convert.ToHexString(photo)}",
            phone.ServerSql($"SELECT printf('%s|%s', group_id, hex(data)) FROM lb_dms_file WHERE parent_id = '{NewestControl}'"));

        phone.Back();
        // Back leaves the detail for the list, where the edited check is still the first row.
        Assert.IsType<TMQualityCheckListPage>(phone.CurrentPage);
        phone.Screen();
        Assert.Contains("PO-1001", phone.Item(1).Text);
    });

    /// <summary>Whether the detail of <paramref name="code"/> shows the mark of a value out of its range.</summary>
    static bool IsMarked(Phone phone, string code) => phone.Run(() =>
    {
        var detail = ((TMQualityCheckDetailEditViewModel)phone.CurrentPage!.BindingContext).DetailList.Single(d => d.Code == code);
        // A detail counts as out of range when its RangeColor equals the app's
        // LightSecondColorHighlight resource.
        return detail.RangeColor == Utils.FindResource<Color>("LightSecondColorHighlight");
    });
}
