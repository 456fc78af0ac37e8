/*
 * Code-behind for a project search form: each clear button empties a text entry or sets a
 * selector's SelectedIndex to -1, the clear-all button resets all six fields, and searching and
 * territory changes are handed to the view model received in the constructor and reached through
 * BindingContext.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ProjectSearchPage : BasePage<ProjectSearchViewModel>
{
    public ProjectSearchPage(ProjectSearchViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private void ProjectSAPCodeClearBtn_Clicked(object sender, EventArgs e)
    {
        ProjectSAPCodeEntry.Text = "";
    }

    private void ProjectNameClearBtn_Clicked(object sender, EventArgs e)
    {
        ProjectNameEntry.Text = "";
    }

    private void TerritoryClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 leaves the selector with no selected item.
        TerritoryCbo.SelectedIndex = -1;
    }

    private void SalesmanClearBtn_Clicked(object sender, EventArgs e)
    {
        SalesmanCbo.SelectedIndex = -1;
    }

    private void SpecifierClearBtn_Clicked(object sender, EventArgs e)
    {
        SpecifierCbo.SelectedIndex = -1;
    }

    private void StatusClearBtn_Clicked(object sender, EventArgs e)
    {
        StatusCbo.SelectedIndex = -1;
    }

    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        ProjectSAPCodeEntry.Text = "";
        ProjectNameEntry.Text = "";
        SalesmanCbo.SelectedIndex = -1;
        SpecifierCbo.SelectedIndex = -1;
        TerritoryCbo.SelectedIndex = -1;
        StatusCbo.SelectedIndex = -1;
    }

    private async void SearchButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SearchButtonClicked();
    }

    private async void TerritoryCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Reloads the salesman and then the specifier list after a territory change, passing each
        // current selection's ID, or null when nothing is selected.
        await BindingContext.LoadSalesman(BindingContext.ProjectSearch.Salesman?.ID, false);
        await BindingContext.LoadSpecifier(BindingContext.ProjectSearch.Specifier?.ID, false);
    }
}
