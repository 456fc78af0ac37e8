/*
 * Loads one quotation row, identified by the ID handed to Prepare, and offers a command that opens
 * a company's detail page.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class QuotationLineDetailViewModel : BaseViewModel
    {
        #region Constructors

        public QuotationLineDetailViewModel()
        {
        }

        #endregion

        #region Public methods

        public override void Prepare(Guid id, Dictionary<string, object>? otherParams = null)
        {
            // Stores the row ID that LoadData reads, so Prepare must run before the data is
            // loaded.
            tranRowId = id;
        }

        #endregion

        #region Protected methods

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // On reloads the row is fetched after the accessibility check; on the first load it is
            // fetched straight away.
            QuotationRow = await LORBELIARestApi.QuotationRowGet(tranRowId);
            OnPropertyChanged(nameof(QuotationRow));
        }

        #endregion

        #region Commands

        [RelayCommand]
        async Task CompanyClicked(Guid companyID)
        {
            await NavigationService.ShowPageEx<CompanyDetailPage>(companyID, savePage: true);
        }

        #endregion

        #region Private properties

        private Guid tranRowId;

        #endregion

        #region Public properties

        public QuotationRow QuotationRow { get; set; }

        #endregion
    }
}
