namespace Lantano.LORBELIA.MAUI.Views;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<ViewModels.DAAuthorizingRequestDetailViewModel>
{
}
