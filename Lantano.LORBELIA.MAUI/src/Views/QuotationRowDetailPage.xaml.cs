using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

/// <summary>
/// Page showing the details of a quotation row
/// </summary>
public partial class QuotationRowDetailPage : BasePage<QuotationRowDetailViewModel>
{
    /// <summary>
    /// The view model comes in through the constructor and is passed to the base page.
    /// </summary>
    public QuotationRowDetailPage(QuotationRowDetailViewModel viewModel)
        : base(viewModel)
    {
        // Must run first so the XAML bindings exist before the page is shown.
        InitializeComponent();
    }
}
