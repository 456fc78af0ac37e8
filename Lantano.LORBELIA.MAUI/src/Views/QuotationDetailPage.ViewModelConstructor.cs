/*
 * Builds the quotation detail page from a supplied view model, which goes to the generic base
 * page.
 */
using Lantano.LORBELIA.MAUI.Infrastructure;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    public QuotationDetailPage(QuotationDetailViewModel viewModel) : base(viewModel)
    {
        // Loads the page markup after the base constructor has already received the view model.
        InitializeComponent();
    }
}
