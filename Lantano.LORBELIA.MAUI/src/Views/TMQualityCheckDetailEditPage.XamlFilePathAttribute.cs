using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Lantano.LORBELIA.MAUI.Controls.Shared;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlFilePath("Views\\TMQualityCheckDetailEditPage.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
    {
    }
}
