using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
}
