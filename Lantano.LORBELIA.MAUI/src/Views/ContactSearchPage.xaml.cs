/*
 * Acts as the code-behind for a contact search page: it forwards tab taps and the search click to
 * the binding context, and clears input fields directly on the named controls. Tapping the company
 * or person area switches the search tab, while each clear button empties one entry or resets the
 * country picker.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.ListView;
using Microsoft.Maui.Controls;
using static Lantano.LORBELIA.MAUI.Models.ContactSearch;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ContactSearchPage : BasePage<ContactSearchViewModel>
{
    /// <summary>
    /// The view model goes to the base page, and the handlers reach it through BindingContext;
    /// InitializeComponent must run before any handler touches the named controls.
    /// </summary>
    public ContactSearchPage(ContactSearchViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private void CompanySearch_Tapped(object sender, EventArgs e)
    {
        this.BindingContext.ChangeSeachTab(TypeOfContactType.Company);
    }

    private void PersonSearch_Tapped(object sender, EventArgs e)
    {
        this.BindingContext.ChangeSeachTab(TypeOfContactType.Person);
    }

    private void SAPCodeClearBtn_Clicked(object sender, EventArgs e)
    {
        this.SAPCodeEntry.Text = "";
    }

    private void CompanyNameClearBtn_Clicked(object sender, EventArgs e)
    {
        this.CompanyNameEntry.Text = "";
    }

    private void OfficialNameClearBtn_Clicked(object sender, EventArgs e)
    {
        this.OfficialNameEntry.Text = "";
    }

    private void CityClearBtn_Clicked(object sender, EventArgs e)
    {
        this.CityEntry.Text = "";
    }

    private void FirstNameClearBtn_Clicked(object sender, EventArgs e)
    {
        this.FirstNameEntry.Text = "";
    }

    private void LastNameClearBtn_Clicked(object sender, EventArgs e)
    {
        this.LastNameEntry.Text = "";
    }

    private void CountryClearBtn_Clicked(object sender, EventArgs e)
    {
        // Index -1 leaves the picker with no selection rather than selecting its first country.
        this.CountryCbo.SelectedIndex = -1;
    }

    /// <summary>
    /// Does the work of every single-field clear handler at once, on the controls themselves.
    /// </summary>
    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        this.SAPCodeEntry.Text = "";
        this.CompanyNameEntry.Text = "";
        this.OfficialNameEntry.Text = "";
        this.CityEntry.Text = "";
        this.FirstNameEntry.Text = "";
        this.LastNameEntry.Text = "";
        this.CountryCbo.SelectedIndex = -1;
    }

    /// <summary>
    /// The handler must return void, so it is async void and awaits the view model's search.
    /// </summary>
    private async void SearchButton_Clicked(object sender, EventArgs e)
    {
         await  this.BindingContext.SearchButtonClicked();
    }
}
