/*
 * Page whose view model comes in through the constructor and goes to the base page before the XAML
 * is loaded.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;
public partial class DAAuthHistoryPage : BasePage<DAAuthHistoryViewModel>
{
    public DAAuthHistoryPage(DAAuthHistoryViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
