using Maui.NullableDateTimePicker;
using Microsoft.Maui.Controls.Shapes;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.Common.Models.DTO;
using Lantano.LORBELIA.MAUI.Common.Models.DTO;
using Lantano.LORBELIA.Shared.Models;
using Lantano.LORBELIA.MAUI.Helpers;
namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
}
