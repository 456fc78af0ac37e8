/*
 * Edits contact search criteria and opens the matching result list. LoadData fills ContactSearch
 * from persisted Settings and fetches the country list. SearchButtonClicked writes the criteria
 * back to Settings and navigates to the person or company list, passing the search object as a
 * parameter. ChangeSeachTab switches between the two kinds of search. The properties are plain
 * auto-properties, so each change is announced with an explicit OnPropertyChanged call.
 */
using System.Collections.ObjectModel;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ContactSearchViewModel : BaseViewModel
    {
        public ContactSearchViewModel()
        {
            ContactSearch = new ContactSearch();
        }

        protected async override Task LoadData(bool initializing)
        {
            // The accessibility check runs only on reloads, not on the first load.
            if(!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // set search data from settings
            ContactSearch.ContactType = (ContactSearch.TypeOfContactType)Settings.ContactType;
            ContactSearch.SAPCode = Settings.ContactSAPCode;
            ContactSearch.FirstName = Settings.ContactFirstName;
            ContactSearch.LastName = Settings.ContactLastName;
            ContactSearch.CompanyName = Settings.ContactCompanyName;
            ContactSearch.OfficialName = Settings.ContactOfficialName;
            ContactSearch.City = Settings.ContactCity;
            // Every contact type other than Company counts as a person search; ChangeSeachTab
            // repeats this derivation and the label choice, so both places must change together.
            IsPersonSearch = ContactSearch.ContactType != ContactSearch.TypeOfContactType.Company;
            SAPCodeLabel = IsPersonSearch ? "SAP BP Code" : "SAP Code";
            ContactCountryList = await LORBELIARestApi.CountryGetRecords();
            OnPropertyChanged(nameof(ContactCountryList));
            // An empty setting leaves no country selected; otherwise the stored text is parsed as
            // a GUID and matched by ID in the fetched list, giving null when no country matches.
            ContactSearch.Country = string.IsNullOrEmpty(Settings.ContactCountry) ? null : ContactCountryList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.ContactCountry));
            OnPropertyChanged(nameof(ContactSearch));
            OnPropertyChanged(nameof(IsPersonSearch));
            OnPropertyChanged(nameof(SAPCodeLabel));
        }

        public ContactSearch ContactSearch { get; set; }

        public bool IsPersonSearch { get; set; }

        /// <summary>
        /// Set to true for the whole search so the view can react while navigation runs; the
        /// finally block resets it.
        /// </summary>
        public bool IsSearchPending { get; set; }

        public string SAPCodeLabel { get; set; }

        public async Task SearchButtonClicked()
        {
            try
            {
                IsBusy = true;
                IsSearchPending = true;
                OnPropertyChanged(nameof(IsSearchPending));
                // store search data to settings
                Settings.ContactType = (int)ContactSearch.ContactType;
                Settings.ContactSAPCode = ContactSearch.SAPCode;
                Settings.ContactFirstName = ContactSearch.FirstName;
                Settings.ContactLastName = ContactSearch.LastName;
                Settings.ContactCompanyName = ContactSearch.CompanyName;
                Settings.ContactOfficialName = ContactSearch.OfficialName;
                Settings.ContactCity = ContactSearch.City;
                Settings.ContactCountry = ContactSearch.Country?.ID.ToString();

                // goto list page
                if (IsPersonSearch)
                    await NavigationService.ShowPageEx<PersonListPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "ContactSearch", ContactSearch } });
                else
                    await NavigationService.ShowPageEx<CompanyListPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "ContactSearch", ContactSearch } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSearchPending = false;
                OnPropertyChanged(nameof(IsSearchPending));
            }
        }

        // change search type (person or company)
        public void ChangeSeachTab(ContactSearch.TypeOfContactType contactType)
        {
            ContactSearch.ContactType = contactType;
            IsPersonSearch = ContactSearch.ContactType != ContactSearch.TypeOfContactType.Company;
            SAPCodeLabel = IsPersonSearch ? "SAP BP Code" : "SAP Code";
            OnPropertyChanged(nameof(ContactSearch));
            OnPropertyChanged(nameof(IsPersonSearch));
            OnPropertyChanged(nameof(SAPCodeLabel));
        }

        public ObservableCollection<GuidRecord> ContactCountryList { get; set; }
    }
}
