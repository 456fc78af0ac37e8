/*
 * Hands the view model it is given to the base page, then builds the controls declared in its
 * XAML.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECOrderRowDetailPage : BasePage<ECOrderRowDetailViewModel>
{
    public ECOrderRowDetailPage(ECOrderRowDetailViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }
}
