using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
{
}
