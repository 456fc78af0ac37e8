using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.StyleSheets;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Models.Converters;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using static Microsoft.Maui.ApplicationModel.Permissions;
using static Lantano.LORBELIA.MAUI.Helpers.Enums;
using static Lantano.LORBELIA.MAUI.MonkeyData;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
}
