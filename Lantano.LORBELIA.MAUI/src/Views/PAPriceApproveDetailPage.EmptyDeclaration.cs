using Lantano.LORBELIA.MAUI.Extensions;
using Lantano.LORBELIA.MAUI.ViewModels;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Controls.Shapes;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PAPriceApproveDetailPage : BasePage<PAPriceApproveDetailViewModel>
{
}
