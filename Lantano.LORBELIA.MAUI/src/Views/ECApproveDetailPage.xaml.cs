/*
 * Page that passes its view model to BasePage, builds its XAML layout, and shows a fixed info
 * message when its image button is tapped.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
    public ECApproveDetailPage(ECApproveDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Event handlers must return void, so the handler is async void to await the message without
    /// blocking the UI thread.
    /// </summary>
    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
        await Utils.DisplayInfo("TED");

    }
}
