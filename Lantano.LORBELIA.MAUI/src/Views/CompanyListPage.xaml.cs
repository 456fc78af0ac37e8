/*
 * Company list page that takes its view model through the constructor and passes it to the base
 * page.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CompanyListPage : BasePage<CompanyListViewModel>
{
    public CompanyListPage(CompanyListViewModel viewModel) : base(viewModel)
    {
        // Builds the markup controls after the base constructor has already received the view
        // model.
        InitializeComponent();
    }
}
