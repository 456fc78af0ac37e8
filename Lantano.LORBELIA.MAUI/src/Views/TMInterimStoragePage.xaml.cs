/*
 * Code-behind for an entry form whose BindingContext is the view model. Changing the operator or
 * material picker asks the view model to load shift or tank-type data for the chosen ID, and clear
 * buttons reset single controls or the whole form. A batch-number picker opens on demand, copies
 * the picked value into the entry and hides again. Saving is handed to the view model.
 */
using CommunityToolkit.Mvvm.Messaging;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMInterimStoragePage : BasePage<TMInterimStorageViewModel>
{
    public TMInterimStoragePage(TMInterimStorageViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private async void OperatorCbo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // When no operator is selected, `?.` passes a null ID. Clearing via SelectedIndex = -1
        // also raises this event.
        await BindingContext.LoadShift(BindingContext.InterimStorage.Operator?.ID);
    }

    private void OperatorClearBtn_Clicked(object? sender, EventArgs e)
    {
        OperatorCbo.SelectedIndex = -1;
    }


    #region Shift

    private void ShiftClearBtn_Clicked(object? sender, EventArgs e)
    {
        ShiftCbo.SelectedIndex = -1;
    }

    #endregion

    #region Material

    private async void MaterialCbo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Same pattern as the operator handler: a missing material yields a null ID.
        await BindingContext.LoadTankType(BindingContext.InterimStorage.Material?.ID);
    }

    private void MaterialClearBtn_Clicked(object? sender, EventArgs e)
    {
        MaterialCbo.SelectedIndex = -1;
    }

    #endregion

    #region TankType

    private void TankTypeClearBtn_Clicked(object? sender, EventArgs e)
    {
        TankTypeCbo.SelectedIndex = -1;
    }

    #endregion

    #region BatchNo

    private async void BatchNoPicker_Clicked(object? sender, EventArgs e)
    {
        await BindingContext.LoadBatchNo();
        BatchNoCbo.IsVisible = true;
        // Focusing the picker lets BatchNoCbo_Unfocused hide it once the user leaves it.
        BatchNoCbo.Focus();
    }

    private void BatchNoCbo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // SelectedItem can be null, for example after the items are reloaded, so the entry stays
        // unchanged and the picker stays open.
        if (BatchNoCbo.SelectedItem != null)
        {
            BatchNoEntry.Text = BatchNoCbo.SelectedItem.ToString();
            BatchNoCbo.IsVisible = false;
        }
    }

    private void BatchNoCbo_Unfocused(object? sender, FocusEventArgs e)
    {
        BatchNoCbo.IsVisible = false;
    }

    private void BatchNoClearBtn_Clicked(object? sender, EventArgs e)
    {
        BatchNoEntry.Text = "";
    }

    #endregion

    #region Description

    private void DescriptionClearBtn_Clicked(object? sender, EventArgs e)
    {
        DescriptionEditor.Text = "";
    }

    #endregion

    private void ClearButton_Clicked(object? sender, EventArgs e)
    {
        // Each reset may raise its picker's SelectedIndexChanged, so the operator and material
        // handlers can run again.
        OperatorCbo.SelectedIndex = -1;
        ShiftCbo.SelectedIndex = -1;
        MaterialCbo.SelectedIndex = -1;
        TankTypeCbo.SelectedIndex = -1;
        BatchNoEntry.Text = "";
        DescriptionEditor.Text = "";
    }

    private async void SaveButton_Clicked(object? sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
