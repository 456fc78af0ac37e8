/*
 * Shared base for the app's view models: it resolves the REST client and navigation service at
 * construction, runs a derived class's LoadData once or again on request, reports busy state and
 * tracks PDF report progress. A view model is built, may get parameters through Prepare, and then
 * Initialize marks it as current and loads its data. A reload happens when RefreshPending is set
 * or Refresh is called after the first load. The static currentViewModel is shared by every
 * instance, and each new view model takes it as its Caller, so the order of Initialize calls
 * decides that chain. Icon messages from the messenger update BackTaskIcon.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Platform;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public abstract class BaseViewModel : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Shared by all view models: Initialize writes it and the constructor reads it to fill
        /// Caller.
        /// </summary>
        private static BaseViewModel currentViewModel = null;

        /// <summary>
        /// Stays false until the first Initialize call, and IsBusy reads true while it is false.
        /// </summary>
        private bool initialized = false;
        private bool isBusy = false;
        /// <summary>
        /// True only while InternalLoadData runs; Refresh checks it so loads do not overlap.
        /// </summary>
        private bool loading = false;
        private string? backTaskIcon;

        // PDF printing progress
        private string? printProgressText;
        private double printProgressValue;
        private bool showPrintProgress;
        private bool isPdfSavePending;

        #endregion

        #region Private Methods

        protected BaseViewModel()
        {
            LORBELIARestApi = Resolver.Resolve<IFABSRestApiClient>();
            NavigationService = Resolver.Resolve<INavigationService>();

            // Takes the view model initialized most recently before this one was built, for
            // example a list page's view model when a detail view model is created from it. It is
            // null if none has been initialized yet or ResetCaller cleared it.
            Caller = currentViewModel;

            BackTaskIcon = Global.GetBackTaskIcon();
            // The default messenger holds recipients weakly, so this registration does not keep
            // the view model alive.
            WeakReferenceMessenger.Default.Register<IconMessage>(this, HandleIconMessage);
        }

        public virtual void Prepare(Guid id, Dictionary<string, object> otherParams) { }

        /// <summary>
        /// Because the method is async void, callers cannot await it, so exceptions are caught here
        /// and shown instead of being thrown.
        /// </summary>
        public async void Initialize()
        {
            currentViewModel = this;

            if (!initialized || RefreshPending)
            {
                // Read before initialized is set, so the first call passes true to LoadData and
                // later calls made because of RefreshPending pass false.
                var init = !initialized;

                // Both flags are set before the await, so a second Initialize during the load does
                // not start another one.
                initialized = true;
                RefreshPending = false;
                try
                {
                    await InternalLoadData(init);
                }
                catch (Exception ex)
                {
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

        public event EventHandler? LoadDataCompleted;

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

                // After a failed first load, the page closes only if this view model was opened
                // from another one (Caller set).
                if (initializing && Caller != null)
                {
                    await NavigationService.CloseActivePage();
                }
            }
            finally 
            {
                loading = false;
                IsBusy = false;
                // Raised after both successful and failed loads.
                LoadDataCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cuts the current view model's link to its caller; with resetCurrentToo, the next view
        /// model built gets no Caller.
        /// </summary>
        internal static void ResetCaller(bool resetCurrentToo)
        {
            if (currentViewModel != null) 
                currentViewModel.Caller = null;

            if (resetCurrentToo)
                currentViewModel = null;
        }

        private void HandleIconMessage(object recipient, IconMessage message)
        {
            BackTaskIcon = message.Value;
            OnPropertyChanged(nameof(BackTaskIcon));
        }

        #endregion

        #region Public Properties

        internal IFABSRestApiClient LORBELIARestApi { get; }
        internal INavigationService NavigationService { get; }

        internal bool RefreshPending { get; set; }
        internal BaseViewModel Caller { get; private set; }

        public bool IsBusy
        {
            // Reads true before the first load, so a bound indicator shows at once; the setter
            // writes only the field.
            get => isBusy || !initialized;
            set => SetProperty(ref isBusy, value);
        }

        public BaseViewModel Self => this;
        public static BaseViewModel CurrentViewModel => currentViewModel;

        public bool IsReportPrintPossible => Settings.ShowPrint;

        public ReportParameters? ReportParams { get; set; }

        /// <summary>
        /// Shows the progress UI, then awaits ReportRequest, which sends status text and a progress
        /// value through the two callbacks. The inner finally hides the progress UI on success and
        /// on failure, and the outer catch shows any exception as an error.
        /// </summary>
        public async Task PrintPDF(ReportParameters parameters)
        {
            try
            {
                // Build the request for the server to generate the pdf report
                var report = new ReportRequest
                {
                    ID = Guid.NewGuid(),
                    Type = "P",
                    ReportName = parameters.ReportName,
                    Parameters = parameters.Parameters,
                    FileName = parameters.FileName
                };

               
                // Init progress UI
                PrintProgressValue = 0;
                PrintProgressText = "";
                ShowPrintProgress = true;
                IsPdfSavePending = true;

                try
                {
                    // Request report
                    await LORBELIARestApi.ReportRequest(
                        report,
                        status => PrintProgressText = status,
                        progress => PrintProgressValue = progress);
                }
                finally
                {
                    ShowPrintProgress = false;
                    IsPdfSavePending = false;
                }
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.Message);
            }
        }

        // PDF printing progress properties
        public bool IsPdfSavePending
        {
            get => isPdfSavePending;
            private set
            {
                isPdfSavePending = value;
                OnPropertyChanged(nameof(IsPdfSavePending));
            }
        }

        public bool ShowPrintProgress
        {
            get => showPrintProgress;
            private set
            {
                showPrintProgress = value;
                OnPropertyChanged(nameof(ShowPrintProgress));
            }
        }

        public string? PrintProgressText
        {
            get => printProgressText;
            set
            {
                printProgressText = value;
                OnPropertyChanged(nameof(PrintProgressText));
            }
        }

        public double PrintProgressValue
        {
            get => printProgressValue;
            private set
            {
                // Divides the raw value by 100, so a reported 45 is stored as 0.45.
                printProgressValue = value / 100;
                OnPropertyChanged(nameof(PrintProgressValue));
            }
        }

        public string? BackTaskIcon
        {
            get => backTaskIcon;
            set
            {
                backTaskIcon = value;
                OnPropertyChanged(nameof(BackTaskIcon));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new command instance is created every time this property is read.
        /// </summary>
        public IAsyncRelayCommand RefreshCommand => new AsyncRelayCommand(Refresh);

        #endregion
    }
}
