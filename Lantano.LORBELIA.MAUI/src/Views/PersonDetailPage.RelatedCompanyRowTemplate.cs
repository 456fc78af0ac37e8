/*
 * Builds the visual for one related-company row in code: a two-column grid showing the company
 * name and a forward arrow image. Tapping the row runs the command on the enclosing
 * PersonDetailViewModel, passing the row's own item. Styles are looked up by key through
 * FindResource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PersonDetailPage
{
    private sealed partial class RelatedCompanyRowTemplate
    {
        internal object LoadDataTemplate()
        {
            // The Star column takes the remaining width so a long name is truncated, while the
            // Auto column sizes to the image.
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

            var tapGesture = new TapGestureRecognizer();
            // The row's BindingContext is the company item, so the command is found by walking up
            // to the ancestor whose binding context is a PersonDetailViewModel.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RelatedCompanyClickedCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PersonDetailViewModel))));
            // The path "." passes the whole bound item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGesture);

            var companyNameLabel = new Label();
            companyNameLabel.SetValue(Grid.ColumnProperty, 0);
            companyNameLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            // If the key is not found, FindResource returns null and the label gets no style.
            companyNameLabel.SetValue(VisualElement.StyleProperty, FindResource("LorbeliaBlueTextLabelStyle"));
            companyNameLabel.SetBinding(Label.TextProperty, new Binding("CompanyName"));
            grid.Children.Add(companyNameLabel);

            var forwardImage = new Image();
            forwardImage.SetValue(Grid.ColumnProperty, 1);
            forwardImage.SetValue(VisualElement.StyleProperty, FindResource("LorbeliaForwardImageStyle"));
            grid.Children.Add(forwardImage);

            return grid;
        }

        /// <summary>
        /// Checks parentValues in order, skipping entries that are not VisualElements, and returns
        /// the first match. It then falls back to application resources and returns null if neither
        /// has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (parentValues != null)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
