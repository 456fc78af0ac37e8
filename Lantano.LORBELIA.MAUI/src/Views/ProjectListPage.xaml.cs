/*
 * Builds the project list page, passing its injected view model to the base page.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ProjectListPage
{
    public ProjectListPage(ProjectListViewModel viewModel) : base(viewModel)
    {
        // Loads the page's XAML layout.
        InitializeComponent();
    }
}
