using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI
{
    public partial class App : Application
    {
        private readonly IServiceProvider services;

        public App(IServiceProvider services)
        {
            this.services = services;
            InitializeComponent();
        }

        /// <summary>
        /// A stored user goes straight to the menu; otherwise the login page opens.
        /// </summary>
        protected override Window CreateWindow(IActivationState activationState)
        {
            Page start = string.IsNullOrEmpty(Settings.UserID)
                ? services.GetRequiredService<LoginPage>()
                : services.GetRequiredService<MenuPage>();
            return new Window(new NavigationPage(start));
        }
    }
}
