/*
 * Builds a page that passes its injected view model to the generic base page, then loads its XAML
 * layout.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.ListView;
using Microsoft.Maui.Controls;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class DAAuthorizingRequestListPage : BasePage<DAAuthorizingRequestListViewModel>
{
    public DAAuthorizingRequestListPage(DAAuthorizingRequestListViewModel viewModel) : base(viewModel)
    {
        // Runs after the base constructor has received the view model, so the markup is created
        // once that view model is in place.
        InitializeComponent();
    }
}
