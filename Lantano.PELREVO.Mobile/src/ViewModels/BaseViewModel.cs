/*
 * Base for view models that are built by the container but hand out their services through
 * Resolver, so the constructor takes no parameters. Initialize records this instance as the shared
 * current view model and runs LoadData on the first call, or later only when RefreshPending was
 * set. Refresh reloads only after that first load and while no load runs. Both paths go through
 * InternalLoadData, which drives IsBusy, shows errors, can close the page after a failed first
 * load, and raises LoadDataCompleted.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public abstract class BaseViewModel : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Shared by all instances: Initialize sets it, the constructor reads it into Caller, and
        /// ResetCaller clears it.
        /// </summary>
        private static BaseViewModel currentViewModel = null;

        private bool initialized = false;
        private bool isBusy = false;
        private bool loading = false;

        #endregion

        #region Private Methods

        protected BaseViewModel()
        {
            RestApi = Resolver.Resolve<IKCCLRestApiClient>();
            NavigationService = Resolver.Resolve<INavigationService>();

            // Caller is whichever view model last ran Initialize before this one was constructed,
            // or null.
            Caller = currentViewModel;
        }

        public virtual void Prepare(Guid id, Dictionary<string, object> otherParams) { }

        public async void Initialize()
        {
            currentViewModel = this;

            if (!initialized || RefreshPending)
            {
                // The first call loads with initializing true; a later call made because of
                // RefreshPending loads with false.
                var init = !initialized;

                // Both flags change before the await, so a second Initialize during the load does
                // not start another one.
                initialized = true;
                RefreshPending = false;
                try
                {
                    await InternalLoadData(init);
                }
                catch (Exception ex)
                {
                    // InternalLoadData already catches LoadData failures, so only errors thrown
                    // outside LoadData get here.
                    await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message, null);
                }
            }
        }

        protected abstract Task LoadData(bool initializing);

        public async Task Refresh()
        {
            // A RefreshView bound to IsBusy runs RefreshCommand whenever IsBusy turns true: before
            // the first load and while a load runs, that is not a refresh of its own.
            if (!initialized || loading)
                return;
            await InternalLoadData(false);
        }

        public event EventHandler LoadDataCompleted;

        private async Task InternalLoadData(bool initializing)
        {
            loading = true;
            IsBusy = true;
            try
            {
                await LoadData(initializing);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message, null);

                // Only a failed first load of a view model with a Caller closes the page; a failed
                // refresh leaves it open.
                if (initializing && Caller != null)
                {
                    await NavigationService.CloseActivePage();
                }
            }
            finally
            {
                // Reset even on failure, otherwise Refresh would return early from then on.
                loading = false;
                IsBusy = false;
                LoadDataCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Without a Caller, a failed first load no longer closes the page; resetCurrentToo also
        /// leaves the next constructed view model without one.
        /// </summary>
        internal static void ResetCaller(bool resetCurrentToo)
        {
            if (currentViewModel != null)
                currentViewModel.Caller = null;

            if (resetCurrentToo)
                currentViewModel = null;
        }

        #endregion

        #region Public Properties

        internal IKCCLRestApiClient RestApi { get; }
        internal INavigationService NavigationService { get; }

        internal bool RefreshPending { get; set; }
        internal BaseViewModel Caller { get; private set; }

        public bool IsBusy
        {
            // Reads true before the first load, so a bound busy indicator shows before any data
            // arrives.
            get => isBusy || !initialized;
            set => SetProperty(ref isBusy, value);
        }

        public string UserName => Settings.UserName;

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command around Refresh.
        /// </summary>
        public IAsyncRelayCommand RefreshCommand => new AsyncRelayCommand(Refresh);

        #endregion
    }
}
