using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Constants;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PAPriceApproveDetailPage : BasePage<PAPriceApproveDetailViewModel>
{
}
