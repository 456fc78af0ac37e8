/*
 * Builds in code the item template for a list of authorizing persons. Each row is a three-column
 * grid holding a status icon, a name with an optional description, and a forward arrow. Tapping a
 * row passes that item's AuthHistoryList to AuthHistoryClickedCommand on the page's view model.
 * Styles and the converter are fetched by key through FindTemplateResource.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Messages;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
    private DataTemplate CreateAuthorizingPersonTemplate()
    {
        // The factory lambda runs for each realized item, so every row gets its own controls and
        // tap gesture.
        return new DataTemplate(() =>
        {
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto)
                }
            };

            var tapGesture = new TapGestureRecognizer();
            // The source is the page, not the item, so this path reaches the page's view model;
            // the parameter binding below has no source and resolves against the row's item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.AuthHistoryClickedCommand", source: this));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("AuthHistoryList"));
            grid.GestureRecognizers.Add(tapGesture);

            var statusImageSource = new FileImageSource();
            statusImageSource.SetBinding(FileImageSource.FileProperty, new Binding("AuthStatusState.ImageSource"));
            var statusImage = new Image { Source = statusImageSource };
            Grid.SetColumn(statusImage, 0);
            grid.Children.Add(statusImage);

            var textStack = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(textStack, 1);

            var nameLabel = new Label
            {
                Style = (Style)FindTemplateResource("LorbeliaBlueTextLabelStyle")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("PersonName"));
            textStack.Children.Add(nameLabel);

            var descriptionLabel = new Label();
            // Visibility depends on how ToBoolConverter treats AuthDesc under the "NotEmpty"
            // parameter.
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AuthDesc",
                    converter: (IValueConverter)FindTemplateResource("ToBoolConverter"),
                    converterParameter: "NotEmpty"));
            descriptionLabel.Style = (Style)FindTemplateResource("LorbeliaSubTextLabelStyle");
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("AuthDesc"));
            textStack.Children.Add(descriptionLabel);

            grid.Children.Add(textStack);

            var forwardImage = new Image();
            Grid.SetColumn(forwardImage, 2);
            // The arrow's visibility is driven by the history count through the same converter and
            // parameter.
            forwardImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AuthHistoryList.Count",
                    converter: (IValueConverter)FindTemplateResource("ToBoolConverter"),
                    converterParameter: "NotEmpty"));
            forwardImage.Style = (Style)FindTemplateResource("LorbeliaForwardImageStyle");
            grid.Children.Add(forwardImage);

            return grid;
        });
    }

    /// <summary>
    /// Page resources are checked before application resources, so a page key shadows an
    /// application key with the same name. A missing key returns null, and casting null yields a
    /// null style or converter rather than throwing.
    /// </summary>
    private object FindTemplateResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
