using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;


using static Lantano.LORBELIA.MAUI.Popups.ReportPopup;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupReportParamsPage: Popup<ReportParameters>
{
    private ReportParametersViewModel _viewModel { get; set; }
    public PopupReportParamsPage(ReportParametersViewModel viewModel)
    {
        InitializeComponent();
        _viewModel= viewModel;
        // Bindings declared in the XAML resolve against this view model once it is the binding
        // context.
        this.BindingContext = viewModel;
    }
}
