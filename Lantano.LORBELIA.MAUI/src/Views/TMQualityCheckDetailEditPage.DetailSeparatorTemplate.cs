/*
 * Builds the separator shown between quality check detail entries on this edit page: a padded grid
 * holding a BoxView, styled from page resources first and then application resources.
 */
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Events;
using Lantano.LORBELIA.MAUI.Infrastructure;
using Lantano.LORBELIA.MAUI.Logic;
using Lantano.LORBELIA.MAUI.ViewModels;
using System.Web;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    public TMQualityCheckDetailEditPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each read of this property creates a new DataTemplate, and each use of the template builds
    /// fresh views.
    /// </summary>
    protected DataTemplate QualityCheckDetailSeparatorTemplate => new DataTemplate(() =>
    {
        // If the key is missing from both dictionaries, or its value is not a Style, Style becomes
        // null and the BoxView keeps its default look.
        var boxView = new BoxView
        {
            Style = FindStaticResource("LorbeliaQCDetailBoxViewStyle") as Style
        };

        var grid = new Grid
        {
            Margin = new Thickness(0, 10),
            Padding = new Thickness(4, 0)
        };
        grid.Children.Add(boxView);

        return grid;
    });

    private object FindStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;

        // Reached only when the page has no entry for the key, so a page resource overrides an
        // application resource with the same key.
        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
