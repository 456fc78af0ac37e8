using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;
namespace Lantano.LORBELIA.MAUI.Views;

[XamlFilePath("Views\\ECRequestEditPage.xaml")]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
{
}
