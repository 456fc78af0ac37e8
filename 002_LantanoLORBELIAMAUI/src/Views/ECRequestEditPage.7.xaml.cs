using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
{
    
}
