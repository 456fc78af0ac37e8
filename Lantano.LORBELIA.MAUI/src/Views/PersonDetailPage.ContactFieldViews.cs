/*
 * Builds the contact-field controls of the person detail page, each bound by a string path to a
 * property under Person in the page's binding context, and returns them in one fixed-order list.
 * Several controls share a property such as Person.Email, so they stay in step through that common
 * source whenever Person raises change notifications. Entry, DatePicker and Switch use their
 * default two-way bindings and can write back, while the labels only display.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class PersonDetailPage : BasePage<PersonDetailViewModel>
    {
        /// <summary>
        /// Creates 22 views on every call, so each call yields a new set. Inserting or removing a
        /// view in the returned list shifts the position of every later one.
        /// </summary>
        private IList<View> CreateContactViews()
        {
            var mobileEntry = new Entry();
            // Paths are resolved at run time, so a misspelt path raises no exception and the
            // control simply stays empty.
            mobileEntry.SetBinding(Entry.TextProperty, "Person.Mobile");

            var emailEntry = new Entry();
            emailEntry.SetBinding(Entry.TextProperty, "Person.Email");

            var emailLabel = new Label();
            emailLabel.SetBinding(Label.TextProperty, "Person.Email");

            var emailEditEntry = new Entry();
            emailEditEntry.SetBinding(Entry.TextProperty, "Person.Email");

            var sendEmailButton = new ImageButton();
            // The command comes from the view model and receives the current Person.Email string
            // as its parameter when the button is tapped.
            sendEmailButton.SetBinding(ImageButton.CommandProperty, "SendEmailCommand");
            sendEmailButton.SetBinding(ImageButton.CommandParameterProperty, "Person.Email");

            var wwwEntry = new Entry();
            wwwEntry.SetBinding(Entry.TextProperty, "Person.WWW");

            var wwwLabel = new Label();
            wwwLabel.SetBinding(Label.TextProperty, "Person.WWW");

            var wwwEditEntry = new Entry();
            wwwEditEntry.SetBinding(Entry.TextProperty, "Person.WWW");

            var birthDayPicker = new DatePicker();
            // The three birthday pickers bind to the same source property, so a date picked in any
            // one of them is written back to Person.BirthDay.
            birthDayPicker.SetBinding(DatePicker.DateProperty, "Person.BirthDay");

            var birthDayViewPicker = new DatePicker();
            birthDayViewPicker.SetBinding(DatePicker.DateProperty, "Person.BirthDay");

            var birthDayEditPicker = new DatePicker();
            birthDayEditPicker.SetBinding(DatePicker.DateProperty, "Person.BirthDay");

            var nameDayPicker = new DatePicker();
            nameDayPicker.SetBinding(DatePicker.DateProperty, "Person.NameDay");

            var nameDayViewPicker = new DatePicker();
            nameDayViewPicker.SetBinding(DatePicker.DateProperty, "Person.NameDay");

            var nameDayEditPicker = new DatePicker();
            nameDayEditPicker.SetBinding(DatePicker.DateProperty, "Person.NameDay");

            var sapNameEntry = new Entry();
            sapNameEntry.SetBinding(Entry.TextProperty, "Person.SAPName");

            var sapNameLabel = new Label();
            sapNameLabel.SetBinding(Label.TextProperty, "Person.SAPName");

            var sapNameEditEntry = new Entry();
            sapNameEditEntry.SetBinding(Entry.TextProperty, "Person.SAPName");

            var commonLangEntry = new Entry();
            commonLangEntry.SetBinding(Entry.TextProperty, "Person.CommonLang");

            var commonLangLabel = new Label();
            commonLangLabel.SetBinding(Label.TextProperty, "Person.CommonLang");

            var commonLangEditEntry = new Entry();
            commonLangEditEntry.SetBinding(Entry.TextProperty, "Person.CommonLang");

            var optedOutSwitch = new Switch();
            optedOutSwitch.SetBinding(Switch.IsToggledProperty, "Person.IsOptedOut");

            var optedOutViewSwitch = new Switch();
            // OneWay keeps this switch display-only: toggling it does not write back to
            // Person.IsOptedOut, unlike the switch above.
            optedOutViewSwitch.SetBinding(Switch.IsToggledProperty, "Person.IsOptedOut", BindingMode.OneWay);

            return new List<View>
            {
                mobileEntry,
                emailEntry,
                emailLabel,
                emailEditEntry,
                sendEmailButton,
                wwwEntry,
                wwwLabel,
                wwwEditEntry,
                birthDayPicker,
                birthDayViewPicker,
                birthDayEditPicker,
                nameDayPicker,
                nameDayViewPicker,
                nameDayEditPicker,
                sapNameEntry,
                sapNameLabel,
                sapNameEditEntry,
                commonLangEntry,
                commonLangLabel,
                commonLangEditEntry,
                optedOutSwitch,
                optedOutViewSwitch
            };
        }
    }
}
