/*
 * Page code-behind that receives its view model by constructor and hands it to the generic base
 * page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class LGTruckLoadCheckListPage : BasePage<LGTruckLoadCheckListViewModel>
{
    public LGTruckLoadCheckListPage(LGTruckLoadCheckListViewModel viewModel)
        : base(viewModel)
    {
        // Loads the controls declared in this page's XAML markup.
        InitializeComponent();
    }
}
