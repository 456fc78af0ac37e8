/*
 * Code-behind that forwards the rip and panel page's events to TMRipAndPanelViewModel: the filter
 * button edits the production order filter through a popup and reloads the orders, while Delete
 * and Save call the view model.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMRipAndPanelPage : BasePage<TMRipAndPanelViewModel>
{
    public TMRipAndPanelPage(TMRipAndPanelViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void ProdOrderFilterButton_Clicked(object sender, EventArgs e)
    {
        // The popup reads its title and starting value from this shared dictionary.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("Name", "Set Production Order Filter");
        Global.PopupDictionary.Add("Value", BindingContext.ProdOrderFilter);

        var result = await PopupService.ShowPopupAsync<PopupFilterPage, string>(Navigation, Global.DefaultPopupOptions);

        // Whatever the popup returns, null included, becomes the new filter before LoadProdOrder
        // runs.
        BindingContext.ProdOrderFilter = result.Result;
        await BindingContext.LoadProdOrder(BindingContext.RipAndPanel.ProdOrder?.ID);
    }

    private async void DeleteButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.DeleteButtonClicked();
    }

    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
