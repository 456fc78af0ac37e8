using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Infrastructure;
using System.Runtime.CompilerServices;
using Lantano.LORBELIA.MAUI.ViewModels;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Views\\DAAuthorizingRequestDetailPage.xaml")]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
}
