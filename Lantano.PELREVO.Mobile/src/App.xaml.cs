using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.ViewModels;
using Lantano.PELREVO.Mobile.Views;

namespace Lantano.PELREVO.Mobile;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The window holds a NavigationPage rooted at the menu when a user is stored (in the user's
    /// language), else at the login page.
    /// </summary>
    protected override Window CreateWindow(IActivationState activationState)
    {
        Page page;
        if (LoginViewModel.IsUserEmpty)
        {
            page = Resolver.Resolve<LoginPage>();
        }
        else
        {
            Global.SetCultureInfo();
            page = Resolver.Resolve<MenuPage>();
        }
        return new Window(new NavigationPage(page));
    }
}
