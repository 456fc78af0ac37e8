/*
 * Code-behind for a compiled XAML page that receives its view model through the constructor and
 * passes it to the generic base page.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class ProjectProductDetailPage : BasePage<ProjectProductDetailViewModel>
{
	public ProjectProductDetailPage(ProjectProductDetailViewModel viewModel)
            : base(viewModel)
	{
		// Builds the controls declared in the page's XAML, so they exist before the page is used.
		InitializeComponent();
	}
}
