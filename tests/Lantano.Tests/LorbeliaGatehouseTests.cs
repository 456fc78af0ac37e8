using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using MauiHost;

namespace Lantano.Tests;

/// <summary>
/// LORBELIA's gatehouse: vehicle inspection and truck load check, from the menu in the
/// device stand-in; their saves run as background tasks. Each test changes the seeded gatehouse
/// entries, so it starts and ends on a fresh database.
/// </summary>
[Collection("apps")]
public class LorbeliaGatehouseTests(ServerFixture server)
{
    /// <summary>
    /// Gatehouse ids that the SQL checks use to pick out the row the test saved.
    /// </summary>
    const string FirstVehicle = "a1000000-0000-0000-0000-000000000001";
    const string FirstTruck = "a2000000-0000-0000-0000-000000000001";

    /// <summary>
    /// The number of entries in the app's background task list; 0 after a refused save shows that
    /// nothing was queued.
    /// </summary>
    static int Queued(Phone phone) => phone.Run(() => Global.BackgroundTaskList.Count);

    /// <summary>
    /// Restart gives the test a new data folder and a fresh database, and the finally block
    /// restarts again even when the test fails. This matters because the whole "apps" collection
    /// shares one ServerFixture.
    /// </summary>
    void OnFreshData(Action test)
    {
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
    public void VehicleInspection_WithResultDescriptionAndPhoto_ReachesTheServer_AndTheListShowsItInspected() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Vehicle Inspection");
        Assert.Contains("Inspection Required", phone.Item("LJ 123-AB").Text);
        phone.Tap("LJ 123-AB");
        Assert.IsType<LGVehicleInspectionPage>(phone.CurrentPage);
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        // A save refused for missing fields must not queue a task.
        Assert.Equal(0, Queued(phone));

        phone.Pick(phone.ItemAfter("Result"), "Vehicle not OK");
        phone.Type(phone.ItemAfter("Description"), "brake lights broken");
        var photo = phone.TakeAPhoto();
        phone.TakeNotes();
        phone.Tap("Save");

        Assert.Contains("background tasks: finished", phone.TakeNotes());
        Assert.Equal(BackgroundTaskStatus.Finished, phone.Run(() => Global.BackgroundTaskList.Single().Status));
        // Both sides hex-encode the photo in upper case, so the bytes 0x0A and 0xFF give "0AFF" in
        // both Convert.ToHexString and SQLite's hex().
        Assert.Equal(
            $"NOK|brake lights broken|{Convert.ToHexString(photo)}",
            phone.ServerSql("SELECT printf('%s|%s|%s', v.result_id, v.description, hex(f.data)) FROM lb_lg_vehicle_inspection v " +
                            $"JOIN lb_dms_file f ON f.parent_id = v.gatehouse_id WHERE v.gatehouse_id = '{FirstVehicle}'").Single());
        Assert.IsType<LGVehicleInspectionListPage>(phone.CurrentPage);
        // After the refresh the list is reloaded from the server, which now has a result for the
        // entry.
        phone.Tap("pull to refresh");
        Assert.DoesNotContain("Inspection Required", phone.Item("LJ 123-AB").Text);
    });

    [Fact]
    public void VehicleInspection_QueuedAndNotSent_IsHiddenFromTheList_AndDeletingItRemovesItsTask_AfterTheQuestion() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        // The server is out of reach while the task runs: the task stays in the list, in error.
        var task = phone.QueueAnUnsentVehicleInspection(server);
        // The task stays in the list because sending failed.
        Assert.Equal(BackgroundTaskStatus.Error, task.Status);

        // Restarting brings the server back on a fresh database, so the entry was never stored
        // there. LJ 123-AB is hidden only because a task for it is still queued, while MB 456-CD
        // stays visible.
        server.Restart();
        phone.Tap("pull to refresh");
        var list = phone.Screen();
        Assert.DoesNotContain("LJ 123-AB", list);
        Assert.Contains("MB 456-CD", list);

        // The queued entry, opened with its task's copy as a page of a queued task is.
        phone.Do(() => _ = phone.Services.GetService(typeof(INavigationService)) is INavigationService navigation
            ? navigation.ShowPageEx<LGVehicleInspectionPage>(Guid.NewGuid(),
                new Dictionary<string, object> { { "LGVehicleInspection", task.VehicleInspection }, { "DMSFiles", task.DMS } })
            : throw new InvalidOperationException("No navigation service."));
        Assert.IsType<LGVehicleInspectionPage>(phone.CurrentPage);
        phone.Tap("Delete");
        Assert.Equal("Are you sure you want to delete this entry?", phone.PendingDialog?.Message);
        // Answering "no" keeps both the task and the page.
        phone.Answer("no");
        Assert.Equal(1, Queued(phone));
        Assert.IsType<LGVehicleInspectionPage>(phone.CurrentPage);

        phone.Tap("Delete");
        phone.Answer("yes");
        // Answering "yes" removes the task and leaves the page.
        Assert.Equal(0, Queued(phone));
        Assert.IsNotType<LGVehicleInspectionPage>(phone.CurrentPage);

        // Going back to the root and reopening the list shows the entry as unqueued again.
        phone.Run(() => phone.Window.Page!.Navigation.PopToRootAsync());
        phone.Settle();
        phone.Tap("Vehicle Inspection");
        Assert.Contains("Inspection Required", phone.Item("LJ 123-AB").Text);
        // SQLite's printf turns a NULL result_id into "", so this checks that no result was
        // stored.
        Assert.Equal("", phone.ServerSql($"SELECT printf('%s', result_id) FROM lb_lg_vehicle_inspection WHERE gatehouse_id = '{FirstVehicle}'").Single());
    });

    [Fact]
    public void TruckLoadCheck_WithTheScannedTracker_DetailAndPhoto_ReachesTheServer_AndTheListShowsItFinished() => OnFreshData(() =>
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Truck Load Check");
        Assert.Contains("Check Required", phone.Item("T-17").Text);
        phone.Tap("T-17");
        // T-17 shows a mandatory marker, while T-23 does not (see the last test).
        Assert.Contains("(mandatory)", phone.Screen());
        phone.Type(phone.ItemAfter("Check detail"), "load secured with 6 straps");
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(0, Queued(phone));

        phone.Tap("Scan");
        // Scan opens the barcode popup, and the scanned code then comes back to the load check
        // page.
        Assert.Contains("popup PopupScanBarcodePage", phone.Screen());
        phone.Scan("GPS-4711");
        Assert.IsType<LGTruckLoadCheckPage>(phone.CurrentPage);
        Assert.Contains("GPS-4711", phone.Screen());
        phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Check));
        var photo = phone.TakeAPhoto();
        phone.TakeNotes();
        phone.Tap("Save");

        Assert.Contains("background tasks: finished", phone.TakeNotes());
        // The expected row is check_detail, is_finished, gps_tracker_id and the photo hex, joined
        // to the file through truck_load_check_id.
        Assert.Equal(
            $"load secured with 6 straps|1|GPS-4711|{Convert.ToHexString(photo)}",
            phone.ServerSql("SELECT printf('%s|%s|%s|%s', t.check_detail, t.is_finished, t.gps_tracker_id, hex(f.data)) FROM lb_lg_truck_load t " +
                            $"JOIN lb_dms_file f ON f.parent_id = t.truck_load_check_id WHERE t.gatehouse_id = '{FirstTruck}'").Single());
        Assert.IsType<LGTruckLoadCheckListPage>(phone.CurrentPage);
        phone.Tap("pull to refresh");
        Assert.Contains("Is Finished", phone.Item("T-17").Text);
        phone.Tap("T-17");
        Assert.IsType<LGTruckLoadCheckPage>(phone.CurrentPage);
        // Reopening the finished entry shows the stored tracker id again.
        Assert.Contains("GPS-4711", phone.Screen());
    });

    [Fact]
    public void TruckLoadCheck_WithNothingFilledIn_ShowsTheMandatoryMessage_AndQueuesNothing()
    {
        using var phone = LorbeliaSteps.LoggedIn(server, "admin", "admin");
        phone.Tap("Truck Load Check");
        phone.Tap("T-23");
        Assert.DoesNotContain("(mandatory)", phone.Screen());
        phone.Tap("Save");
        phone.AnswerMandatoryFieldsMessage();
        Assert.Equal(0, Queued(phone));
        Assert.IsType<LGTruckLoadCheckPage>(phone.CurrentPage);
    }
}
