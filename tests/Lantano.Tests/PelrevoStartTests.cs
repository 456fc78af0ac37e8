/*
 * Each test boots the PELREVO app on a simulated phone through PelrevoPhones.Boot, on a data
 * folder of its own or one shared across boots. It drives the app with Screen, Tap, Type, Scan and
 * Answer, then checks the current page type, the pending dialog, Settings read through phone.Run,
 * and rows on the server read with server.Sql. Screen is called before Items is read, because a
 * tap or scan changes what the phone offers. StoredUser logs in on one boot and returns a second
 * boot on the same folder, so the app starts with a user already stored.
 */
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>PELREVO's start, login and menu jobs, from the app's start in the device stand-in.</summary>
[Collection("apps")]
public class PelrevoStartTests(ServerFixture server)
{
    /// <summary>
    /// The expected item texts, in order, once every group is expanded. "Receipt", "Unstocking" and
    /// "Error log" appear under more than one group, so the comparison depends on both order and
    /// repeats.
    /// </summary>
    static readonly string[] ForemanMenu =
    [
        "button Login",
        "tap: Foreman", "tap: Invalid verifications log", "tap: Mass user logout",
        "tap: Viscose", "tap: Receipt", "tap: Transfer to issued material stock", "tap: Transfer to viscose stock",
        "tap: Unstocking", "tap: Insertion to carding machine", "tap: Error log",
        "tap: Machines", "tap: Material addition", "tap: Tub return",
        "tap: Blue boxes", "tap: Ruggli stocking", "tap: Transfer to stock", "tap: Transfer to wrappers",
        "tap: Unstocking to wrapper", "tap: Refund from wrapper", "tap: Unstocking", "tap: Error log",
        "tap: Other material", "tap: Receipt", "tap: Blockage on machine", "tap: Transfer", "tap: Picking", "tap: Dispensing",
    ];

    /// <summary>
    /// The worker's menu has no Foreman group at all, and each remaining group holds fewer entries
    /// than the foreman's.
    /// </summary>
    static readonly string[] WorkerMenu =
    [
        "button Login",
        "tap: Viscose", "tap: Receipt", "tap: Unstocking",
        "tap: Machines", "tap: Tub return",
        "tap: Blue boxes", "tap: Transfer to stock", "tap: Unstocking",
        "tap: Other material", "tap: Picking",
    ];

    /// <summary>Taps every group's header (each toggles its group) and returns what the menu then offers.</summary>
    static string[] ToggleAllGroups(Phone phone)
    {
        // A header the user's menu lacks, such as Foreman for a worker, is skipped by the pattern
        // check below rather than failing the lookup.
        foreach (var group in new[] { "tap: Foreman", "tap: Viscose", "tap: Machines", "tap: Blue boxes", "tap: Other material" })
        {
            // The screen is read again before each lookup, since the previous tap expanded or
            // collapsed a group and shifted the items.
            phone.Screen();
            if (phone.Items.FirstOrDefault(i => i.Text == group) is { } header)
                phone.Tap(header);
        }
        // A final read so the returned texts reflect the last toggle.
        phone.Screen();
        return phone.Items.Select(i => i.Text).ToArray();
    }

    [Fact]
    public void WithNoStoredUser_TheLoginPageOpens_AndTheForemanLogsIntoTheMenu_WhoseGroupsExpandAndCollapse()
    {
        using var phone = PelrevoPhones.Boot();
        Assert.IsType<LoginPage>(phone.CurrentPage);

        // A successful login shows an information dialog first; the menu only appears once it is
        // answered.
        phone.LogIn(server.Pelrevo, "foreman", "foreman");
        // Title and message are compared as one tuple, so a failure shows both values.
        Assert.Equal(("Information", string.Format(AppRes.UserConnected, "Foreman")), (phone.PendingDialog?.Title, phone.PendingDialog?.Message));
        phone.Answer("ok");
        // The device's push token is stored on the server for the user.
        Assert.Equal(["foreman"], server.Sql("SELECT u.login FROM pv_notification_token t JOIN pv_user u ON u.id = t.user_id " +
                                             "WHERE t.token = 'mauihost-push-token'"));

        // The menu starts with every group collapsed, showing only the headers.
        Assert.IsType<MenuPage>(phone.CurrentPage);
        phone.Screen();
        Assert.Equal(["button Login", "tap: Foreman", "tap: Viscose", "tap: Machines", "tap: Blue boxes", "tap: Other material"],
            phone.Items.Select(i => i.Text));
        // The first pass expands every group; the second pass toggles them all back to the
        // collapsed headers.
        Assert.Equal(ForemanMenu, ToggleAllGroups(phone));
        Assert.Equal(["button Login", "tap: Foreman", "tap: Viscose", "tap: Machines", "tap: Blue boxes", "tap: Other material"],
            ToggleAllGroups(phone));
    }

    [Fact]
    public void ARefusedLogin_ShowsTheMessageForTheServersReason_AndStoresNoUser()
    {
        using var phone = PelrevoPhones.Boot();
        // Each case pairs a refused login with the message expected for it; the login is part of
        // the asserted tuple, so a failure names its case.
        foreach (var (login, password, message) in new[]
        {
            ("foreman", "wrong", AppRes.LoginErrPassword),
            ("nobody", "nobody", AppRes.LoginErrLogin),
            ("locked", "locked", AppRes.LoginErrLocked),
            ("nomobile", "nomobile", AppRes.LoginErrSecurity),
        })
        {
            phone.LogIn(server.Pelrevo, login, password);
            Assert.Equal((login, "Error", message), (login, phone.PendingDialog?.Title, phone.PendingDialog?.Message));
            phone.Answer("ok");
            Assert.IsType<LoginPage>(phone.CurrentPage);
            // The ?? "" makes a null and an empty UserID count the same.
            Assert.Equal("", phone.Run(() => Settings.UserID) ?? "");
        }
    }

    [Fact]
    public void LoginByBarcode_ThePopupTakesTheScanOfTheUsersCard_AndLogsIn()
    {
        using var phone = PelrevoPhones.Boot();
        phone.Screen();
        phone.Type(phone.Items.First(i => i.Kind == ItemKind.Entry), server.Pelrevo);

        // The login page keeps the scanner's profile off: a scan there is not sent to the app.
        phone.TakeNotes();
        phone.Scan("USR0002");
        Assert.Contains(phone.TakeNotes(), n => n.Contains("not enabled"));
        Assert.IsType<LoginPage>(phone.CurrentPage);

        // Scanning the same card again through the popup succeeds, which separates the page's
        // disabled scanner from the popup's enabled one.
        phone.Tap("Login by barcode");
        Assert.IsType<PopupLogUserByBarcodePage>(phone.TopPopup());
        phone.Scan("USR0002");
        Assert.Equal(string.Format(AppRes.UserConnected, "Worker"), phone.PendingDialog?.Message);
        phone.Answer("ok");
        Assert.IsType<MenuPage>(phone.CurrentPage);
        Assert.Equal("worker", phone.Run(() => Settings.UserLogin));
    }

    [Fact]
    public void LoginByBarcode_AnUnknownCard_ShowsUserWithBarcodeNotFound_AndLogsTheStoredUserOut()
    {
        // The foreman is already stored, so the phone starts on the menu and must go to the login
        // page first.
        using var phone = StoredUser("foreman", "foreman");
        phone.Screen();
        phone.Tap("button Login");
        phone.Tap("Login by barcode");
        phone.Scan("USR9999");
        Assert.Equal(AppRes.UserWithBarcodeNotFound, phone.PendingDialog?.Message);
        phone.Answer("ok");
        Assert.IsType<LoginPage>(phone.CurrentPage);
        // A failed barcode login clears the stored user instead of keeping the foreman logged in.
        Assert.Equal("", phone.Run(() => Settings.UserID) ?? "");
        Assert.Contains(AppRes.NoUserConected, phone.Screen());
    }

    [Fact]
    public void AStoredUserStartsInTheMenu_AndLogoutClearsTheUser_KeepsTheLoginPage_AndTheNextStartThere()
    {
        // Both boots use this folder, so the second start sees what the logout left behind.
        var dataDir = ServerFixture.NewFolder("pelrevo");
        using (var phone = StoredUser("worker", "worker", dataDir))
        {
            Assert.IsType<MenuPage>(phone.CurrentPage);
            phone.Screen();
            phone.Tap("button Login");
            Assert.Contains(string.Format(AppRes.UserConnected, "Worker"), phone.Screen());
            phone.Tap("button Logout");
            Assert.Equal(AppRes.UserLoggedOut, phone.PendingDialog?.Message);
            phone.Answer("ok");
            // Logging out also removes the device's push token row on the server.
            Assert.Empty(server.Sql("SELECT user_id FROM pv_notification_token WHERE token = 'mauihost-push-token'"));
            Assert.IsType<LoginPage>(phone.CurrentPage);
            // Only the login page remains on the navigation stack, so going back cannot return to
            // the menu.
            Assert.Single(phone.Run(() => phone.Window.Page!.Navigation.NavigationStack.ToList()));
            Assert.Equal("", phone.Run(() => Settings.UserID) ?? "");
            Assert.Contains(AppRes.NoUserConected, phone.Screen());
        }
        // The stored user was cleared, so a fresh start on the same folder opens the login page.
        using (var phone = PelrevoPhones.Boot(dataDir))
            Assert.IsType<LoginPage>(phone.CurrentPage);
    }

    [Fact]
    public void TheNotificationIDPopup_ShowsTheDevicesID_AndCopiesIt()
    {
        // While the popup is open its caller waits: the phone would wait its long "busy" quiet at each touch.
        using var phone = PelrevoPhones.Boot(options: new DeviceOptions { BusyQuiet = TimeSpan.FromSeconds(1) });
        // The token that the phone's push service stored on the device.
        phone.Screen();
        // The notifications entry is reachable from the login page without logging in.
        phone.Tap("tap: Notifications");
        Assert.IsType<Lantano.LORBELIA.MAUI.Views.PopupNotificationIDPage>(phone.TopPopup());
        Assert.Contains("mauihost-push-token", phone.Screen());
        phone.TakeNotes();
        phone.Tap("Copy To Clipboard");
        // Copying is seen through the phone's notes, which contain the copied token.
        Assert.Contains(phone.TakeNotes(), n => n.Contains("mauihost-push-token"));
        phone.Tap("Close");
        Assert.IsType<LoginPage>(phone.CurrentPage);
    }

    [Fact]
    public void CopyDataWedgeProfile_WritesTheAppsProfileIntoDataWedgesImportFolder_AndSaysSo()
    {
        using var phone = PelrevoPhones.Boot();
        phone.Screen();
        phone.Tap("Copy DataWedge profile");
        Assert.Equal(AppRes.DataWedgeProfileCreated, phone.PendingDialog?.Message);
        phone.Answer("ok");
        // Assert.Single requires that exactly one profile file was written to that folder.
        var files = Directory.GetFiles(Path.Combine(phone.DataDir, "datawedge", "autoimport"));
        var profile = File.ReadAllText(Assert.Single(files));
        Assert.Contains("<profile", profile);
        Assert.Contains("Lantano.PELREVO.Mobile", profile);
    }

    [Fact]
    public void ForcedLogout_AfterTheQuestion_SendsTheWorkerBackToLogin_AtTheWorkersNextMenuLoad()
    {
        // The mass logout changes server state for every user, so the server restarts before the
        // test and again in finally, keeping that state from later tests in the "apps" collection.
        server.Restart();
        try
        {
            var workerDir = ServerFixture.NewFolder("pelrevo");
            // The worker logs in on a folder that is kept for the later reboot.
            using (var worker = PelrevoPhones.Boot(workerDir))
            {
                worker.LogIn(server.Pelrevo, "worker", "worker");
                worker.Answer("ok");
                Assert.IsType<MenuPage>(worker.CurrentPage);
                // A worker is no foreman and sees only the entries of the worker's rights.
                Assert.Equal(WorkerMenu, ToggleAllGroups(worker));
            }

            // The foreman uses a new folder, so only the worker's folder holds the worker's login.
            using (var foreman = PelrevoPhones.Boot())
            {
                foreman.LogIn(server.Pelrevo, "foreman", "foreman");
                foreman.Answer("ok");
                foreman.Screen();
                foreman.Tap("tap: Foreman");
                foreman.Tap("tap: Mass user logout");
                Assert.Equal(AppRes.ForcedLogoutQuestion, foreman.PendingDialog?.Message);
                // Answering yes closes the question with no further dialog.
                foreman.Answer("yes");
                Assert.Null(foreman.PendingDialog);
            }

            // The worker's stored login is still on the device; the logout only shows once the app
            // loads its menu again.
            using (var worker = PelrevoPhones.Boot(workerDir))
            {
                Assert.Equal(AppRes.UserLoggedOut, worker.PendingDialog?.Message);
                worker.Answer("ok");
                Assert.IsType<LoginPage>(worker.CurrentPage);
                Assert.Equal("", worker.Run(() => Settings.UserID) ?? "");
            }
        }
        finally
        {
            server.Restart();
        }
    }

    /// <summary>A user logged in on a phone earlier: the phone started again on that data folder.</summary>
    Phone StoredUser(string login, string password, string? dataDir = null)
    {
        // Without a folder from the caller, a new one is made, so the stored user is private to
        // this phone.
        dataDir ??= ServerFixture.NewFolder("pelrevo");
        // The first phone is disposed before the second boots on the same folder, so the login
        // written by the first phone is the state the second one starts from.
        using (var phone = PelrevoPhones.Boot(dataDir))
        {
            phone.LogIn(server.Pelrevo, login, password);
            phone.Answer("ok");
        }
        return PelrevoPhones.Boot(dataDir);
    }
}

/// <summary>
/// Shortcuts that fix the app profile to PELREVO and read the popup over the current page.
/// </summary>
public static class PelrevoPhones
{
    /// <summary>
    /// Both arguments pass straight through; null selects whatever default Phones.Boot applies.
    /// </summary>
    public static Phone Boot(string? dataDir = null, DeviceOptions? options = null) =>
        Phones.Boot(AppProfile.Pelrevo, dataDir, options);

    /// <summary>The popup shown over the page, if any.</summary>
    public static object? TopPopup(this Phone phone) => phone.CurrentPage is CommunityToolkit.Maui.Views.PopupPage page ? page.Popup : null;
}
