/*
 * Code-behind for the page that inserts a quality check detail, where read-only entries act as
 * triggers for hidden pickers. Focusing an entry drops its focus, asks the view model to load
 * options, then shows and focuses the matching picker, and picking a value or losing focus hides
 * it again. Filter buttons open a text popup seeded through the shared Global.PopupDictionary,
 * store the returned text as the view model's filter and reload the list with it. Changing or
 * clearing the production or sales order resets the check type, and save and cancel are handed
 * straight to the view model.
 */
using CommunityToolkit.Maui.Core;
using System;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class TMQualityCheckDetailInsertPage : BasePage<TMQualityCheckDetailInsertViewModel>
    {
        public TMQualityCheckDetailInsertPage(TMQualityCheckDetailInsertViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

        private async void ProdOrderEntry_Focused(object sender, EventArgs e)
        {
            // Dropping focus first means a later tap raises Focused again, so the list is reloaded
            // each time the entry is touched.
            ProdOrderEntry.Unfocus();

            // The load is awaited before the picker is shown, so the picker opens with the freshly
            // loaded items.
            await BindingContext.LoadProdOrder(BindingContext.ProdOrderFilter, BindingContext.ProdOrder);

            ProdOrderCbo.IsVisible = true;
            ProdOrderCbo.Focus();
        }

        private void ProdOrderCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change of production order clears the check type, so the check type has to be
            // picked again after the order.
            CheckTypeCbo.SelectedIndex = -1;
            ProdOrderCbo.IsVisible = false;
        }

        private void ProdOrderCbo_Unfocused(object sender, FocusEventArgs e)
        {
            ProdOrderCbo.IsVisible = false;
        }

        private async void ProdOrderFilterButton_Clicked(object sender, EventArgs e)
        {
            ProdOrderEntry.Unfocus();

            // Cleared before the two Add calls so the dictionary holds only this popup's Name and
            // Value entries.
            Global.PopupDictionary.Clear();
            Global.PopupDictionary.Add("Name", "Set Production Order Filter");
            Global.PopupDictionary.Add("Value", BindingContext.ProdOrderFilter);

            var result = await PopupService.ShowPopupAsync<PopupFilterPage, string>(Navigation, Global.DefaultPopupOptions);

            // The popup's text becomes the stored filter and is also passed directly to the
            // reload, rather than read back from the property.
            BindingContext.ProdOrderFilter = result.Result;
            await BindingContext.LoadProdOrder(result.Result, BindingContext.ProdOrder);

            ProdOrderCbo.IsVisible = true;
            ProdOrderCbo.Focus();
        }

        private void ProdOrderClearBtn_Clicked(object sender, EventArgs e)
        {
            ProdOrderCbo.SelectedIndex = -1;
            BindingContext.ProdOrderFilter = "";
            CheckTypeCbo.SelectedIndex = -1;
        }

        private async void SalesOrderEntry_Focused(object sender, EventArgs e)
        {
            SalesOrderEntry.Unfocus();

            // Like the production order load, this passes the filter and the view model's
            // ProdOrder, and waits for the load before showing the picker.
            await BindingContext.LoadSalesOrder(BindingContext.SalesOrderFilter, BindingContext.ProdOrder);

            SalesOrderCbo.IsVisible = true;
            SalesOrderCbo.Focus();
        }

        private void SalesOrderCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckTypeCbo.SelectedIndex = -1;
            SalesOrderCbo.IsVisible = false;
        }

        private void SalesOrderCbo_Unfocused(object sender, FocusEventArgs e)
        {
            SalesOrderCbo.IsVisible = false;
        }

        private async void SalesOrderFilterButton_Clicked(object sender, EventArgs e)
        {
            SalesOrderEntry.Unfocus();

            Global.PopupDictionary.Clear();
            Global.PopupDictionary.Add("Name", "Set Sales Order Filter");
            Global.PopupDictionary.Add("Value", BindingContext.SalesOrderFilter);

            var result = await PopupService.ShowPopupAsync<PopupFilterPage, string>(Navigation, Global.DefaultPopupOptions);

            BindingContext.SalesOrderFilter = result.Result;
            await BindingContext.LoadSalesOrder(result.Result, BindingContext.ProdOrder);

            SalesOrderCbo.IsVisible = true;
            SalesOrderCbo.Focus();
        }

        private void SalesOrderClearBtn_Clicked(object sender, EventArgs e)
        {
            // Clearing drops the selection, the stored filter text and the check type together.
            SalesOrderCbo.SelectedIndex = -1;
            BindingContext.SalesOrderFilter = "";
            CheckTypeCbo.SelectedIndex = -1;
        }

        private void DateOfCheckClearBtn_Clicked(object sender, EventArgs e)
        {
            DateOfCheckDatePicker.SelectedDateTime = null;
        }

        private async void CheckTypeEntry_Focused(object sender, EventArgs e)
        {
            CheckTypeEntry.Unfocus();

            await BindingContext.LoadCheckType();

            CheckTypeCbo.IsVisible = true;
            CheckTypeCbo.Focus();
        }

        private void CheckTypeCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Hidden as soon as a value is picked, while the Unfocused handler covers closing the
            // picker without a choice.
            CheckTypeCbo.IsVisible = false;
        }

        private void CheckTypeCbo_Unfocused(object sender, FocusEventArgs e)
        {
            CheckTypeCbo.IsVisible = false;
        }

        private void CheckTypeClearBtn_Clicked(object sender, EventArgs e)
        {
            CheckTypeCbo.SelectedIndex = -1;
        }

        private void UsedCheckSetCbo_Clicked(object sender, EventArgs e)
        {
            UsedCheckSetCbo.SelectedIndex = -1;
        }

        private void OperatorClearBtn_Clicked(object sender, EventArgs e)
        {
            OperatorCbo.SelectedIndex = -1;
        }

        private async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await BindingContext.CancelButtonClicked();
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            await BindingContext.SaveButtonClicked();
        }
    }
}
