/*
 * Page that takes its view model through the constructor and passes it to BasePage.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class BTBackgroundTaskListPage : BasePage<BTBackgroundTaskListViewModel>
{
    public BTBackgroundTaskListPage(BTBackgroundTaskListViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
