/*
 * Tests the app's start: booting with or without a stored user, logging in, the menu and its
 * navigation, password changes, logout, locked and single-right users, and the notification id
 * popup. Most tests boot a phone and answer the login's dialogs until the connection message.
 * Tests that change server data, such as passwords or a trigger, restart the server before they
 * start and again in a finally block. The logout test reuses one data folder across three boots to
 * show that a stored user survives into the next start.
 */
using Lantano.LORBELIA;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>LORBELIA's start, login and menu jobs, from the app's start in the device stand-in.</summary>
[Collection("apps")]
public class LorbeliaStartTests(ServerFixture server)
{
    Phone LoggedIn(string login, string password, string? dataDir = null)
    {
        // With a null dataDir the phone boots without a folder of its own. The logout test passes
        // its own folder so that three boots share the stored user.
        var phone = Phones.Boot(AppProfile.Lorbelia, dataDir);
        phone.LogIn(server.Lorbelia, login, password);
        // Earlier dialogs are answered until the one reporting a successful connection is pending,
        // and then that one is answered too.
        while (phone.PendingDialog is { } dialog && dialog.Message?.Contains("successfuly connected") != true)
            phone.Answer("ok");
        phone.Answer("ok");
        return phone;
    }

    [Fact]
    public void WithNoStoredUser_TheLoginPageOpens()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        Assert.IsType<LoginPage>(phone.CurrentPage);
        var screen = phone.Screen();
        Assert.Contains("Service Site", screen);
        Assert.Contains("User Login", screen);
        Assert.Contains("Password", screen);
    }

    [Fact]
    public void FullRightsLogin_ShowsTheMenu_WhoseGroupsCollapse_AndWhoseEntriesOpenTheirPages()
    {
        using var phone = LoggedIn("admin", "admin");
        Assert.IsType<MenuPage>(phone.CurrentPage);
        var screen = phone.Screen();
        foreach (var entry in new[] { "Claim Approve", "Project Search", "Contact Search", "Document Approval", "MW Process Control", "Truck Load Check" })
            Assert.Contains(entry, screen);

        // The group header toggles: the first tap hides its entries and the second shows them
        // again.
        phone.Tap("Gatehouse");
        Assert.DoesNotContain("Truck Load Check", phone.Screen());
        phone.Tap("Gatehouse");
        Assert.Contains("Truck Load Check", phone.Screen());

        var pages = new (string Entry, Type Page)[]
        {
            ("Claim Approve", typeof(ECApproveListPage)), ("Claim Search", typeof(ECClaimSearchPage)),
            ("Project Search", typeof(ProjectSearchPage)), ("Contact Search", typeof(ContactSearchPage)),
            ("Price Approve", typeof(PAPriceApproveListPage)), ("Quotation Search", typeof(QuotationSearchPage)),
            ("Document Approval", typeof(DAAuthorizingRequestListPage)), ("Interim Storage", typeof(TMInterimStoragePage)),
            ("Mixhead Exchange", typeof(TMMixheadExchangePage)), ("Wool Consumption", typeof(TMWoolConsumptionPage)),
            ("Lamella Width Check", typeof(TMLamellaWidthCheckPage)), ("Rip And Panel", typeof(TMRipAndPanelPage)),
            ("Protective Foil Consumption", typeof(TMProtectiveFoilConsumptionPage)), ("Production Controls", typeof(TMQualityCheckListPage)),
            ("Final Quality Checklist", typeof(TMQualityCheckListPage)), ("Additional Controls", typeof(TMQualityCheckListPage)),
            ("MW Process Control", typeof(TMMWProcessControlPage)), ("Vehicle Inspection", typeof(LGVehicleInspectionListPage)),
            ("Truck Load Check", typeof(LGTruckLoadCheckListPage)),
        };
        // Each entry is opened from the menu and checked against the top of the navigation stack.
        // Comparing tuples makes a failure name the entry. Three entries share one checklist page
        // type.
        foreach (var (entry, page) in pages)
        {
            phone.Screen();
            phone.Tap(entry);
            Assert.Equal((entry, page), (entry, phone.Run(() => phone.Window.Page!.Navigation.NavigationStack.Last().GetType())));
            // Some pages show dialogs on opening. They are answered before the stack is popped
            // back to the menu, and Settle lets the navigation finish before the next entry.
            while (phone.PendingDialog is not null)
                phone.Answer("ok");
            phone.Run(() => phone.Window.Page!.Navigation.PopToRootAsync());
            phone.Settle();
        }
    }

    [Fact]
    public void AWrongPassword_ShowsTheServersMessage_AndKeepsTheStoredUser()
    {
        using var phone = LoggedIn("admin", "admin");
        phone.Screen();
        phone.Tap("Login");
        // The stored user id before the failed login, which must still be stored afterwards.
        var userID = Settings.UserID;
        phone.LogIn(server.Lorbelia, "admin", "wrong");
        // Other dialogs may come before the server's message, so they are answered until it is
        // pending.
        while (phone.PendingDialog is { } d && d.Message != "Wrong password.")
            phone.Answer("ok");
        Assert.Equal("Wrong password.", phone.PendingDialog?.Message);
        phone.Answer("ok");
        Assert.Equal(userID, Settings.UserID);
    }

    [Fact]
    public void ALoginWhoseTokenCannotBeRegistered_StillDropsThePreviousUsersQueuedTasks()
    {
        server.Restart();
        try
        {
            // The admin's vehicle inspection stays queued: the server is out of reach while it runs.
            using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
            // The helper leaves the server stopped, so one unsent task stays queued.
            phone.QueueAnUnsentVehicleInspection(server);
            Assert.Equal(1, phone.Run(() => Global.BackgroundTaskList.Count));

            // Another user logs in while the server refuses to register the device's token.
            server.Restart();
            server.Sql("CREATE TRIGGER refuse_tokens BEFORE INSERT ON lb_notification_token BEGIN SELECT RAISE(ABORT, 'token store unavailable'); END");
            phone.Run(() => phone.Window.Page!.Navigation.PopToRootAsync());
            phone.Settle();
            phone.Tap("Login");
            phone.LogIn(server.Lorbelia, "single", "single");
            // The server's refusal reaches the user as a dialog, yet the login itself completes.
            Assert.Contains("token store unavailable", phone.PendingDialog?.Message);
            phone.Answer("ok");
            Assert.Equal("single", Settings.UserLogin);
            // The previous user's queued task is gone even though the token could not be
            // registered.
            Assert.Equal(0, phone.Run(() => Global.BackgroundTaskList.Count));
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void ChangePassword_WithAnEmptyLogin_AsksForTheLoginFirst()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        phone.Screen();
        // The second entry is emptied. This test treats it as the login field.
        phone.Type(phone.Items.Where(i => i.Kind == ItemKind.Entry).ElementAt(1), "");
        phone.Tap("Change Password");
        Assert.Equal("Please fill User Login first", phone.PendingDialog?.Message);
    }

    [Fact]
    public void ChangePassword_ThroughThePopup_LetsTheUserInWithTheNewOne_AndCancelChangesNothing()
    {
        server.Restart();
        try
        {
            using var phone = LoggedIn("admin", "admin");
            phone.Screen();
            phone.Tap("Login");
            phone.Screen();
            phone.Tap("Change Password");
            phone.Screen();
            // Cancelling the popup returns to the login page with nothing changed.
            phone.Tap("Cancel");
            Assert.IsType<LoginPage>(phone.CurrentPage);

            phone.Screen();
            phone.Tap("Change Password");
            phone.Screen();
            // The popup's three entries are the login, the new password and its repetition.
            var entries = phone.Items.Where(i => i.Kind == ItemKind.Entry).ToList();
            phone.Type(entries[0], "admin");
            phone.Type(entries[1], "changed");
            phone.Type(entries[2], "changed");
            phone.Tap("Change");
            Assert.Equal("Password was succesfully changed.", phone.PendingDialog?.Message);
            phone.Answer("ok");

            // The old password is now refused.
            phone.LogIn(server.Lorbelia, "admin", "admin");
            while (phone.PendingDialog is { } d && d.Message != "Wrong password.")
                phone.Answer("ok");
            Assert.Equal("Wrong password.", phone.PendingDialog?.Message);
            phone.Answer("ok");

            phone.LogIn(server.Lorbelia, "admin", "changed");
            var messages = new List<string>();
            // Every dialog is collected and answered, and one of them must report a successful
            // connection with the new password.
            while (phone.PendingDialog is { } d) { messages.Add(d.Message ?? ""); phone.Answer("ok"); }
            Assert.Contains(messages, m => m.Contains("successfuly connected"));
        }
        finally
        {
            server.Restart();
        }
    }

    [Fact]
    public void TheNotificationIDPopup_ShowsTheToken_AndCopiesItToTheClipboard()
    {
        using var phone = Phones.Boot(AppProfile.Lorbelia);
        phone.Screen();
        phone.Tap("Notification ID is OK");
        // The popup shows the phone's push token, and copying leaves a note holding it.
        Assert.Contains("mauihost-push-token", phone.Screen());
        phone.TakeNotes();
        phone.Tap("Copy To Clipboard");
        Assert.Contains(phone.TakeNotes(), n => n.Contains("mauihost-push-token"));
    }

    [Fact]
    public void Logout_ClearsTheUser_AndKeepsTheLoginPage_AndAStoredUserStartsInTheMenu()
    {
        var dataDir = ServerFixture.NewFolder("lorbelia");
        using (var phone = LoggedIn("admin", "admin", dataDir))
        {
            phone.Screen();
            phone.Tap("Login");
            phone.Screen();
            phone.Tap("Logout");
            while (phone.PendingDialog is { } d && d.Message != "The user has been logged out.")
                phone.Answer("ok");
            phone.Answer("ok");
            // A null UserID counts as empty.
            Assert.Equal("", Settings.UserID ?? "");
            Assert.IsType<LoginPage>(phone.CurrentPage);
            // After logout the login page is the only page on the navigation stack.
            Assert.Single(phone.Run(() => phone.Window.Page!.Navigation.NavigationStack.ToList()));
        }
        // Logging in again with the same folder stores the user, so the next boot starts in the
        // menu.
        using (var phone = LoggedIn("admin", "admin", dataDir)) { }
        using (var phone = Phones.Boot(AppProfile.Lorbelia, dataDir))
            Assert.IsType<MenuPage>(phone.CurrentPage);
    }

    [Fact]
    public void TheSingleRightUser_StartsInThatForm_AndTheLockedUserIsStopped()
    {
        using (var phone = LoggedIn("single", "single"))
            Assert.IsType<ContactSearchPage>(phone.CurrentPage);

        using (var phone = Phones.Boot(AppProfile.Lorbelia))
        {
            phone.LogIn(server.Lorbelia, "locked", "locked");
            var messages = new List<string>();
            // All dialogs are collected. The locked user stays on the login page with no user
            // stored.
            while (phone.PendingDialog is { } d) { messages.Add(d.Message ?? ""); phone.Answer("ok"); }
            Assert.Contains("The user is locked.", messages);
            Assert.IsType<LoginPage>(phone.CurrentPage);
            Assert.Equal("", Settings.UserID ?? "");
        }
    }
}
