/*
 * A quotation search form whose pickers and entries bind to the view model's QuotationSearch. This
 * code clears fields and reloads the branch, division, territory and salesman cascade when a
 * higher picker changes. It keeps the key-quotation picker in step with its stored string code:
 * the load sets the index from the code, and each selection writes the index back as text. Search
 * and the customer and project filters hand over to the view model.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationSearchPage : BasePage<QuotationSearchViewModel>
{
    public QuotationSearchPage(QuotationSearchViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// KeyQuotation must hold a whole number here or int.Parse throws; "2", for example, selects
    /// the third entry.
    /// </summary>
    protected override void LoadDataCompleted(object sender, EventArgs e)
    {
        // The key-quotation code restored by the load is the picker's index.
        KeyQuotationCbo.SelectedIndex = int.Parse(BindingContext.QuotationSearch.KeyQuotation);
    }

    private async void CustomerFilterEntry_Completed(object sender, EventArgs e)
    {
        // The current customer's ID is passed, or null when none is chosen.
        await BindingContext.LoadCustomer(BindingContext.QuotationSearch.Customer?.ID);
    }

    private async void ProjectFilterEntry_Completed(object sender, EventArgs e)
    {
        await BindingContext.LoadProject(BindingContext.QuotationSearch.Project?.ID);
    }

    private void CustomerClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 leaves the picker with no selection.
        CustomerCbo.SelectedIndex = -1;
    }

    private void StatusClearBtn_Clicked(object sender, EventArgs e)
    {
        StatusCbo.SelectedIndex = -1;
    }

    private void ProjectClearBtn_Clicked(object sender, EventArgs e)
    {
        ProjectCbo.SelectedIndex = -1;
    }

    private void QuotationNumberClearBtn_Clicked(object sender, EventArgs e)
    {
        QuotationNumberEntry.Text = "";
    }

    private void DeliveryAreaClearBtn_Clicked(object sender, EventArgs e)
    {
        DeliveryAreaEntry.Text = "";
    }

    private void BranchClearBtn_Clicked(object sender, EventArgs e)
    {
        // Clearing raises SelectedIndexChanged, which reloads the lists below it.
        BranchCbo.SelectedIndex = -1;
    }

    private void DivisionClearBtn_Clicked(object sender, EventArgs e)
    {
        DivisionCbo.SelectedIndex = -1;
    }

    private void TerritoryClearBtn_Clicked(object sender, EventArgs e)
    {
        TerritoryCbo.SelectedIndex = -1;
    }

    private void SalesmanClearBtn_Clicked(object sender, EventArgs e)
    {
        SalesmanCbo.SelectedIndex = -1;
    }

    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        CustomerCbo.SelectedIndex = -1;
        StatusCbo.SelectedIndex = -1;
        ProjectCbo.SelectedIndex = -1;
        QuotationNumberEntry.Text = "";
        DeliveryAreaEntry.Text = "";
        FollowUpDateFromPicker.SelectedDateTime = null;
        // Null leaves the follow-up date range open on both ends.
        FollowUpDateToPicker.SelectedDateTime = null;
        // The cascade pickers are cleared from the bottom up, with the branch last.
        SalesmanCbo.SelectedIndex = -1;
        TerritoryCbo.SelectedIndex = -1;
        DivisionCbo.SelectedIndex = -1;
        BranchCbo.SelectedIndex = -1;
        // Setting index 2 raises the selection handler, which stores "2" as the key-quotation
        // code.
        KeyQuotationCbo.SelectedIndex = 2;
    }

    private async void SearchButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SearchButtonClicked();
    }

    /// <summary>
    /// Divisions hang on the branch, territories on the division and salesmen on the territory, so
    /// a change reloads every list below it; the current choices stay when they are still listed.
    /// </summary>
    private async void BranchCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The guard stops index changes made during the view model's own load from starting
        // reloads.
        if (BindingContext.IsLoading)
            return;
        // The loads are awaited in order because each list depends on the choice above it. Each
        // keeps the current choice's ID so the choice stays when it is still listed.
        await BindingContext.LoadDivision(BindingContext.QuotationSearch.Division?.ID);
        await BindingContext.LoadTerritory(BindingContext.QuotationSearch.Territory?.ID);
        await BindingContext.LoadSalesman(BindingContext.QuotationSearch.Salesman?.ID);
    }

    private async void DivisionCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (BindingContext.IsLoading)
            return;
        await BindingContext.LoadTerritory(BindingContext.QuotationSearch.Territory?.ID);
        await BindingContext.LoadSalesman(BindingContext.QuotationSearch.Salesman?.ID);
    }

    private async void TerritoryCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (BindingContext.IsLoading)
            return;
        await BindingContext.LoadSalesman(BindingContext.QuotationSearch.Salesman?.ID);
    }

    private void KeyQuotationCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The -1 from clearing is not written back, so the stored code keeps its last value.
        if (KeyQuotationCbo.SelectedIndex >= 0)
            BindingContext.QuotationSearch.KeyQuotation = KeyQuotationCbo.SelectedIndex.ToString();
    }
}
