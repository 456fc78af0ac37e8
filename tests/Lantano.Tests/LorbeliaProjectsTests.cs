/*
 * Drives the projects, quotations and report printing screens end to end through a Phone: each
 * test starts logged in at the menu, taps entries, fills fields found by their placeholder text
 * and asserts on the page type, the rendered text and, for edits, what the server returns
 * afterwards. The helpers render again before looking items up, because item numbers and the item
 * list change from one render to the next. Tests that change quotations restart the server before
 * they start and again in a finally block, so their edits don't carry over into other tests. The
 * read-only tests rely on the data being as it is after such a restart.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace Lantano.Tests;

/// <summary>LORBELIA's projects, quotations and report printing jobs, from the menu in the device stand-in.</summary>
[Collection("apps")]
public class LorbeliaProjectsTests(ServerFixture server)
{
    /// <summary>
    /// Ids of the two quotations, used where a test talks to the REST client directly or checks the
    /// ID parameter written into a printed PDF.
    /// </summary>
    static readonly Guid QT2024_0001 = Guid.Parse("d7000000-0000-0000-0020-000000000001");
    static readonly Guid QT2024_0002 = Guid.Parse("d7000000-0000-0000-0020-000000000002");

    Phone Open(string menuEntry, string user = "admin")
    {
        // Starts with a stored user. Screen renders the menu so that Tap can find the entry by its
        // text on a current render.
        var phone = LorbeliaUser.AtTheMenu(user);
        phone.Screen();
        phone.Tap(menuEntry);
        return phone;
    }

    /// <summary>The quotation's detail page, reached through the quotation search by its number.</summary>
    Phone Quotation(string docNo, string user = "admin")
    {
        // Only the number filter is set, so the list holds the searched quotation. Tapping its
        // number opens the detail, and the type check makes a failed search fail here rather than
        // later in the caller.
        var phone = Open("Quotation Search", user);
        phone.Type(Field(phone, ItemKind.Entry, "Quotation number"), docNo);
        phone.Tap("Search");
        phone.Tap(docNo);
        Assert.IsType<QuotationDetailPage>(phone.CurrentPage);
        return phone;
    }

    /// <summary>The entry or picker of a search page by its title (placeholder).</summary>
    static ScreenItem Field(Phone phone, ItemKind kind, string title)
    {
        // Renders first so Items matches the current page. An item's text carries the placeholder
        // in double quotes, which is why the title is matched inside quotes. First throws if no
        // such field is shown.
        phone.Render();
        return phone.Items.First(i => i.Kind == kind && i.Text.Contains($"\"{title}\""));
    }

    static int Rows<T>(Phone phone)
    {
        phone.Render();
        // Each row item yields its RowItem or, failing that, its element's BindingContext. Several
        // items of one row share one context, so Distinct makes the count one per row: 50 after
        // the first project search, 61 after "load more". Runs inside phone.Run because it reads
        // element properties.
        return phone.Run(() => phone.Items.Select(i => i.RowItem ?? (i.Element as BindableObject)?.BindingContext).OfType<T>().Distinct().Count());
    }

    /// <summary>The quotation's n-th edit: 0 status, 1 issue date, 2 valid until, 3 follow-up date, 4 est. delivery, 5 key quotation.</summary>
    static void Edit(Phone phone, int n)
    {
        phone.Render();
        // Edit buttons are counted in screen order, so n depends on the order of the detail page's
        // edit items. The second Render lets the caller find the popup's own items.
        phone.Tap(phone.Items.Where(i => i.Text == "tap: Edit").ElementAt(n));
        Assert.IsType<PopupEditQuotationPage>(Popup(phone));
        phone.Render();
    }

    static ScreenItem DateEntry(Phone phone)
    {
        phone.Render();
        // The date entry is recognised by the format shown in its placeholder. First takes the
        // first such entry.
        return phone.Items.First(i => i.Text.Contains("yyyy-MM-dd"));
    }

    /// <summary>
    /// Formatted inside phone.Run with the "d" short date pattern, so the text uses the same
    /// culture as the app's screen and can be compared with Shown.
    /// </summary>
    static string Date(Phone phone, DateTime date) => phone.Run(() => date.ToString("d"));

    /// <summary>
    /// Text for typing into a date entry: year-month-day in the invariant culture, followed by "
    /// 00:00" for midnight.
    /// </summary>
    static string Iso(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00";

    /// <summary>What the screen shows under the label (the next line, without an item number).</summary>
    static string Shown(Phone phone, string label)
    {
        // Each line is trimmed and loses a leading "[n] " item number, so a label matches exactly.
        // For a label followed by "[12] Won", the result is "Won".
        var lines = phone.Screen().Split('\n').Select(l => Regex.Replace(l.Trim(), @"^\[\d+\] ", "")).ToList();
        // A missing label returns "(no …)" so the failed assertion shows which label was absent. A
        // label on the last line has no next line, and indexing past it throws.
        var at = lines.IndexOf(label);
        return at < 0 ? $"(no {label})" : lines[at + 1];
    }

    static void NoErrors(Phone phone)
    {
        // A test ends clean only if no dialog is waiting and the phone has recorded no errors.
        Assert.Null(phone.PendingDialog);
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void ProjectSearch_PagesTheList_AndByEveryFilter_FindsTheProject_WhoseDetailOpensItsProductsAndQuotations()
    {
        using var phone = Open("Project Search");
        Assert.IsType<ProjectSearchPage>(phone.CurrentPage);
        // Without filters: 61 projects, a page of 50, then the rest.
        phone.Tap("Search");
        Assert.IsType<ProjectListPage>(phone.CurrentPage);
        Assert.Equal(50, Rows<ProjectShort>(phone));
        phone.Tap("load more");
        Assert.Equal(61, Rows<ProjectShort>(phone));
        // Back to the search page to run the filtered search.
        phone.Back();

        // Every filter is set together, and the combination leaves exactly one project.
        phone.Type(Field(phone, ItemKind.Entry, "Project code"), "P-24");
        phone.Type(Field(phone, ItemKind.Entry, "Project name"), "Praha");
        phone.Pick(Field(phone, ItemKind.Picker, "Territory"), "Bohemia");
        // The territory narrows the salesmen and specifiers to its own.
        Assert.DoesNotContain("Markus Schulz", Field(phone, ItemKind.Picker, "Salesman").Text);
        Assert.DoesNotContain("Planungsbüro Meier", Field(phone, ItemKind.Picker, "Specifier").Text);
        phone.Pick(Field(phone, ItemKind.Picker, "Salesman"), "Petr Černý");
        phone.Pick(Field(phone, ItemKind.Picker, "Specifier"), "Atelier Horák");
        phone.Pick(Field(phone, ItemKind.Picker, "Status"), "Planning");
        phone.Tap("Search");
        Assert.Equal(1, Rows<ProjectShort>(phone));

        phone.Tap("P-24-0001");
        Assert.IsType<ProjectDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        // The detail shows the project's related names and the counts and entries of its products
        // and quotations.
        foreach (var shown in new[] { "Logistics Centre Praha East", "Sales office North", "Panels North", "Atelier Horák", "Products (3)",
                     "Wall panel (PU 100)", "Fire wall", "Quotations (2)", "QT-2024-0001", "QT-2024-0002" })
            Assert.Contains(shown, detail);

        // Tapping a product opens its own detail page, which shows its remark text.
        phone.Tap("PU 100");
        Assert.IsType<ProjectProductDetailPage>(phone.CurrentPage);
        Assert.Contains("RAL 9002, hall A and B", phone.Screen());
        phone.Back();
        phone.Tap("QT-2024-0001");
        Assert.IsType<QuotationDetailPage>(phone.CurrentPage);
        Assert.Contains("ALPHA-PO-77", phone.Screen());
        NoErrors(phone);
    }

    [Fact]
    public void QuotationSearch_ByEveryFilter_FindsTheQuotation_WhoseDetailOpensItsRowsCompanyPersonAndProject()
    {
        using var phone = Open("Quotation Search");
        Assert.IsType<QuotationSearchPage>(phone.CurrentPage);
        // Typing into the customer filter narrows the customer picker's options, which the
        // picker's text then no longer lists.
        phone.Type(Field(phone, ItemKind.Entry, "Customer filter"), "Alpha");
        Assert.DoesNotContain("Beta Insulations", Field(phone, ItemKind.Picker, "Customer").Text);
        phone.Pick(Field(phone, ItemKind.Picker, "Customer"), "Alpha Building");
        phone.Pick(Field(phone, ItemKind.Picker, "Status"), "Offered");
        phone.Pick(Field(phone, ItemKind.Picker, "Project"), "P-24-0001 Logistics Centre Praha East");
        phone.Render();
        // The two date entries are the range's start and end: today and today plus 20 days.
        var dates = phone.Items.Where(i => i.Text.Contains("yyyy-MM-dd")).ToList();
        phone.Type(dates[0], Iso(DateTime.Today));
        phone.Type(dates[1], Iso(DateTime.Today.AddDays(20)));
        phone.Pick(Field(phone, ItemKind.Picker, "Branch"), "Sales office North");
        phone.Pick(Field(phone, ItemKind.Picker, "Division"), "Panels North");
        phone.Pick(Field(phone, ItemKind.Picker, "Territory"), "Bohemia");
        phone.Pick(Field(phone, ItemKind.Picker, "Salesman"), "Petr Černý");
        phone.Pick(Field(phone, ItemKind.Picker, "Key quotation"), "Key quotations");
        phone.Tap("Search");
        Assert.IsType<QuotationListPage>(phone.CurrentPage);
        Assert.Equal(1, Rows<QuotationShort>(phone));

        phone.Tap("QT-2024-0001");
        Assert.IsType<QuotationDetailPage>(phone.CurrentPage);
        // The contact person is not on the detail at first and only appears after the order
        // reference is tapped.
        Assert.DoesNotContain("Jan Novák", phone.Screen());
        phone.Tap("ALPHA-PO-77");
        var detail = phone.Screen();
        foreach (var shown in new[] { "Offered", "Jan Novák", "Martin Dvořák", "Crane on site", "240,185.40", "Rows (3)", "FL-SCREW-6" })
            Assert.Contains(shown, detail);

        // A row's detail shows its product code pattern. Afterwards, the company, the person and
        // the project are each opened from the quotation and left again with Back.
        phone.Tap("Line 10");
        Assert.IsType<QuotationRowDetailPage>(phone.CurrentPage);
        Assert.Contains("WP-PU###-####", phone.Screen());
        phone.Back();
        phone.Tap("Alpha Building");
        Assert.IsType<CompanyDetailPage>(phone.CurrentPage);
        Assert.Contains("Alpha Building s.r.o.", phone.Screen());
        phone.Back();
        phone.Tap("Jan Novák");
        Assert.IsType<PersonDetailPage>(phone.CurrentPage);
        Assert.Contains("Ing. Jan Novák", phone.Screen());
        phone.Back();
        phone.Tap("Logistics Centre Praha East");
        Assert.IsType<ProjectDetailPage>(phone.CurrentPage);
        Assert.Contains("P-24-0001", phone.Screen());
        NoErrors(phone);
    }

    [Fact]
    public void EachOfTheSixQuotationEdits_ChangesTheQuotationOnTheServer_AndCancelChangesNothing()
    {
        server.Restart();
        try
        {
            // Edits 0 to 5 run in order on one quotation, each saved before the next, so every
            // later popup opens on a reloaded quotation.
            using var phone = Quotation("QT-2024-0001");
            var today = DateTime.Today;

            Edit(phone, 0);
            phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), "Won");
            phone.Tap("Save");
            Edit(phone, 1);
            phone.Type(DateEntry(phone), Iso(today.AddDays(-5)));
            phone.Tap("Save");
            // The issue date keeps the validity of 30 days and moves the due date.
            Assert.Equal(Date(phone, today.AddDays(25)), Shown(phone, "Valid until"));
            // Valid until set to today plus 40 days. With the issue date at today minus 5, the
            // validity then reads 40 - (-5) = 45 days, as checked further down.
            Edit(phone, 2);
            phone.Type(DateEntry(phone), Iso(today.AddDays(40)));
            phone.Tap("Save");
            Edit(phone, 3);
            phone.Type(DateEntry(phone), Iso(today.AddDays(60)));
            phone.Tap("Save");
            Edit(phone, 4);
            // Four saves have reloaded the quotation; the picker still offers the 37 months once.
            Assert.Equal(37, phone.Run(() => ((Picker)phone.Items.First(i => i.Kind == ItemKind.Picker).Element).ItemsSource.Count));
            // Month in "MM/yy" form, seven months ahead, which is one of the options of the
            // 37-month picker.
            var month = today.AddMonths(7).ToString("MM") + "/" + today.AddMonths(7).ToString("yy");
            phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), month);
            phone.Tap("Save");
            Edit(phone, 5);
            // Toggling the switch clears the key-quotation flag, which the reopened detail shows
            // as an unchecked box.
            phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Switch));
            phone.Tap("Save");

            // Cancel: the status stays.
            Edit(phone, 0);
            phone.Pick(phone.Items.First(i => i.Kind == ItemKind.Picker), "Lost");
            phone.Tap("Cancel");
            NoErrors(phone);

            // The quotation as the server has it now, opened again from the list.
            phone.Back();
            phone.Tap("QT-2024-0001");
            // Every value read from here on comes from the freshly opened detail, so together they
            // show what each save stored on the server.
            Assert.Equal("Won", Shown(phone, "Status"));
            Assert.Equal(Date(phone, today.AddDays(-5)), Shown(phone, "Issue date"));
            Assert.Equal("45", Shown(phone, "Validity (days)"));
            Assert.Equal(Date(phone, today.AddDays(40)), Shown(phone, "Valid until"));
            Assert.Equal(Date(phone, today.AddDays(60)), Shown(phone, "Follow-up date"));
            Assert.Equal(month, Shown(phone, "Est. delivery"));
            Assert.Equal("check [ ] (disabled)", Shown(phone, "Key quotation"));
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void AnOpenQuotationsFollowUpDate_OutsideTheNext90Days_IsRefused_AndBlocksTheOtherDateEdits()
    {
        // No restart is needed, because each edit here is refused and nothing is stored.
        var today = DateTime.Today;
        using var phone = Quotation("QT-2024-0002");
        // The expected message is built inside phone.Run so its short dates use the app's culture.
        // The allowed range is today up to today plus 90 days.
        var range = phone.Run(() => $"Please set the Follow-up Date between {today.ToShortDateString()} and {today.AddDays(90).ToShortDateString()}.");

        Edit(phone, 3);
        // Today plus 91 days is one day past the range.
        phone.Type(DateEntry(phone), Iso(today.AddDays(91)));
        phone.Tap("Save");
        Assert.Equal(range, phone.PendingDialog?.Message);
        phone.Answer("ok");
        // The refused date is not stored, so the follow-up date still reads today plus 30 days.
        Assert.Equal(Date(phone, today.AddDays(30)), Shown(phone, "Follow-up date"));

        // QT-2024-0003 is open with a follow-up date in the past: its issue date, valid until and
        // estimated delivery ask for the follow-up date first, without the popup.
        phone.Back();
        // The second Back returns to the search page, where QT-2024-0003 is searched.
        phone.Back();
        phone.Screen();
        phone.Type(Field(phone, ItemKind.Entry, "Quotation number"), "QT-2024-0003");
        phone.Tap("Search");
        phone.Tap("QT-2024-0003");
        // Edits 1, 2 and 4 are the issue date, valid until and estimated delivery. For this
        // quotation each shows the range message at once and stays on the detail page instead of
        // opening the popup.
        foreach (var edit in new[] { 1, 2, 4 })
        {
            phone.Render();
            phone.Tap(phone.Items.Where(i => i.Text == "tap: Edit").ElementAt(edit));
            Assert.Equal(range, phone.PendingDialog?.Message);
            phone.Answer("ok");
            Assert.IsType<QuotationDetailPage>(phone.CurrentPage);
        }
        NoErrors(phone);
    }

    [Fact]
    public async Task AnEditAfterSomeoneElseChangedTheQuotation_IsRefused_AndTheDetailShowsTheirVersion()
    {
        server.Restart();
        try
        {
            using var phone = Quotation("QT-2024-0002");
            // Someone else sets the estimated delivery meanwhile.
            await phone.Services.GetRequiredService<IFABSRestApiClient>()
                .QuotationEdit(QT2024_0002, "thdEstDeliveryMonth", "11/29", DateTime.Today, null, false);

            Edit(phone, 5);
            phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Switch));
            phone.Tap("Save");
            // The key-quotation save is refused because the quotation changed after the page
            // loaded it.
            Assert.Equal("The record was changed by another user, please cancel the changes and try it again.", phone.PendingDialog?.Message);
            phone.Answer("ok");

            // After the refusal, the detail shows the other change, and the key flag is still off.
            Assert.Equal("11/29", Shown(phone, "Est. delivery"));
            Assert.Equal("check [ ] (disabled)", Shown(phone, "Key quotation"));
            // The server confirms that the refused toggle was not stored.
            var quotation = await phone.Services.GetRequiredService<IFABSRestApiClient>().QuotationGet(QT2024_0002);
            Assert.False(quotation.IsKeyQuotation);
            NoErrors(phone);
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void PrintFromAProjectAndAQuotation_MakesSavesAndOpensThePdfWithTheParameters_AndCancelPrintsNothing()
    {
        using var phone = Quotation("QT-2024-0001");
        // Clears earlier notes, so the following checks see only the notes the print makes.
        phone.TakeNotes();
        phone.Tap("Print");
        Assert.IsType<PopupReportParamsPage>(Popup(phone));
        phone.Render();
        // The first picker sets the language and the second the logo. Both values appear as
        // parameters in the PDF text.
        var pickers = phone.Items.Where(i => i.Kind == ItemKind.Picker).ToList();
        phone.Pick(pickers[0], "de");
        phone.Pick(pickers[1], "No logo");
        phone.Tap("Print");
        var pdf = Opened(phone, "QT-2024-0001.pdf");
        Assert.Contains("LORBELIA report: Quotation", pdf);
        Assert.Contains($"ID='{QT2024_0001}'", pdf);
        Assert.Contains("Lang='de'", pdf);
        Assert.Contains("Logo='No logo'", pdf);

        // Cancel: nothing is made or opened.
        phone.Tap("Print");
        phone.Tap("Cancel");
        // After Cancel no note was taken, so no file was made or opened.
        Assert.Empty(phone.TakeNotes());
        Assert.IsType<QuotationDetailPage>(phone.CurrentPage);

        phone.Tap("Logistics Centre Praha East");
        Assert.IsType<ProjectDetailPage>(phone.CurrentPage);
        phone.Tap("Print");
        Assert.IsType<PopupReportParamsPage>(Popup(phone));
        // The project is printed with the popup's default values, which give the "Project
        // overview" title.
        phone.Tap("Print");
        pdf = Opened(phone, "P-24-0001.pdf");
        Assert.Contains("LORBELIA report: ProjectOverview", pdf);
        Assert.Contains("Title='Project overview'", pdf);
        NoErrors(phone);
    }

    [Fact]
    public void AUserWhoMayNotMakePdfs_SeesNoPrintItem_OnAProjectOrAQuotation()
    {
        using var phone = Quotation("QT-2024-0001", "noprint");
        // For this user, neither detail page shows a Print item at all.
        Assert.DoesNotContain("Print", phone.Screen());
        phone.Tap("Logistics Centre Praha East");
        Assert.IsType<ProjectDetailPage>(phone.CurrentPage);
        Assert.DoesNotContain("Print", phone.Screen());
        NoErrors(phone);
    }

    /// <summary>The popup shown over the page.</summary>
    static object? Popup(Phone phone) => (phone.CurrentPage as PopupPage)?.Popup;

    /// <summary>The PDF that the launcher opened (its name ends with <paramref name="fileName"/>) as Latin-1 text.</summary>
    static string Opened(Phone phone, string fileName)
    {
        // Exactly one note may report an opened file. The path lies between the "opened file: "
        // prefix and the last " (", so "opened file: P (X)" gives P.
        var note = Assert.Single(phone.TakeNotes(), n => n.StartsWith("opened file: "));
        var path = note["opened file: ".Length..note.LastIndexOf(" (")];
        Assert.EndsWith(fileName, path);
        // The file must lie in the phone's cache folder under its data directory.
        Assert.StartsWith(Path.Combine(phone.DataDir, "cache"), path);
        // Latin-1 maps each byte to one character, so any PDF bytes can be searched as text.
        var text = Encoding.Latin1.GetString(File.ReadAllBytes(path));
        Assert.StartsWith("%PDF", text);
        return text;
    }
}

/// <summary>LORBELIA phones of a user who logged in earlier: they start at the menu.</summary>
static class LorbeliaUser
{
    public static Phone AtTheMenu(string user = "admin")
    {
        // Phones.LoggedIn boots with that user already stored, so the menu is the first page.
        var atMenu = Phones.LoggedIn(AppProfile.Lorbelia, user);
        Assert.IsType<MenuPage>(atMenu.CurrentPage);
        return atMenu;
    }
}
