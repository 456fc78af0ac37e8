/*
 * Builds a data template for related-object rows, each a two-column grid with a fixed 50-unit type
 * column and a star-sized name column. Both labels are bound to an ECRelatedObject and styled by a
 * key looked up first in page resources, then in application resources.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRequestDetailPage : BasePage<ECRequestDetailViewModel>
{
	public ECRequestDetailPage()
	{
        InitializeComponent();
    }

    /// <summary>
    /// The factory lambda runs for each item the template renders, so every row gets its own grid
    /// and labels.
    /// </summary>
    private DataTemplate CreateRelatedObjectTemplate() => new DataTemplate(() =>
    {
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(GridLength.Star)
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto)
            }
        };

        var typeLabel = new Label
        {
            Style = FindStyle("LorbeliaTextLabelStyle")
        };
        Grid.SetColumn(typeLabel, 0);
        typeLabel.SetBinding(Label.TextProperty, static (ECRelatedObject relatedObject) => relatedObject.Type);
        grid.Children.Add(typeLabel);

        var nameLabel = new Label
        {
            Style = FindStyle("LorbeliaTextLabelStyle")
        };
        Grid.SetColumn(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, static (ECRelatedObject relatedObject) => relatedObject.Name);
        grid.Children.Add(nameLabel);

        return grid;
    });

    private Style? FindStyle(string key)
    {
        // A key found here but holding a non-Style value returns null without checking application
        // resources.
        if (Resources.TryGetValue(key, out var value))
            return value as Style;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;

        // A null style leaves the label without an explicit style.
        return null;
    }
}
