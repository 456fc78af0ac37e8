/*
 * Page that hands the view model it receives to the generic base page, then builds its
 * XAML-defined layout.
 */
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class ViscoseErrorLogPage : BasePage<ViscoseErrorLogViewModel>
{
    public ViscoseErrorLogPage(ViscoseErrorLogViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
