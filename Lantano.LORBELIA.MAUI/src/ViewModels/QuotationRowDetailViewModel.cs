/*
 * Shows one quotation row: Prepare stores the row ID, LoadData fetches the row and publishes it,
 * and CompanyClicked opens a company's detail page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class QuotationRowDetailViewModel : BaseViewModel
    {
        private Guid tranRowId;

        public QuotationRow QuotationRow { get; set; }


        [RelayCommand]
        async Task CompanyClicked(Guid companyID)
        {
            await NavigationService.ShowPageEx<CompanyDetailPage>(companyID);
        }


        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            tranRowId = id;
        }

        protected override async Task LoadData(bool initializing)
        {
            // The accessibility check is skipped on the first load and only done on later reloads.
            if (!initializing)
            {
                await LORBELIARestApi.CheckAccessibility();
            }

            QuotationRow = await LORBELIARestApi.QuotationRowGet(tranRowId);
            // QuotationRow is a plain property, so bindings are told of the new row by hand.
            OnPropertyChanged("QuotationRow");
        }
    }
}
