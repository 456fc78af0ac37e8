/*
 * Base for the app's content pages. The constructor makes the given view model the binding
 * context, resolves navigation and popup services, and subscribes to the view model's
 * load-completed event. Each appearance calls the view model's Initialize. The hardware back
 * button and the back handler both close the page only after UserCanLeavePage agrees.
 */
using CommunityToolkit.Maui;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    public abstract class BasePage<TViewModel> : BasePage where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Hides the base property to return the typed view model; the cast throws if another type
        /// was assigned.
        /// </summary>
        public new TViewModel BindingContext => (TViewModel)base.BindingContext;

        protected BasePage(TViewModel viewModel) : base(viewModel)
        {
        }
    }
}

namespace Lantano.LORBELIA.MAUI.Views
{
    public abstract class BasePage : ContentPage
    {
        protected BasePage(BaseViewModel viewModel)
        {
            // This must come before the subscription below, because the hiding BindingContext
            // property reads and casts base.BindingContext.
            base.BindingContext = viewModel;
            NavigationService = Resolver.Resolve<INavigationService>();
            PopupService = Resolver.Resolve<IPopupService>();

            // The view model raises this after every load, whether it failed or not; subclasses
            // override the virtual handler to react.
            BindingContext.LoadDataCompleted += LoadDataCompleted;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Initialize runs on every appearance, including a return from another page.
            BindingContext.Initialize();
        }

        protected virtual void LoadDataCompleted(object sender, EventArgs e)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            BackButtonTapped(null, null);
            // Returning true marks the hardware back press as handled, so the page closes only
            // through BackButtonTapped.
            return true;
        }

        public virtual async void BackButtonTapped(object sender, EventArgs e)
        {
            if (await UserCanLeavePage())
            {
                await NavigationService.CloseActivePage();
            }
        }

        /// <summary>
        /// Leaving is allowed by default; an override that returns false keeps the page open for
        /// both back paths.
        /// </summary>
        public virtual async Task<bool> UserCanLeavePage()
        {
            await Task.CompletedTask;
            return true;
        }

        public async void LoginToolbarItem_Clicked(object sender, EventArgs e)
        {
            var item = sender as Button;
            // The button stays disabled while the login page opens, so repeated taps cannot start
            // a second navigation.
            item.IsEnabled = false;
            try
            {
                await NavigationService.ShowPageEx<LoginPage>(false);
            }
            finally
            {
                item.IsEnabled = true;
            }
        }

        internal INavigationService NavigationService { get; }
        internal IPopupService PopupService { get; }

        public new BaseViewModel BindingContext => (BaseViewModel)base.BindingContext;
    }
}
