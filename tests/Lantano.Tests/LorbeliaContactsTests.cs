/*
 * Drives the contacts screens as a user would. Each test boots a phone, logs in as admin,
 * dismisses any start-up dialogs and opens Contact Search. It then taps, types and picks on screen
 * items and asserts on page types, screen text, counted rows, and the notes left by the dialer,
 * SMS and mail actions. The lookup helpers call Render before reading phone.Items, so they search
 * the page as it now stands. The tests cover filters kept across visits, paging by 50 rows, moving
 * between company and person details, contact actions with and without numbers, and searches that
 * match nothing.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Maui.Controls;

namespace Lantano.Tests;

/// <summary>LORBELIA's contacts jobs, from the menu in the device stand-in.</summary>
[Collection("apps")]
public class LorbeliaContactsTests(ServerFixture server)
{
    /// <summary>
    /// Logging in can raise several dialogs, so "ok" is answered until none is pending. Screen is
    /// called before Tap here, as throughout these tests, so the tap searches the menu's current
    /// items. The caller disposes of the returned phone.
    /// </summary>
    Phone ContactSearch()
    {
        var phone = Phones.Boot(AppProfile.Lorbelia);
        phone.LogIn(server.Lorbelia, "admin", "admin");
        while (phone.PendingDialog is not null)
            phone.Answer("ok");
        phone.Screen();
        phone.Tap("Contact Search");
        Assert.IsType<ContactSearchPage>(phone.CurrentPage);
        return phone;
    }

    /// <summary>The n-th entry of the page (the clear buttons shift the numbers).</summary>
    static ScreenItem Entry(Phone phone, int n)
    {
        phone.Render();
        // The index is zero-based and counts only entries. ElementAt throws if the page has fewer
        // than n + 1 of them.
        return phone.Items.Where(i => i.Kind == ItemKind.Entry).ElementAt(n);
    }

    static ScreenItem Country(Phone phone)
    {
        phone.Render();
        // Single throws unless the page shows exactly one picker, which is the country picker.
        return phone.Items.Single(i => i.Kind == ItemKind.Picker);
    }

    static int Rows<T>(Phone phone)
    {
        phone.Render();
        // A row is identified by its RowItem, or else by its element's BindingContext. OfType<T>
        // drops items bound to anything else, and Distinct counts several items of one row once,
        // so a row shown as a label and an image counts as 1.
        return phone.Run(() => phone.Items.Select(i => i.RowItem ?? (i.Element as BindableObject)?.BindingContext).OfType<T>().Distinct().Count());
    }

    static void NoErrors(Phone phone)
    {
        // Both parts must hold: no dialog is left open, and nothing is recorded in phone.Errors.
        Assert.Null(phone.PendingDialog);
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void CompanySearch_KeepsItsFilters_PagesTheList_AndOpensACompanyWithItsPersonsTaxRegistrationsAndQuotations()
    {
        using var phone = ContactSearch();
        phone.Screen();
        phone.Tap("Company");
        // Clear comes first because the search page restores the filters of the last search, as
        // this test checks below.
        phone.Tap("Clear");
        phone.Type(Entry(phone, 0), "100001");
        phone.Type(Entry(phone, 1), "Alpha");
        phone.Type(Entry(phone, 2), "s.r.o.");
        phone.Type(Entry(phone, 3), "Praha");
        phone.Pick(Country(phone), "Czech Republic");
        phone.Tap("Search");
        Assert.IsType<CompanyListPage>(phone.CurrentPage);
        // Only one seeded company matches all five filters together.
        Assert.Equal(1, Rows<CompanyShort>(phone));

        phone.Tap("Alpha Building");
        Assert.IsType<CompanyDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        foreach (var shown in new[] { "Alpha Building s.r.o.", "Ing. Jan Novák", "Eva Svobodová", "VAT, CZ12345678", "Company ID, 12345678", "QT-2024-0001" })
            Assert.Contains(shown, detail);

        // The next visit of the search shows the filters again.
        phone.Back();
        // The three Backs go from the company detail to the company list, then to the search page,
        // then to the menu.
        phone.Back();
        phone.Back();
        Assert.IsType<MenuPage>(phone.CurrentPage);
        phone.Screen();
        phone.Tap("Contact Search");
        var search = phone.Screen();
        foreach (var kept in new[] { "entry = \"100001\"", "entry = \"Alpha\"", "entry = \"s.r.o.\"", "entry = \"Praha\"", "picker = Czech Republic" })
            Assert.Contains(kept, search);

        // 56 Czech companies: a page of 50, then the rest at the end of the list, and nothing more.
        phone.Tap("Clear");
        phone.Pick(Country(phone), "Czech Republic");
        phone.Tap("Search");
        Assert.Equal(50, Rows<CompanyShort>(phone));
        phone.Tap("load more");
        Assert.Equal(56, Rows<CompanyShort>(phone));
        phone.Tap("load more");
        Assert.Equal(56, Rows<CompanyShort>(phone));
        // The second "load more" at the end of the list must also raise no dialog or error.
        NoErrors(phone);
    }

    [Fact]
    public void PersonSearch_ListsThePersons_WhoseDetailOpensARelatedCompany_WhosePersonOpensAgain()
    {
        using var phone = ContactSearch();
        phone.Screen();
        phone.Tap("Person");
        phone.Tap("Clear");
        // Index 2 of the person search's entries is the field that takes the name typed here.
        phone.Type(Entry(phone, 2), "Novák");
        phone.Tap("Search");
        Assert.IsType<PersonListPage>(phone.CurrentPage);
        Assert.Equal(1, Rows<PersonShort>(phone));

        // The list row shows the surname before the first name, while the detail shows the full
        // name with a title.
        phone.Tap("Novák Jan");
        Assert.IsType<PersonDetailPage>(phone.CurrentPage);
        var person = phone.Screen();
        Assert.Contains("Ing. Jan Novák", person);
        Assert.Contains("Alpha Building", person);

        // A related company on the person's detail opens a company detail, and a person there
        // opens a person detail again, covering navigation both ways.
        phone.Tap("Beta Insulations");
        Assert.IsType<CompanyDetailPage>(phone.CurrentPage);
        Assert.Contains("Beta Insulations GmbH", phone.Screen());

        phone.Tap("Klaus Weber");
        Assert.IsType<PersonDetailPage>(phone.CurrentPage);
        Assert.Contains("Managing director", phone.Screen());
        NoErrors(phone);
    }

    [Fact]
    public void CallSmsAndEmail_FromACompanyAndAPerson_ReachTheDialerSmsAndMail_WithWhatIsShown()
    {
        using var phone = ContactSearch();
        phone.Screen();
        phone.Tap("Company");
        phone.Tap("Clear");
        phone.Type(Entry(phone, 1), "Alpha");
        phone.Tap("Search");
        phone.Tap("Alpha Building");
        // Notes collected so far are discarded, so the assertion below sees only the three taps'
        // notes, in tap order.
        phone.TakeNotes();

        phone.Tap("Call");
        phone.Tap("SMS");
        phone.Tap("E-mail");
        Assert.Equal(
        [
            "dialer opened: +420 221 000 111",
            "SMS composed: to +420 221 000 111; body \"\"",
            "e-mail composed: to office@alpha-building.cz; subject \"\"; body \"\"",
        ], phone.TakeNotes());

        // The person: the phone and the mobile each have their call; SMS goes to the mobile.
        phone.Tap("Jan Novák");
        Assert.IsType<PersonDetailPage>(phone.CurrentPage);
        phone.Screen();
        // The person's detail has two buttons whose text ends with "Call": the phone number first
        // and the mobile second, as the expected notes show.
        var calls = phone.Items.Where(i => i.Text.EndsWith("Call")).ToList();
        phone.Tap(calls[0]);
        phone.Tap(calls[1]);
        phone.Tap("SMS");
        phone.Tap("E-mail");
        Assert.Equal(
        [
            "dialer opened: +420 221 000 112",
            "dialer opened: +420 602 111 222",
            "SMS composed: to +420 602 111 222; body \"\"",
            "e-mail composed: to jan.novak@alpha-building.cz; subject \"\"; body \"\"",
        ], phone.TakeNotes());
        NoErrors(phone);
    }

    [Fact]
    public void CallSmsAndEmail_WithNoNumberOrAddress_DoNothing_OnACompanyOrAPerson()
    {
        using var phone = ContactSearch();
        phone.Screen();
        phone.Tap("Company");
        phone.Tap("Clear");
        phone.Type(Entry(phone, 1), "Delta");
        phone.Tap("Search");
        phone.Tap("Delta Stavby");
        // Notes are discarded again so that Assert.Empty judges only these taps.
        phone.TakeNotes();

        phone.Tap("Call");
        phone.Tap("SMS");
        phone.Tap("E-mail");
        Assert.Empty(phone.TakeNotes());

        phone.Tap("Peter Kov");
        Assert.IsType<PersonDetailPage>(phone.CurrentPage);
        phone.Screen();
        // Every button on the detail is tapped. ToList fixes the set of buttons before any tap,
        // and no tap may leave a note, since this person has no number or address.
        foreach (var item in phone.Items.Where(i => i.Kind == ItemKind.Button).ToList())
            phone.Tap(item);
        Assert.Empty(phone.TakeNotes());
        NoErrors(phone);
    }

    [Fact]
    public void ASearchThatMatchesNothing_ShowsAnEmptyList_NotAnError()
    {
        using var phone = ContactSearch();
        phone.Screen();
        phone.Tap("Company");
        phone.Tap("Clear");
        phone.Type(Entry(phone, 1), "No such company");
        phone.Tap("Search");
        Assert.IsType<CompanyListPage>(phone.CurrentPage);
        // The empty company list must count zero rows and raise no dialog or error.
        Assert.Equal(0, Rows<CompanyShort>(phone));
        NoErrors(phone);

        // Back returns from the company list to the search page, where the person tab is then
        // chosen.
        phone.Back();
        phone.Screen();
        phone.Tap("Person");
        phone.Tap("Clear");
        phone.Type(Entry(phone, 2), "Nobody");
        phone.Tap("Search");
        Assert.IsType<PersonListPage>(phone.CurrentPage);
        Assert.Equal(0, Rows<PersonShort>(phone));
        NoErrors(phone);
    }
}
