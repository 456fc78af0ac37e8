/*
 * Page whose constructor passes the supplied view model to the generic base page, then builds its
 * compiled XAML.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ECClaimListPage : BasePage<ECClaimListViewModel>
    {


        public ECClaimListPage(ECClaimListViewModel viewModel)
        : base(viewModel)
        {
            InitializeComponent();
        }



    }
}
