using CommunityToolkit.Maui.Alerts;
using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Buttons;
using Camera.MAUI;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
    {
        
    }
}
