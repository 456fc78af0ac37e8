using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Repositories;
using Lantano.LORBELIA.MAUI.Repositories.Interface;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
}
