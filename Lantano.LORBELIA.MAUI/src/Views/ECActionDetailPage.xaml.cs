/*
 * Code-behind page that builds its XAML layout and hands the edit button's click to the view
 * model's edit handler.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Controls;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECActionDetailPage : BasePage<ECActionDetailViewModel>
{
    public ECActionDetailPage(ECActionDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Event handlers must return void, so this is async void, and exceptions from the awaited call
    /// are not caught here.
    /// </summary>
    private async void EditButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.EditButtonClicked();
    }
}
