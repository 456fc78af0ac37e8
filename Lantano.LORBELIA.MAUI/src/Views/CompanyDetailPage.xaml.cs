/*
 * Page that receives its view model through its constructor and hands it to its base class.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{
    public CompanyDetailPage(CompanyDetailViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
