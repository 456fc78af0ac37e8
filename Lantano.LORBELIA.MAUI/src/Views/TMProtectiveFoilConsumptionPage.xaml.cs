/*
 * Code-behind for the protective foil consumption page that turns button taps into scan popups and
 * passes what was read to TMProtectiveFoilConsumptionViewModel. DoScan shows the popup with a
 * fresh Scan for the chosen method. ScanSingle then picks the one field that method fills, while
 * the scan-all button takes all four fields from a single MultiScan popup. The filter and Save
 * buttons hand their work to the view model in the same way.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMProtectiveFoilConsumptionPage : BasePage<TMProtectiveFoilConsumptionViewModel>
{
    public TMProtectiveFoilConsumptionPage(TMProtectiveFoilConsumptionViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Shows the scan popup for one value, or for the chain of all four with MultiScan; null when
    /// the scan was cancelled.
    /// </summary>
    private async Task<Scan> DoScan(ScanMethod method)
    {
        // Cleared before Add, since Add throws on a key left over from an earlier popup.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("ScanObject", new Scan(method));

        var result = await PopupService.ShowPopupAsync<PopupScanPage, Scan>(Navigation, Global.DefaultPopupOptions);

        // A missing result and a cancelled one both become null, so callers only need to test for
        // null.
        return result.Result == null || result.Result.IsCancel ? null : result.Result;
    }

    private async Task ScanSingle(ScanMethod method)
    {
        Scan scan = await DoScan(method);
        if (scan == null)
            return;

        // Each method maps to its own field, e.g. ScanMethod.Foil gives scan.Foil; every other
        // method, BatchNo among them, falls through to scan.BatchNo.
        string value = method switch
        {
            ScanMethod.ProdOrder => scan.ProdNo,
            ScanMethod.ExtInt => scan.ExtInt,
            ScanMethod.Foil => scan.Foil,
            _ => scan.BatchNo
        };
        await BindingContext.SetSingleScannedValue(method, value);
    }

    private async void ScanAllButton_Clicked(object sender, EventArgs e)
    {
        Scan scan = await DoScan(ScanMethod.MultiScan);
        if (scan != null)
            await BindingContext.SetScannedValues(scan.ProdNo, scan.ExtInt, scan.Foil, scan.BatchNo);
    }

    private async void ScanProdOrderButton_Clicked(object sender, EventArgs e) => await ScanSingle(ScanMethod.ProdOrder);

    private async void ScanExtIntButton_Clicked(object sender, EventArgs e) => await ScanSingle(ScanMethod.ExtInt);

    private async void ScanFoilButton_Clicked(object sender, EventArgs e) => await ScanSingle(ScanMethod.Foil);

    private async void ScanBatchNoButton_Clicked(object sender, EventArgs e) => await ScanSingle(ScanMethod.BatchNo);

    private async void ProdOrderFilterButton_Clicked(object sender, EventArgs e)
    {
        // The popup reads its title and starting value from this shared dictionary.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Name", "Set Production Order Filter");
        Global.PopupDictionary.Add("Value", BindingContext.ProdOrderFilter);

        var result = await PopupService.ShowPopupAsync<PopupFilterPage, string>(Navigation, Global.DefaultPopupOptions);

        BindingContext.ProdOrderFilter = result.Result;
        // ProdOrder may be unset, and then ?. passes null as the ID.
        await BindingContext.LoadProdOrder(BindingContext.FoilConsumption.ProdOrder?.ID);
    }

    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
