/*
 * Handles the button clicks of a page that lists packages for the active table, "1" or "2". Most
 * actions first check the cutter state or the current batch of that table, then open a popup, then
 * pass the popup's result to the view model. Popup inputs go through the shared
 * Global.PopupDictionary, which each handler clears and refills just before showing its popup. The
 * package list is re-filtered whenever the view model raises PackagesFilerChange. Row buttons
 * carry their package's ID as a Guid string in ClassId.
 */
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.ViewModels;
using System;
using System.Linq;

namespace Lantano.PELREVO.Mobile.Views;

public partial class ViscoseInsertionToCardingMachinePage : BasePage<ViscoseInsertionToCardingMachineViewModel>
{
    public ViscoseInsertionToCardingMachinePage(ViscoseInsertionToCardingMachineViewModel viewModel):base(viewModel)
    {
        InitializeComponent();

        // The view model raises this event when the shown packages must change, so the list filter
        // is reapplied from here instead of being bound in XAML.
        BindingContext.PackagesFilerChange += PackagesFilerChange;
    }

    private void PackagesFilerChange(object sender, EventArgs e)
    {
        // The DataSource can still be null before the list has loaded, and the filter is then
        // skipped until the next event.
        if (PackageListView.DataSource != null)
        {
            // The filter is reassigned on every call and then refreshed, so the current
            // ActiveTable value is read again for each item.
            PackageListView.DataSource.Filter = FilterPackages;
            PackageListView.DataSource.RefreshFilter();
        }
    }

    private bool FilterPackages(object obj)
    {
        // An item is kept only when its Table string equals ActiveTable. For example, with
        // ActiveTable "2", packages of table "1" are hidden.
        if ((obj as ViscosePackage).Table == BindingContext.Tables.ActiveTable)
            return true;

        return false;
    }

    private async void CutterStartButton_Clicked(object sender, EventArgs e)
    {
        // Unlike the other checks, this one looks at both tables, so a start is refused while
        // either cutter runs, not only the one on the active table.
        if(BindingContext.Tables.T1IsCutterOn || BindingContext.Tables.T2IsCutterOn)
        {
            await Global.ShowMessage(AppRes.CutterMustBeStopped);
            await Global.ErrorBeep();
            return;
        }
        // A null ActionTime from the popup means no time was chosen, and the current time is used
        // instead.
        var result = await PopupService.ShowPopupAsync<PopupCutterStartPage, CutterParam>(Navigation, Global.DefaultPopupOptions);
        if (!result.Result.IsCanceled)
            await BindingContext.StartCutter(result.Result.ActionTime ?? Global.GetCurrentDateTime());
    }

    private async void CutterStopButton_Clicked(object sender, EventArgs e)
    {
        // Only the active table's cutter is checked. An ActiveTable other than "1" or "2" passes
        // this check.
        if ((BindingContext.Tables.ActiveTable == "1" && !BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && !BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterIsAlreadyStopped);
            await Global.ErrorBeep();
            return;
        }

        var result = await PopupService.ShowPopupAsync<PopupCutterStopPage, CutterParam>(Navigation, Global.DefaultPopupOptions);
        if (!result.Result.IsCanceled)
            await BindingContext.StopCutter(result.Result.ActionTime ?? Global.GetCurrentDateTime());
    }

    private async void AddNewBatchButton_Clicked(object sender, EventArgs e)
    {
        if ((BindingContext.Tables.ActiveTable == "1" && BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterOnTableMustBeStopped);
            await Global.ErrorBeep();
            return;
        }


        // The dictionary is cleared first so that keys left over from an earlier popup, such as
        // "Package", don't reach this one.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Table", BindingContext.Tables.ActiveTable);

        var batch = await PopupService.ShowPopupAsync<PopupAddNewBatchPage, AddNewBatchParam>(Navigation, Global.DefaultPopupOptions);
        if (!batch.Result.IsCanceled)
            await BindingContext.AddNewBatch(batch.Result);
    }


    private async void RemovePackage_Clicked(object sender, EventArgs e)
    {
        if ((BindingContext.Tables.ActiveTable == "1" && BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterOnTableMustBeStopped);
            await Global.ErrorBeep();
            return;
        }

        // ClassId must hold a Guid string, and Guid.Parse throws if it doesn't.
        var id = Guid.Parse((sender as ImageButton).ClassId);

        // FirstOrDefault yields null when no package has this ID, and that value is passed on
        // unchanged.
        var package = BindingContext.Tables.Packages.FirstOrDefault(x => x.ID == id);

        // Removal happens only when the user confirms the question. Declining leaves the package
        // untouched.
        if(await Utils.DisplayQuestion(AppRes.DeletePackageQuestion))
        {
            await BindingContext.RemovePackage(package);
        }
    }


    private async void ReturnPackage_Clicked(object sender, EventArgs e)
    {
        if ((BindingContext.Tables.ActiveTable == "1" && BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterOnTableMustBeStopped);
            await Global.ErrorBeep();
            return;
        }

        var id = Guid.Parse((sender as ImageButton).ClassId);

        var pack = BindingContext.Tables.Packages.FirstOrDefault(x => x.ID == id);

        Global.PopupDictionary.Clear();
        // The popup reads the package to return under the "Package" key.
        Global.PopupDictionary.Add("Package", pack);

        var result = await PopupService.ShowPopupAsync<PopupReturnPackagePage, EditPackageParam>(Navigation, Global.DefaultPopupOptions);
        if(!result.Result.IsCanceled)
        {
            await BindingContext.ReturnPackage(result.Result);
        }
    }


    private async void ConsumePackage_Clicked(object sender, EventArgs e)
    {
        if ((BindingContext.Tables.ActiveTable == "1" && BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterOnTableMustBeStopped);
            await Global.ErrorBeep();
            return;
        }

        var id = Guid.Parse((sender as ImageButton).ClassId);

        var package = BindingContext.Tables.Packages.FirstOrDefault(x => x.ID == id);

        // As with removal, consuming needs a confirmation first.
        if (await Utils.DisplayQuestion(AppRes.ConsumePackageQuestion))
        {
            await BindingContext.ConsumePackage(package);
        }
    }


    private async void EditPackage_Clicked(object sender, EventArgs e)
    {
        // Editing has no cutter check, so a package can be edited while the active table's cutter
        // runs.
        var id = Guid.Parse((sender as ImageButton).ClassId);

        var pack = BindingContext.Tables.Packages.FirstOrDefault(x => x.ID == id);

        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Package", pack);


            var result = await PopupService.ShowPopupAsync<PopupEditPackagePage, EditPackageParam>(Navigation, Global.DefaultPopupOptions);
            if (!result.Result.IsCanceled)
            {
                await BindingContext.EditPackage(result.Result);
            }
    }


    private async void AddNewPackage_Clicked(object sender, EventArgs e)
    {
        // The batch check comes before the cutter check. With no current batch, the user sees
        // NoPackagesOnTable even if the cutter is running.
        if ((BindingContext.Tables.ActiveTable == "1" && !BindingContext.Tables.T1CurrentBatch.HasValue) || (BindingContext.Tables.ActiveTable == "2" && !BindingContext.Tables.T2CurrentBatch.HasValue))
        {
            await Global.ShowMessage(AppRes.NoPackagesOnTable);
            await Global.ErrorBeep();
            return;
        }

        if ((BindingContext.Tables.ActiveTable == "1" && BindingContext.Tables.T1IsCutterOn) || (BindingContext.Tables.ActiveTable == "2" && BindingContext.Tables.T2IsCutterOn))
        {
            await Global.ShowMessage(AppRes.CutterOnTableMustBeStopped);
            await Global.ErrorBeep();
            return;
        }


        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Table", BindingContext.Tables.ActiveTable);
        // Any ActiveTable other than "1" takes table 2's batch ID. The value is a nullable ID and
        // is stored as it stands.
        Global.PopupDictionary.Add("CurrentBatchID", BindingContext.Tables.ActiveTable == "1" ? BindingContext.Tables.T1CurrentBatch : BindingContext.Tables.T2CurrentBatch);

        var pack = await PopupService.ShowPopupAsync<PopupAddNewPackagePage, AddNewPackageParam>(Navigation, Global.DefaultPopupOptions);
        if (!pack.Result.IsCanceled)
        {
            await BindingContext.AddNewPackage(pack.Result);
        }
    }
}
