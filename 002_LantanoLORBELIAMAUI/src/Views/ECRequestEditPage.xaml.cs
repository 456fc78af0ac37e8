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
        private DataTemplate CreateAuthorizingPersonTemplate()
        {
            // The factory runs once per row, so every person gets their own grid, image and
            // labels.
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
                // The path goes through AuthStatusState to its ImageSource, so the icon file
                // follows each row's status value rather than a fixed image.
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
                // Visibility is bound to AuthDesc through ToBoolConverter with "NotEmpty", so the
                // note line appears only when a note is present.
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
        /// Page resources take precedence over application resources. A key found in neither gives
        /// null, which the "as" casts pass on as a null style or converter.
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
