/*
 * Keeps the quotation detail view model in step with the page's visibility, turning edit mode off
 * and refreshing the chat list each time the page appears.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Controls.Xaml;
using NullableDateTimePicker;
using Lantano.LORBELIA.MAUI.Extensions;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // This runs before the view model's own appearing step, so every return to the page starts
        // outside edit mode.
        SetEditMode(false);
        viewModel.OnAppearing();

        // Refresh chat list when page appears
        _ = viewModel.RefreshChatListAsync();
    }
    protected override void OnDisappearing() { base.OnDisappearing(); viewModel.OnDisAppearing(); }
}
