/*
 * Page that takes its view model by constructor and passes it to the base page.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class QuotationLineDetailPage : BasePage<QuotationLineDetailViewModel>
{
    public QuotationLineDetailPage(QuotationLineDetailViewModel viewModel)
        : base(viewModel)
    {
        // Builds the compiled XAML controls after the base constructor runs.
        InitializeComponent();
    }
}
