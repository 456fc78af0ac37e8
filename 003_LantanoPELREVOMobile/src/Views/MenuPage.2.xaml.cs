using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
}
