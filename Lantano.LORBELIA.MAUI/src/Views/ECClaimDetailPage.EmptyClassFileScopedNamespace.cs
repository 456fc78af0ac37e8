using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{

}
