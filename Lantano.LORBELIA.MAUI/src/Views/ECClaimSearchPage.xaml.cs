/*
 * Code-behind for a claim search form, where each small clear handler empties one filter: a picker
 * gets SelectedIndex -1 (no selection) and an entry gets empty text. The clear-all handler resets
 * all eight filters at once, and the search handler hands the work to the view model passed into
 * the base page.
 */
using CommunityToolkit.Maui.Core;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimSearchPage : BasePage<ECClaimSearchViewModel>
{
	public ECClaimSearchPage(ECClaimSearchViewModel viewModel) : base(viewModel)
	{
		// Builds the named controls from the XAML, so it must run before any handler uses them.
		InitializeComponent();
    }

    private void ExtIntClearBtn_Clicked(object sender, EventArgs e)
    {
        this.ExtIntCbo.SelectedIndex = -1;
    }

    private void SalesOfficeClearBtn_Clicked(object sender, EventArgs e)
    {
        this.SalesOfficeCbo.SelectedIndex = -1;
    }

    private void CustomerClearBtn_Clicked(object sender, EventArgs e)
    {
        this.CustomerEntry.Text = "";
    }

    private void ResponsibleClearBtn_Clicked(object sender, EventArgs e)
    {
        this.ResponsibleCbo.SelectedIndex = -1;
    }

    private void StatusClearBtn_Clicked(object sender, EventArgs e)
    {
        this.StatusCbo.SelectedIndex = -1;
    }

    private void SupplierClearBtn_Clicked(object sender, EventArgs e)
    {
        this.SupplierCbo.SelectedIndex = -1;
    }

    private void ClaimNumberClearBtn_Clicked(object sender, EventArgs e)
    {
        this.ClaimNumberEntry.Text = "";
    }

    private void OrderNumberClearBtn_Clicked(object sender, EventArgs e)
    {
        this.OrderNumberEntry.Text = "";
    }

    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        // Resets the same eight controls as the single-field handlers, so a new filter needs a
        // line here too.
        this.ExtIntCbo.SelectedIndex = -1;
        this.SalesOfficeCbo.SelectedIndex = -1;
        this.CustomerEntry.Text = "";
        this.ResponsibleCbo.SelectedIndex = -1;
        this.StatusCbo.SelectedIndex = -1;
        this.SupplierCbo.SelectedIndex = -1;
        this.ClaimNumberEntry.Text = "";
        this.OrderNumberEntry.Text = "";  
    }

    /// <summary>
    /// The search button is disabled while IsSearchPending is true, so a search runs only once.
    /// </summary>
    private async void SearchButton_Clicked(object sender, EventArgs e)
    {
        // All search logic stays in the view model; the handler only awaits it.
        await this.BindingContext.SearchButtonClicked();
    } 
}
