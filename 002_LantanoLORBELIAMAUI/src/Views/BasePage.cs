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
