/*
 * Builds in code a one-row view for an authorizing person: a status image, the name with an
 * optional description, and a forward arrow. Tapping the row runs a history command. The bindings
 * resolve by path against the row's binding context, laid out like ECAuthorizingPerson. Styles and
 * converters come from LookupStaticResource.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage
{
    private View CreateAuthorizingPersonView()
    {
        // Three columns: auto-sized image, a star column that takes the remaining width for text,
        // and an auto-sized arrow.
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

        var tapGestureRecognizer = new TapGestureRecognizer();
        // The command binding names its own view model instance as source. The parameter binding
        // below has no source, so it reads AuthHistoryList from the row's binding context.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding(nameof(ECApproveDetailViewModel.AuthHistoryClickedCommand), source: new ECApproveDetailViewModel()));
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding(nameof(ECAuthorizingPerson.AuthHistoryList)));
        grid.GestureRecognizers.Add(tapGestureRecognizer);

        var statusImageSource = new FileImageSource();
        // A string path is needed because it goes through the nested AuthStatusState object.
        statusImageSource.SetBinding(FileImageSource.FileProperty, new Binding("AuthStatusState.ImageSource"));
        var statusImage = new Image { Source = statusImageSource };
        Grid.SetColumn(statusImage, 0);
        grid.Children.Add(statusImage);

        var textStack = new VerticalStackLayout { VerticalOptions = LayoutOptions.Center };
        Grid.SetColumn(textStack, 1);

        var nameLabel = new Label { Style = (Style)LookupStaticResource("LorbeliaBlueTextLabelStyle") };
        nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(ECAuthorizingPerson.PersonName)));
        textStack.Children.Add(nameLabel);

        var descriptionLabel = new Label();
        // Visibility comes from ToBoolConverter with the "NotEmpty" parameter applied to AuthDesc.
        descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(ECAuthorizingPerson.AuthDesc),
                converter: (IValueConverter)LookupStaticResource("ToBoolConverter"),
                converterParameter: "NotEmpty"));
        descriptionLabel.Style = (Style)LookupStaticResource("LorbeliaSubTextLabelStyle");
        descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(ECAuthorizingPerson.AuthDesc)));
        textStack.Children.Add(descriptionLabel);

        grid.Children.Add(textStack);

        var forwardImage = new Image();
        Grid.SetColumn(forwardImage, 2);
        // The arrow's visibility comes from the history list's Count, converted the same way as
        // the description.
        forwardImage.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("AuthHistoryList.Count",
                converter: (IValueConverter)LookupStaticResource("ToBoolConverter"),
                converterParameter: "NotEmpty"));
        forwardImage.Style = (Style)LookupStaticResource("LorbeliaForwardImageStyle");
        grid.Children.Add(forwardImage);

        return grid;
    }

    /// <summary>
    /// Page resources are searched before application resources, so a page entry overrides an
    /// application entry with the same key. If neither has the key, KeyNotFoundException is thrown.
    /// The callers' casts fail if the entry has another type.
    /// </summary>
    private object LookupStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
