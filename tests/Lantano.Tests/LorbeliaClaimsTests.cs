/*
 * LORBELIA's claim screens are driven through the phone, starting from the Claim Search menu entry
 * and going to the claim list and a claim's detail page. The tests search and page the list,
 * change a claim's status, create and edit actions, root causes, communications and requests, and
 * open the detail pages of a claim's rows. Tests that save data restart the server both before and
 * in a finally block after, so the other tests in the "apps" collection see the seeded claims. The
 * helpers find fields by their kind and their order on the screen. They read a claim's status from
 * the rendered text and pick rows by their bound objects, so a change to the screens' layout or
 * order changes what these tests touch.
 */
using System.Globalization;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Maui.Controls;

namespace Lantano.Tests;

/// <summary>LORBELIA's claims jobs, from the menu in the device stand-in.</summary>
[Collection("apps")]
public class LorbeliaClaimsTests(ServerFixture server)
{
    Phone ClaimSearch()
    {
        // The phone comes from LorbeliaUser.AtTheMenu; it is rendered first so that the Claim
        // Search entry can be found and tapped.
        var phone = LorbeliaUser.AtTheMenu();
        phone.Screen();
        phone.Tap("Claim Search");
        Assert.IsType<ECClaimSearchPage>(phone.CurrentPage);
        return phone;
    }

    /// <summary>The claim's detail page, reached through the search by its number.</summary>
    Phone Claim(string claimNo)
    {
        var phone = ClaimSearch();
        // The first entry of the search page takes the claim number. The search then has to list
        // the claim, so it can be tapped by its number.
        phone.Type(Fields(phone, ItemKind.Entry)[0], claimNo);
        phone.Tap("Search");
        phone.Tap(claimNo);
        Assert.IsType<ECClaimDetailPage>(phone.CurrentPage);
        return phone;
    }

    /// <summary>The claim's detail page opened again from the list, as the server has the claim now.</summary>
    static void Reopen(Phone phone, string claimNo)
    {
        // The phone goes back page by page until the claim list shows. Tapping the claim from
        // there loads the detail again, so the test sees what the server saved and not what the
        // edit pages left behind.
        while (phone.CurrentPage is not ECClaimListPage)
            phone.Back();
        phone.Tap(claimNo);
        Assert.IsType<ECClaimDetailPage>(phone.CurrentPage);
    }

    static List<ScreenItem> Fields(Phone phone, ItemKind kind)
    {
        // A fresh render is taken on each call because typing, picking and navigating change the
        // items. The index a caller uses counts fields of that kind in screen order.
        phone.Render();
        return phone.Items.Where(i => i.Kind == kind).ToList();
    }

    /// <summary>Taps the item whose text is exactly <paramref name="text"/> ("button Edit", not the editor).</summary>
    static void TapExactly(Phone phone, string text)
    {
        phone.Render();
        phone.Tap(phone.Items.First(i => i.Text == text));
    }

    /// <summary>The "+" of the claim, then the popup's entry.</summary>
    static void New(Phone phone, string entry)
    {
        phone.Tap("add.png");
        Assert.IsType<PopupNewECClaim>((phone.CurrentPage as CommunityToolkit.Maui.Views.PopupPage)?.Popup);
        phone.Tap(entry);
    }

    /// <summary>The delete image of the row whose item matches.</summary>
    static ScreenItem Delete<T>(Phone phone, Func<T, bool> row)
    {
        phone.Render();
        // The row's bound object is read inside phone.Run and only used when it is of type T.
        // First throws when no delete image matches.
        return phone.Items.First(i => i.Text.Contains("clear_red") && phone.Run(() => (i.Element as BindableObject)?.BindingContext) is T item && row(item));
    }

    /// <summary>The claim's status as the detail shows it (above its button).</summary>
    static string Status(Phone phone)
    {
        // Each rendered line is trimmed. The status is the line right before the one that ends
        // with the Change status button; if that button is missing, FindIndex gives -1 and the
        // lookup at -2 throws.
        var lines = phone.Screen().Split('\n').Select(l => l.Trim()).ToList();
        return lines[lines.FindIndex(l => l.EndsWith("button Change status")) - 1];
    }

    static int Rows<T>(Phone phone)
    {
        phone.Render();
        // As in the approval tests: one count per distinct bound object of type T, taken from
        // RowItem or else from BindingContext.
        return phone.Run(() => phone.Items.Select(i => i.RowItem ?? (i.Element as BindableObject)?.BindingContext).OfType<T>().Distinct().Count());
    }

    static void NoErrors(Phone phone)
    {
        // There must be no dialog still waiting, and no error may have been recorded on the phone.
        Assert.Null(phone.PendingDialog);
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void ClaimSearch_PagesTheList_AndByEveryFilter_FindsTheClaimWithEverySectionFilled_AndKeepsTheFilters()
    {
        using var phone = ClaimSearch();
        // 61 internal claims: a page of 50, then the rest.
        phone.Pick(Fields(phone, ItemKind.Picker)[0], "Internal");
        phone.Tap("Search");
        Assert.IsType<ECClaimListPage>(phone.CurrentPage);
        Assert.Equal(50, Rows<ECClaimShort>(phone));
        phone.Tap("load more");
        Assert.Equal(61, Rows<ECClaimShort>(phone));
        phone.Back();

        // Three entries and five pickers are filled in screen order. Together they must narrow the
        // search to exactly one claim.
        phone.Type(Fields(phone, ItemKind.Entry)[0], "CL-2024-0001");
        phone.Type(Fields(phone, ItemKind.Entry)[1], "SO-100231");
        phone.Type(Fields(phone, ItemKind.Entry)[2], "Acme");
        var choices = new[] { "External", "Steelworks Ltd", "Sales office North", "Jana Novak", "In progress" };
        for (var i = 0; i < choices.Length; i++)
            phone.Pick(Fields(phone, ItemKind.Picker)[i], choices[i]);
        phone.Tap("Search");
        Assert.Equal(1, Rows<ECClaimShort>(phone));

        phone.Tap("CL-2024-0001");
        Assert.IsType<ECClaimDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        foreach (var shown in new[]
                 {
                     "In progress", "Scratched panel surface", "Warehouse Brno", "Estimated cost: 2,500.00", "Item No. 2, Roof panel MW 150",
                     "Transport | Panels not secured on the truck", "Train the loading crew on securing panels", "Replacement of 3 roof panels",
                     "Quality engineer", "Site visit with the customer", "damage_front.JPG", "delivery_note_8000077.PDF",
                 })
            Assert.Contains(shown, detail);

        // The next visit of the search shows the filters again.
        while (phone.CurrentPage is not MenuPage)
            phone.Back();
        phone.Screen();
        phone.Tap("Claim Search");
        var search = phone.Screen();
        // The search page is expected to render the kept values in this form: entries quoted after
        // "entry =", pickers after "picker =".
        foreach (var kept in new[] { "entry = \"CL-2024-0001\"", "entry = \"SO-100231\"", "entry = \"Acme\"" }
                     .Concat(choices.Select(c => $"picker = {c}")))
            Assert.Contains(kept, search);
        NoErrors(phone);
    }

    [Fact]
    public void ChangeStatus_ThroughThePopup_SavesIt_ShowsTheServersReasonForARefusal_AndWarnsOfALateSolution()
    {
        server.Restart();
        try
        {
            using var phone = ClaimSearch();
            // The partial number "CL-2024" lists both seeded claims, so either one can be opened
            // from the list.
            phone.Type(Fields(phone, ItemKind.Entry)[0], "CL-2024");
            phone.Tap("Search");

            // Without a root cause and an action the claim cannot be solved.
            phone.Tap("CL-2024-0002");
            phone.Tap("Change status");
            Assert.IsType<PopupECEditStatusPage>((phone.CurrentPage as CommunityToolkit.Maui.Views.PopupPage)?.Popup);
            phone.Pick(Fields(phone, ItemKind.Picker)[0], "Solved");
            phone.Tap("Save");
            Assert.Equal("A claim without a root cause and an action cannot be solved.", phone.PendingDialog?.Message);
            phone.Answer("ok");
            // After the refusal, the status shown stays New, because nothing was saved.
            Assert.Equal("New", Status(phone));

            // Solved 90 days after it was received: saved, with the warning of a late solution.
            phone.Back();
            phone.Tap("CL-2024-0001");
            // The notes collected up to here are taken and dropped, so the next TakeNotes is
            // checked on what came after Save.
            phone.TakeNotes();
            phone.Tap("Change status");
            phone.Pick(Fields(phone, ItemKind.Picker)[0], "Solved");
            phone.Tap("Save");
            // The late-solution warning is shown as a toast. The check needs both the 90 days and
            // the 30-day limit in the same note.
            Assert.Contains(phone.TakeNotes(), n => n.StartsWith("toast: Solving in Plant took 90 days") && n.Contains("more than 30"));
            Assert.Equal("Solved", Status(phone));

            // The list, refreshed from the server, shows both claims as they are now.
            phone.Back();
            // Both rows, for the solved claim and the refused one, must match what the server now
            // holds.
            var list = phone.Screen();
            Assert.Contains("Solved | E | CL-2024-0001", list);
            Assert.Contains("New | I | CL-2024-0002", list);
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ANewAndAnEditedAction_AreSavedAndShownInTheClaim()
    {
        server.Restart();
        try
        {
            using var phone = Claim("CL-2024-0002");
            New(phone, "New Action");
            Assert.IsType<ECActionEditPage>(phone.CurrentPage);
            var pickers = Fields(phone, ItemKind.Picker);
            phone.Pick(pickers[0], "Immediate action");
            // The first and third pickers are set; the second is left as the page fills it.
            phone.Pick(pickers[2], "Martin Benes");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Repaint the edges");
            // The date field is found by its format hint. The date is written with the invariant
            // culture, so the typed text does not depend on the machine's culture.
            phone.Type(phone.Items.First(i => i.Text.Contains("yyyy-MM-dd")), DateTime.Today.AddDays(7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00");
            phone.Tap("Save");
            Assert.IsType<ECActionDetailPage>(phone.CurrentPage);
            phone.Back();
            Assert.Contains("Immediate action", phone.Screen());
            Assert.Contains("Repaint the edges | Martin Benes", phone.Screen());

            phone.Tap("Repaint the edges");
            TapExactly(phone, "button Edit");
            Assert.IsType<ECActionEditPage>(phone.CurrentPage);
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Replace the panels");
            phone.Tap("Save");
            Assert.IsType<ECActionDetailPage>(phone.CurrentPage);
            Assert.Contains("Replace the panels", phone.Screen());

            // Cancel leaves the action as it was saved.
            TapExactly(phone, "button Edit");
            // Both a picker and the editor are changed before Cancel. After Cancel the edit page
            // must open again with the saved person and text.
            phone.Pick(Fields(phone, ItemKind.Picker)[2], "Jana Novak");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Never saved");
            phone.Tap("Cancel");
            Assert.IsType<ECActionDetailPage>(phone.CurrentPage);
            TapExactly(phone, "button Edit");
            var edit = phone.Screen();
            // The third picker's text must start with the saved person, Martin Benes, not the Jana
            // Novak picked before Cancel.
            Assert.StartsWith("picker = Martin Benes", Fields(phone, ItemKind.Picker)[2].Text);
            Assert.DoesNotContain("Never saved", edit);
            phone.Tap("Cancel");
            phone.Back();
            Assert.Contains("Replace the panels | Martin Benes", phone.Screen());

            // Reopening through the list shows the action as the server holds it: the edit
            // replaced the first text, so the old text must be gone.
            Reopen(phone, "CL-2024-0002");
            var claim = phone.Screen();
            Assert.Contains("Immediate action", claim);
            Assert.Contains("Replace the panels | Martin Benes", claim);
            Assert.DoesNotContain("Repaint the edges", claim);
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ANewAndAnEditedRootCause_AreSavedAndShownInTheClaim()
    {
        server.Restart();
        try
        {
            using var phone = Claim("CL-2024-0002");
            New(phone, "New Root Cause");
            Assert.IsType<ECRootCauseEditPage>(phone.CurrentPage);
            phone.Pick(Fields(phone, ItemKind.Picker)[0], "Machine");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Worn rollers");
            phone.Tap("Save");
            Assert.IsType<ECRootCauseDetailPage>(phone.CurrentPage);
            phone.Back();
            Assert.Contains("Machine | Worn rollers", phone.Screen());

            phone.Tap("Worn rollers");
            TapExactly(phone, "button Edit");
            Assert.IsType<ECRootCauseEditPage>(phone.CurrentPage);
            phone.Pick(Fields(phone, ItemKind.Picker)[0], "Method");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Rollers not checked");
            phone.Tap("Save");
            Assert.IsType<ECRootCauseDetailPage>(phone.CurrentPage);
            phone.Back();
            Assert.Contains("Method | Rollers not checked", phone.Screen());

            // After the reload only the edited root cause is shown; the text from before the edit
            // must not come back.
            Reopen(phone, "CL-2024-0002");
            var claim = phone.Screen();
            Assert.Contains("Method | Rollers not checked", claim);
            Assert.DoesNotContain("Worn rollers", claim);
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ANewAndAnEditedCommunication_AreSavedAndShownInTheClaim()
    {
        server.Restart();
        try
        {
            using var phone = Claim("CL-2024-0002");
            New(phone, "New Communication");
            Assert.IsType<ECCommunicationEditPage>(phone.CurrentPage);
            phone.Render();
            // The time is typed as year-month-day with hours and minutes for yesterday. The list
            // then shows it as day.month.year, built the same way in stamp.
            phone.Type(phone.Items.First(i => i.Text.Contains("yyyy-MM-dd")), DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 10:30");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Call with the site manager");
            phone.Tap("Save");
            Assert.IsType<ECCommunicationDetailPage>(phone.CurrentPage);
            phone.Back();
            var stamp = DateTime.Today.AddDays(-1).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + " 10:30";
            Assert.Contains($"{stamp} | Call with the site manager", phone.Screen());

            phone.Tap("Call with the site manager");
            TapExactly(phone, "button Edit");
            Assert.IsType<ECCommunicationEditPage>(phone.CurrentPage);
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Call with the site manager and the architect");
            phone.Tap("Save");
            Assert.IsType<ECCommunicationDetailPage>(phone.CurrentPage);
            phone.Back();
            Assert.Contains($"{stamp} | Call with the site manager and the architect", phone.Screen());

            Reopen(phone, "CL-2024-0002");
            Assert.Contains($"{stamp} | Call with the site manager and the architect", phone.Screen());
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ANewRequest_EditedWithRelatedObjectsAndPersonsToBeInformed_ShowsItsAuthorizingPersonsAndTheirHistory()
    {
        server.Restart();
        try
        {
            using var phone = Claim("CL-2024-0002");
            New(phone, "New Request");
            Assert.IsType<ECRequestEditPage>(phone.CurrentPage);
            phone.Pick(Fields(phone, ItemKind.Picker)[0], "Other");
            // The amount typed as 120 must later show as 120.00 on the request's detail.
            phone.Type(Fields(phone, ItemKind.Entry)[0], "120");
            phone.Type(Fields(phone, ItemKind.Editor)[0], "Sample panels for the customer");
            phone.Tap("Save");
            Assert.IsType<ECRequestDetailPage>(phone.CurrentPage);
            Assert.Contains("Sample panels for the customer", phone.Screen());

            TapExactly(phone, "button Edit");
            Assert.IsType<ECRequestEditPage>(phone.CurrentPage);
            foreach (var relatedObject in new[] { "DN Delivery note 8000077", "INV Invoice 9000123" })
            {
                // Each tap opens a dialog that is answered with the related object's name. The
                // invoice is deleted again, so only the delivery note must be saved.
                phone.Tap("Add related object");
                phone.Answer(relatedObject);
            }
            phone.Tap(Delete<ECRelatedObject>(phone, o => o.Name == "Invoice 9000123"));
            foreach (var (part, person) in new[] { ("Eva", "Eva Kralova"), ("Lukas", "Lukas Dvorak") })
            {
                // Adding a person takes two answers: first the typed part of the name, then the
                // person chosen from the matches. Lukas Dvorak is deleted again afterwards.
                phone.Tap("Add person to be informed");
                phone.Answer(part);
                phone.Answer(person);
            }
            phone.Tap(Delete<ECRelatedPerson>(phone, p => p.PersonName == "Lukas Dvorak"));
            phone.Tap("Generate authorizing persons");
            // Generating authorizing persons must ask this question first. Save is tapped only
            // after the answer yes.
            Assert.Equal("Do you want to generate authorizing persons and send request approval?", phone.PendingDialog?.Message);
            phone.Answer("yes");
            phone.Tap("Save");

            Assert.IsType<ECRequestDetailPage>(phone.CurrentPage);
            var request = phone.Screen();
            // Petr Svoboda and Maria Keller are expected as generated authorizing persons, next to
            // the one person kept to be informed.
            foreach (var shown in new[] { "Other", "Waiting for approval", "120.00", "Delivery note 8000077", "Eva Kralova", "Petr Svoboda", "Maria Keller" })
                Assert.Contains(shown, request);
            Assert.DoesNotContain("Invoice 9000123", request);
            Assert.DoesNotContain("Lukas Dvorak", request);

            phone.Tap("Maria Keller");
            Assert.IsType<ECAuthHistoryPage>(phone.CurrentPage);
            Assert.Contains("Administrator | Request sent for approval", phone.Screen());
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void AnOrderRowAnActionARootCauseAndACommunication_OpenTheirDetailPages()
    {
        using var phone = Claim("CL-2024-0001");
        // Each entry names the text to tap, the page it must open and a text that page must show.
        var details = new (string Row, Type Page, string Shows)[]
        {
            ("Item No. 1", typeof(ECOrderRowDetailPage), "C-55102, C-55103"),
            ("Switch to the 80 micron", typeof(ECActionDetailPage), "Checked on line 2"),
            ("Protective foil too thin", typeof(ECRootCauseDetailPage), "\"Material\""),
            ("Site visit with the customer", typeof(ECCommunicationDetailPage), "Lukas Dvorak"),
        };
        foreach (var (row, page, shows) in details)
        {
            phone.Screen();
            phone.Tap(row);
            // The row is paired with the page type, so a wrong page names the row in the failure
            // message.
            Assert.Equal((row, page), (row, phone.CurrentPage?.GetType()));
            Assert.Contains(shows, phone.Screen());
            phone.Back();
            Assert.IsType<ECClaimDetailPage>(phone.CurrentPage);
        }
        NoErrors(phone);
    }
}
