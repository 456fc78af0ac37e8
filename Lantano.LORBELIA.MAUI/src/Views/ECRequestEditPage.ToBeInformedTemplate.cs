/*
 * Builds rows for the list of people to be informed: a bound name beside a clear image whose tap
 * removes that person from the view model's ToBeInformedCollection. Row styles come from page
 * resources, else from application resources.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
{
    public ECRequestEditPage()
    {
        InitializeComponent();
    }

#pragma warning disable IDE1006
    /// <summary>
    /// The tap parameter is the row's bound item; anything that is not an ECRelatedPerson, or a
    /// null view model, does nothing.
    /// </summary>
    void DeleteToBeInformed_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
#pragma warning restore IDE1006
    {
        if ((e.Parameter is Models.ECRelatedPerson p) && (ViewModel != null))
            ViewModel.ToBeInformedCollection.Remove(p);
    }

    DataTemplate CreateToBeInformedItemTemplate()
    {
        return new DataTemplate(() =>
        {
            // The name column takes the leftover width, while the image column takes only its own
            // size.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto)
                }
            };

            var nameLabel = new Label { Style = FindStyle("LorbeliaTextLabelStyle") };
            nameLabel.SetBinding(Label.TextProperty, "PersonName");
            grid.Children.Add(nameLabel);

            var clearImage = new Image { Style = FindStyle("LorbeliaClearImageStyle") };
            Grid.SetColumn(clearImage, 2);

            var deleteTap = new TapGestureRecognizer();
            // Binding to "." passes the whole row item as the tap parameter, so the handler knows
            // which person to remove.
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            deleteTap.Tapped += DeleteToBeInformed_Tapped;
            clearImage.GestureRecognizers.Add(deleteTap);

            grid.Children.Add(clearImage);
            return grid;
        });
    }

    Style? FindStyle(string key)
    {
        // Page keys win over application keys; a missing key or a non-Style value yields null,
        // which leaves the control's default look.
        if (Resources.TryGetValue(key, out var local) && local is Style localStyle)
            return localStyle;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var global) && global is Style globalStyle)
            return globalStyle;
        return null;
    }
}
