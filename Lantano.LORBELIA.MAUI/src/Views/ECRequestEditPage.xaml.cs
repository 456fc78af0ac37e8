/*
 * Code-behind for the page that edits a request, passing each button or tap on to the bound view
 * model, which does the actual work. The two add handlers load candidates through the view model's
 * REST API, show them in an action sheet, and map the chosen label back to a record ID before
 * linking it. Errors in those handlers are caught and shown rather than thrown out of the async
 * void handlers. A data template for authorizing persons is also built here in code, with styles
 * and converters resolved by key from the page's resources and then the application's.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
    {
        public ECRequestEditPage(ECRequestEditViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

        async void GenerateButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await BindingContext.GenerateAuhorizingPersons();
        }

        /// <summary>
        /// Offers the objects that a request can be related to and links the chosen one.
        /// </summary>
        async void AddRelatedObject_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Each row's label joins type and name with a space, so one row reads as "type
                // name", sorted by type and then name.
                var objects = await BindingContext.LORBELIARestApi.GetGuidRecordsBySQl("SELECT id AS ID, type || ' ' || name AS Name FROM lb_ec_object ORDER BY type, name");
                var choice = await DisplayActionSheetAsync("Related object", "Cancel", null, objects.Select(x => x.Name).ToArray());
                // The choice is matched back by label. Cancel or dismissing gives no match, so
                // nothing is linked. If two rows share a label, the first one wins.
                var item = objects.FirstOrDefault(x => x.Name == choice);
                if (item != null)
                    await BindingContext.AddRelatedObject(item.ID);
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which wrapped API failures often carry,
                // and falls back to the outer message.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        /// <summary>
        /// Asks for a part of the name, offers the persons found and links the chosen one.
        /// </summary>
        async void AddToBeInformed_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var name = await DisplayPromptAsync("To be informed", "Name (or a part of it)");
                // A null result means the prompt was cancelled. An empty string still goes on to
                // the search.
                if (name == null)
                    return;
                // Passes the current request's ID along with the text so the search is made for
                // this request.
                var persons = await BindingContext.LORBELIARestApi.ECPersonGetRecordsToBeInformedByName(name, BindingContext.Item.ID);
                var choice = await DisplayActionSheetAsync("To be informed", "Cancel", null, persons.Select(x => x.Name).ToArray());
                var person = persons.FirstOrDefault(x => x.Name == choice);
                if (person != null)
                    await BindingContext.AddToBeInformed(person.ID);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        async void DeleteRelatedObject_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {
            // The tapped row's CommandParameter must be the related object. Any other parameter is
            // ignored.
            if (e.Parameter is ECRelatedObject item)
                await BindingContext.DeleteRelatedObject(item);
        }

        async void DeleteToBeInformed_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {
            if (e.Parameter is ECRelatedPerson person)
                await BindingContext.DeleteToBeInformed(person);
        }

        async void CancelButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await BindingContext.CancelButtonClicked();
        }

        async void SaveButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await BindingContext.SaveButtonClicked();
        }

        /// <summary>
        /// Builds one row per authorizing person: an Auto column holds the status icon and a Star
        /// column takes the remaining width for the name and description.
        /// </summary>
        private DataTemplate CreateAuthorizingPersonTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto)
                    }
                };

                var statusImageSource = new FileImageSource();
                // Nested binding path: it reads ImageSource from the item's AuthStatusState
                // object.
                statusImageSource.SetBinding(FileImageSource.FileProperty, nameof(ECAuthorizingPerson.AuthStatusState) + ".ImageSource");

                var statusImage = new Image
                {
                    Source = statusImageSource
                };
                Grid.SetColumn(statusImage, 0);
                grid.Children.Add(statusImage);

                var textStack = new VerticalStackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(textStack, 1);

                var nameLabel = new Label
                {
                    Style = GetStaticResource("LorbeliaTextLabelStyle") as Style
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(ECAuthorizingPerson.PersonName));
                textStack.Children.Add(nameLabel);

                var descriptionLabel = new Label();
                // Visibility comes from AuthDesc through the ToBoolConverter resource with the
                // parameter "NotEmpty". Text is bound separately below.
                descriptionLabel.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(nameof(ECAuthorizingPerson.AuthDesc),
                        converter: GetStaticResource("ToBoolConverter") as IValueConverter,
                        converterParameter: "NotEmpty"));
                descriptionLabel.Style = GetStaticResource("LorbeliaSubTextLabelStyle") as Style;
                descriptionLabel.SetBinding(Label.TextProperty, nameof(ECAuthorizingPerson.AuthDesc));
                textStack.Children.Add(descriptionLabel);

                grid.Children.Add(textStack);
                return grid;
            });
        }

        /// <summary>
        /// Page resources are checked first so they override application-wide ones. Returns null
        /// when neither dictionary has the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
