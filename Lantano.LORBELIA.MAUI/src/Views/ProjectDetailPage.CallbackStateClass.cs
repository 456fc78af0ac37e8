using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
    private sealed partial class CallbackState
    {
    }
}
