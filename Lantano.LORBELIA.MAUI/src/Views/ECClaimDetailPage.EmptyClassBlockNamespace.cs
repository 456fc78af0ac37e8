using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
    {
    }
}
