/*
 * Builds the item template for the page's related-object list in code: each row is a one-row,
 * three-column grid showing an object's type and name, plus a clear icon. Tapping the icon raises
 * DeleteRelatedObject_Tapped with the tapped row's data as the parameter.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
    {
        public ECRequestEditPage() : base()
        {
            InitializeComponent();

            // Looked up once and shared by every row's labels; the cast throws if the resource is
            // missing or isn't a Style.
            var style = (Style)Application.Current.Resources["LorbeliaTextLabelStyle"];
            // This factory runs for each row the list creates, so every row gets its own controls.
            RelatedObjectItemTemplate = new DataTemplate(() =>
            {
                // The type column is fixed at 50 units, the name takes the remaining width, and
                // the icon takes what it needs.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(50),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    },
                    RowDefinitions = { new RowDefinition(GridLength.Auto) }
                };

                var typeLabel = new Label { Style = style };
                Grid.SetColumn(typeLabel, 0);
                typeLabel.SetBinding(Label.TextProperty, nameof(ECRelatedObject.Type));
                grid.Children.Add(typeLabel);

                var nameLabel = new Label { Style = style };
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(ECRelatedObject.Name));
                grid.Children.Add(nameLabel);

                // Unlike the label style, this resource is looked up again for every row built.
                var clearImage = new Image
                {
                    Style = (Style)Application.Current.Resources["LorbeliaClearImageStyle"]
                };
                Grid.SetColumn(clearImage, 2);

                var tapGesture = new TapGestureRecognizer();
                // Binding to "." makes the parameter the row's whole binding context, its
                // ECRelatedObject, which the Tapped handler receives.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tapGesture.Tapped += DeleteRelatedObject_Tapped;
                clearImage.GestureRecognizers.Add(tapGesture);

                grid.Children.Add(clearImage);

                return grid;
            });
        }
    }
}
