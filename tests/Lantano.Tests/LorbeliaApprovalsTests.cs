/*
 * LORBELIA's approval lists are driven through the phone: each test restarts the server, boots a
 * phone, logs in as admin and opens one menu entry, then counts rows, opens details and decides on
 * requests. Counting goes through Rows, which reads the objects bound to the screen items. A
 * decision always runs the same way: tap the button, check the question, answer yes, then check
 * that approve and reject are disabled. Because decisions change the server's data, Open and
 * Dispose both restart the server.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;
using Microsoft.Maui.Controls;

namespace Lantano.Tests;

/// <summary>LORBELIA's approval jobs: claim requests, documents and prices, from the menu in
/// the device stand-in. Each decides on the seeded requests, so each starts on a fresh database and
/// leaves a fresh one behind.</summary>
[Collection("apps")]
public class LorbeliaApprovalsTests(ServerFixture server) : IDisposable
{
    /// <summary>
    /// Restarting after the class as well keeps the requests this class decided from reaching later
    /// tests in the "apps" collection.
    /// </summary>
    public void Dispose() => server.Restart();

    Phone Open(string entry)
    {
        // Restarting before each test gives every test the same seeded requests, whichever test
        // ran before it.
        server.Restart();
        var phone = Phones.Boot(AppProfile.Lorbelia);
        phone.LogIn(server.Lorbelia, "admin", "admin");
        // Every dialog that follows the login is answered "ok" until none is left, so the menu can
        // be tapped.
        while (phone.PendingDialog is not null)
            phone.Answer("ok");
        // The menu is rendered first, as the other helpers do before they look up items.
        phone.Screen();
        phone.Tap(entry);
        return phone;
    }

    /// <summary>
    /// Several screen items of one row carry the same bound object, so Distinct makes the count one
    /// per row; items bound to other types are left out by OfType.
    /// </summary>
    static int Rows<T>(Phone phone)
    {
        phone.Render();
        // A row's object is taken from RowItem when set and otherwise from the element's
        // BindingContext, read inside phone.Run.
        return phone.Run(() => phone.Items.Select(i => i.RowItem ?? (i.Element as BindableObject)?.BindingContext).OfType<T>().Distinct().Count());
    }

    static void TapButton(Phone phone, string text)
    {
        phone.Render();
        // Single throws when there is no matching button or more than one, so this also checks
        // that the page shows exactly one such button.
        phone.Tap(phone.Items.Single(i => i.Kind == ItemKind.Button && i.Text == "button " + text));
    }

    /// <summary>Reject with an empty reason is refused with the message, before any question.</summary>
    static void RejectWithoutReason(Phone phone)
    {
        TapButton(phone, "Reject");
        Assert.Equal("Reason of Rejection must be provided.", phone.PendingDialog?.Message);
        phone.Answer("ok");
        Assert.Null(phone.PendingDialog);
    }

    /// <summary>After the question, the decision is made: approve and reject are no longer offered
    /// (disabled, as the detail shows a request that waits no more).</summary>
    static void Decide(Phone phone, string button, string question)
    {
        TapButton(phone, button);
        Assert.Equal(question, phone.PendingDialog?.Message);
        phone.Answer("yes");
        Assert.Null(phone.PendingDialog);
        phone.Render();
        // Every button whose text starts with Approve or Reject is checked, so a second decision
        // button left enabled also fails, with its text in the message.
        foreach (var decision in phone.Items.Where(i => i.Text.StartsWith("button Approve") || i.Text.StartsWith("button Reject")))
            Assert.False(phone.Run(() => ((VisualElement)decision.Element).IsEnabled), $"{decision.Text} is still offered");
    }

    static void Reject(Phone phone, string reason)
    {
        phone.Render();
        // Single expects exactly one editor on the detail page; the reason typed there is the one
        // that Reject then sends.
        phone.Type(phone.Items.Single(i => i.Kind == ItemKind.Editor), reason);
        Decide(phone, "Reject", "Are you sure to Reject Request?");
    }

    static void Approve(Phone phone) => Decide(phone, "Approve", "Are you sure to Approve Request?");

    [Fact]
    public void ClaimApprove_ApprovesAfterTheQuestion_RejectsOnlyWithAReason_AndReloadsTheList_AndOpensAPersonsHistory()
    {
        using var phone = Open("Claim Approve");
        Assert.IsType<ECApproveListPage>(phone.CurrentPage);
        // Two claim requests are seeded. After the approval one is left, and after the rejection
        // none.
        Assert.Equal(2, Rows<ECApproveShort>(phone));

        phone.Tap("CL-2024-0002");
        Assert.IsType<ECApproveDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        Assert.Contains("Credit note for the wrong colour", detail);
        Assert.Contains("Approve Pending", detail);

        phone.Tap("Administrator");
        Assert.IsType<ECAuthHistoryPage>(phone.CurrentPage);
        Assert.Contains("Request sent for approval", phone.Screen());
        phone.Back();

        RejectWithoutReason(phone);
        Approve(phone);
        Assert.Contains("Approved", phone.Screen());
        phone.Back();
        Assert.IsType<ECApproveListPage>(phone.CurrentPage);
        Assert.DoesNotContain("CL-2024-0002", phone.Screen());
        Assert.Equal(1, Rows<ECApproveShort>(phone));

        phone.Tap("CL-2024-0001");
        Reject(phone, "Supplier pays");
        Assert.Contains("Rejected", phone.Screen());
        phone.Back();
        Assert.Equal(0, Rows<ECApproveShort>(phone));
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void DocumentApproval_PagesTheList_ShowsRowsOldRequestsAndPersonsWithHistory_OpensTheCompany_AndDecides()
    {
        using var phone = Open("Document Approval");
        Assert.IsType<DAAuthorizingRequestListPage>(phone.CurrentPage);
        // A page holds 20 requests, and one load more brings the list to the 25 seeded.
        Assert.Equal(20, Rows<DAAuthorizingRequestShort>(phone));
        phone.Tap("load more");
        Assert.Equal(25, Rows<DAAuthorizingRequestShort>(phone));

        phone.Tap("CN-9100001");
        Assert.IsType<DAAuthorizingRequestDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        foreach (var row in new[] { "WP-PU100-9002", "RP-MW150-9006", "SRV-TRANSPORT" })
            Assert.Contains(row, detail);

        phone.Tap("Approval Status: Rejected");
        Assert.IsType<DAApprovalRequestDetailPage>(phone.CurrentPage);
        Assert.Contains("Full refund of the damaged panels", phone.Screen());
        phone.Back();

        phone.Tap("Petr Svoboda");
        Assert.IsType<DAAuthHistoryPage>(phone.CurrentPage);
        Assert.Contains("Approved: Agreed with the customer", phone.Screen());
        phone.Back();

        phone.Tap("Business Partner: Alpha Building");
        Assert.IsType<CompanyDetailPage>(phone.CurrentPage);
        Assert.Contains("Alpha Building s.r.o.", phone.Screen());
        phone.Back();

        RejectWithoutReason(phone);
        Approve(phone);
        Assert.Contains("Approved", phone.Screen());
        phone.Back();
        Assert.IsType<DAAuthorizingRequestListPage>(phone.CurrentPage);
        Assert.DoesNotContain("CN-9100001", phone.Screen());

        phone.Tap("CN-9100002");
        Reject(phone, "Not returned yet");
        Assert.Contains("Rejected", phone.Screen());
        phone.Back();
        Assert.DoesNotContain("CN-9100002", phone.Screen());
        phone.Tap("load more");
        // After the two decisions, loading more counts 23 rows: the 25 seen before minus the
        // approved and the rejected request.
        Assert.Equal(23, Rows<DAAuthorizingRequestShort>(phone));
        Assert.Empty(phone.Errors);
    }

    [Fact]
    public void PriceApproval_PagesTheList_ShowsPricesAndHistory_OpensCompanyAndProject_AndDecides()
    {
        using var phone = Open("Price Approve");
        Assert.IsType<PAPriceApproveListPage>(phone.CurrentPage);
        Assert.Equal(20, Rows<PAPriceApproveShort>(phone));

        // A page that fails to load shows the error and is asked for again on the next load.
        server.App.StopAsync().GetAwaiter().GetResult();
        // The server is stopped here, so this load fails and must show the call error as a dialog.
        phone.Tap("load more");
        Assert.StartsWith("Error: Call failed.", phone.DialogText());
        phone.Answer("ok");
        // The restart gives a fresh database, so the next load more can again bring the list to
        // 25.
        server.Restart();
        phone.Tap("load more");
        Assert.Equal(25, Rows<PAPriceApproveShort>(phone));

        phone.Tap("QT-2024-0101/10");
        Assert.IsType<PAPriceApproveDetailPage>(phone.CurrentPage);
        var detail = phone.Screen();
        foreach (var price in new[] { "PL01 | List price | 41.00 EUR", "FL01 | Floor price", "CP01 | Real cost" })
            Assert.Contains(price, detail);

        phone.Tap("Approval history");
        Assert.IsType<PAApproveHistoryPage>(phone.CurrentPage);
        Assert.Contains("Approval requested: Competitor offers 36 EUR", phone.Screen());
        phone.Back();

        phone.Tap("Customer: Alpha Building");
        Assert.IsType<CompanyDetailPage>(phone.CurrentPage);
        phone.Back();
        phone.Tap("Project: Logistics Centre Praha East");
        Assert.IsType<ProjectDetailPage>(phone.CurrentPage);
        phone.Back();

        RejectWithoutReason(phone);
        Approve(phone);
        phone.Back();
        Assert.IsType<PAPriceApproveListPage>(phone.CurrentPage);
        Assert.DoesNotContain("QT-2024-0101/10", phone.Screen());

        phone.Tap("QT-2024-0102/10");
        Reject(phone, "Below the floor price");
        phone.Back();
        Assert.DoesNotContain("QT-2024-0102/10", phone.Screen());
        phone.Tap("load more");
        Assert.Equal(23, Rows<PAPriceApproveShort>(phone));
        Assert.Empty(phone.Errors);
    }
}
