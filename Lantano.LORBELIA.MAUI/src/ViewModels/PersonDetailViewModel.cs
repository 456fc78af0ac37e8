/*
 * Shows one person and the companies related to them, and lets the user call, text or email a
 * contact value. Prepare stores the person id that LoadData later uses for both REST requests, so
 * Prepare has to run first. The call, SMS and email commands share one pattern: empty input does
 * nothing, an unsupported feature is reported as information, and any other failure is shown as an
 * error, preferring the inner exception's message.
 */
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.ApplicationModel.Communication;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

using static Lantano.LORBELIA.MAUI.Utils;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class PersonDetailViewModel : BaseViewModel
    {
        public Person? Person { get; set; }

        public ObservableCollection<CompanyBase>? RelatedCompanyList { get; set; }

        private Guid personId;

        public override void Prepare(Guid id, Dictionary<string, object>? otherParams)
        {
            personId = id;
        }

        protected override async Task LoadData(bool initializing)
        {
            // The accessibility check runs only on reloads, not on the first load.
            if (!initializing)
            {
                await LORBELIARestApi.CheckAccessibility();
            }

            Person = await LORBELIARestApi.PersonGet(personId);
            RelatedCompanyList = await LORBELIARestApi.CompanyGetListByPerson(personId);
            // Person and RelatedCompanyList are plain properties, so bindings update only through
            // these explicit notifications, which are raised after both requests have finished.
            OnPropertyChanged(nameof(RelatedCompanyList));
            OnPropertyChanged(nameof(Person));
        }

        [RelayCommand]
        async Task RelatedCompanyClicked(CompanyBase item)
        {
            await NavigationService.ShowPageEx<CompanyDetailPage>(item.ID);
        }

        [RelayCommand]
        static async Task CallNumber(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    PhoneDialer.Open(number);
                }
                catch (FeatureNotSupportedException ex)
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
        static async Task SendSMS(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    // The collection initializer adds the number as the only recipient.
                    // ComposeAsync opens the platform's message composer rather than sending the
                    // message directly.
                    await Sms.ComposeAsync(new SmsMessage() { Recipients = { number } });
                }
                catch (FeatureNotSupportedException ex)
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
        static async Task SendEmail(string address)
        {
            if (!string.IsNullOrEmpty(address))
            {
                try
                {
                    var message = new EmailMessage();
                    message.To.Add(address);

                    // Email.Default.ComposeAsync opens the platform mail composer with the address
                    // filled in; it does not send the mail by itself.
                    await Email.Default.ComposeAsync(message);
                }
                catch (FeatureNotSupportedException ex)
                {
                    await Utils.DisplayInfo(ex.Message);
                }
                catch (Exception ex)
                {
                    await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
                }
            }
        }


    }
}
