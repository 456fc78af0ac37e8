/*
 * Loads one company for the id given to Prepare, along with its related people, tax registrations
 * and quotations from the REST client. It also offers commands to open a person or quotation page
 * and to call, text or email a number or address. LoadData assigns and announces each list as it
 * arrives and raises the Company change last. The RelayCommand attribute generates public commands
 * from the private methods, such as RelatedPersonClickedCommand.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class CompanyDetailViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Set by Prepare and used by every request in LoadData; it is Guid.Empty until Prepare
        /// runs.
        /// </summary>
        private Guid companyId;

        #endregion

        #region Super Methods

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            companyId = id;
        }

        protected override async Task LoadData(bool initializing)
        {
            // On a reload, CheckAccessibility runs first, so if it throws the reload stops before
            // any data is replaced and the base class shows the error.
            if (!initializing)
            {
                await LORBELIARestApi.CheckAccessibility();
            }

            // Company is assigned here, but its change is raised only after all three lists load.
            // If a later request throws, Company has changed with no notification.
            Company = await LORBELIARestApi.CompanyGet(companyId);

            RelatedPersonList = await LORBELIARestApi.PersonGetListByCompany(companyId);

            OnPropertyChanged(nameof(RelatedPersonList));

            TaxRegistrationList = await LORBELIARestApi.TaxRegistrationGetListByCompany(companyId);

            OnPropertyChanged(nameof(TaxRegistrationList));

            QuotationList = await LORBELIARestApi.QuotationGetListByCompany(companyId);

            OnPropertyChanged(nameof(QuotationList));

            OnPropertyChanged(nameof(Company));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The tapped person's ID opens the person detail page.
        /// </summary>
        [RelayCommand]
        private async Task RelatedPersonClicked(PersonBase item)
        {
            await NavigationService.ShowPageEx<PersonDetailPage>(item.ID);
        }

        [RelayCommand]
        private async Task QuotationClicked(QuotationShort item)
        {
            await NavigationService.ShowPageEx<QuotationDetailPage>(item.ID);
        }

        /// <summary>
        /// A null or empty number does nothing. Devices that cannot dial get an information
        /// message, and other failures show an error.
        /// </summary>
        [RelayCommand]
        private async Task CallNumber(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    // Open is synchronous, so only the message display is awaited.
                    Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Open(number);
                }
                catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException ex)
                {
                    await Utils.DisplayInfo(ex.Message);
                }
                catch (Exception ex)
                {
                    await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
                }
            }
        }

        [RelayCommand]
        private async Task SendSMS(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    // The number is added as the only recipient through a collection initializer.
                    await Microsoft.Maui.ApplicationModel.Communication.Sms.ComposeAsync(new Microsoft.Maui.ApplicationModel.Communication.SmsMessage
                    {
                        Recipients = { number }
                    });
                }
                catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException ex)
                {
                    await Utils.DisplayInfo(ex.Message);
                }
                catch (Exception ex)
                {
                    await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
                }
            }
        }

        [RelayCommand]
        private async Task SendEmail(string address)
        {
            if (!string.IsNullOrEmpty(address))
            {
                try
                {
                    // Opens a draft with an empty subject and body, with the address as the only
                    // recipient.
                    await Microsoft.Maui.ApplicationModel.Communication.Email.ComposeAsync("", "", address);
                }
                catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException ex)
                {
                    await Utils.DisplayInfo(ex.Message);
                }
                catch (Exception ex)
                {
                    await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// These setters raise no notification; LoadData raises each change explicitly after
        /// assigning it.
        /// </summary>
        public Company Company { get; set; }

        public ObservableCollection<PersonBase> RelatedPersonList { get; set; }
        public ObservableCollection<TaxRegistration> TaxRegistrationList { get; set; }
        public ObservableCollection<QuotationShort> QuotationList { get; set; }

        #endregion
    }
}
