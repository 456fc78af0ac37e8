/*
 * A detail page whose Edit button hands over to the view model's EditButtonClicked; the page holds
 * no logic of its own.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECCommunicationDetailPage : BasePage<ECCommunicationDetailViewModel>
{
    public ECCommunicationDetailPage(ECCommunicationDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EditButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.EditButtonClicked();
    }
}
