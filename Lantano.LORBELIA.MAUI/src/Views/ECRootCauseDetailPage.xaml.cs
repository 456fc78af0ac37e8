/*
 * Page code-behind that takes its view model through the constructor and passes edit-button clicks
 * on to the binding context.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRootCauseDetailPage : BasePage<ECRootCauseDetailViewModel>
{  
    public ECRootCauseDetailPage(ECRootCauseDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Async void matches the event handler signature, so the click returns before the awaited work
    /// finishes.
    /// </summary>
    private async void EditButton_Clicked(object sender, EventArgs e)
    {
       await BindingContext.EditButtonClicked();
   }
}
