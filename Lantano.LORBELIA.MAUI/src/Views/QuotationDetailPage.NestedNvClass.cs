/*
 * Nests a private sealed class in the page; its constructor sets no state.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    private sealed partial class nv
    {
        public nv()
        {
        }
    }
}
