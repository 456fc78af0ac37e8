/*
 * Detail page: builds its layout from XAML, receives its view model through the constructor and
 * hands the edit button's click to that view model.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRequestDetailPage : BasePage<ECRequestDetailViewModel>
{
    public ECRequestDetailPage(ECRequestDetailViewModel viewModel)
            : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EditButton_Clicked(object sender, EventArgs e)
    {
        // The click handler does no work itself; the view model's EditButtonClicked decides what
        // editing does.
        await BindingContext.EditButtonClicked();
    }
}
