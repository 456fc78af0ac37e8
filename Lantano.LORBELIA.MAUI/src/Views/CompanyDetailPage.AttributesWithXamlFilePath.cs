using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Views\\CompanyDetailPage.xaml")]
public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{

}
