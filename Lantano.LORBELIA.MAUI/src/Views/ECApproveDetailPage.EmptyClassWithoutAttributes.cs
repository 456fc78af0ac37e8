using Lantano.LORBELIA.MAUI.Enums;
using Lantano.LORBELIA.MAUI.Resx;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Views.Shared.Controls;
using Lantano.LORBELIA.MAUI.Views.Usercontrol;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
}
