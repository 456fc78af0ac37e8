/*
 * Builds in code the item template for a list of project products. Each item is a two-column grid:
 * type/quantity and description text on the left, a forward arrow image on the right. Tapping an
 * item runs the page view model's clicked command with that item as the parameter. Styles and the
 * converter are looked up by key, in page resources first and then in application resources.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
	public ProjectDetailPage()
	{
		InitializeComponent();
	}

	private DataTemplate CreateProjectProductTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
				RowDefinitions = { new RowDefinition(GridLength.Auto) }
			};

			var tap = new TapGestureRecognizer();
			// The binding source is the page itself, because each item's binding context is the
			// product and not the view model.
			tap.SetBinding(TapGestureRecognizer.CommandProperty,
				new Binding($"{nameof(BindingContext)}.{nameof(ProjectDetailViewModel.ProjectProductClickedCommand)}", source: this));
			// The "." path passes the bound ProjectProduct itself as the command parameter.
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tap);

			var textStack = new VerticalStackLayout();
			Grid.SetColumn(textStack, 0);

			var typeQtyLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				Style = (Style)FindResource("LorbeliaBlueTextLabelStyle")
			};
			typeQtyLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProjectProduct.ProductTypeQty)));
			textStack.Children.Add(typeQtyLabel);

			var descLabel = new Label();
			descLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ProjectProduct.DescSpecified))
			{
				Converter = (IValueConverter)FindResource("ToBoolConverter"),
				ConverterParameter = "NotEmpty"
			});
			descLabel.Style = (Style)FindResource("LorbeliaSubTextLabelStyle");
			descLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProjectProduct.DescSpecified)));
			textStack.Children.Add(descLabel);

			grid.Children.Add(textStack);

			var forwardImage = new Image
			{
				Style = (Style)FindResource("LorbeliaForwardImageStyle")
			};
			// Column 1 is Auto-sized, so the arrow keeps its natural width and the Star text
			// column takes the rest.
			Grid.SetColumn(forwardImage, 1);
			grid.Children.Add(forwardImage);

			return grid;
		});
	}

	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		// If neither dictionary has the key, this returns null, and the casts at the call sites
		// then give null rather than throwing.
		return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
	}
}
