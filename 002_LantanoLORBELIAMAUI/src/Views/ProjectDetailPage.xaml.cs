#pragma warning disable CS0618 // Type or member is obsolete
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
    /// <summary>
    /// The view model arrives through the constructor and is handed to BasePage before the XAML
    /// loads.
    /// </summary>
    public ProjectDetailPage(ProjectDetailViewModel viewModel)
    : base(viewModel)
    {
        // Loads the compiled XAML layout; the XamlCompilation attribute compiles it at build time.
        InitializeComponent();
    }
}
