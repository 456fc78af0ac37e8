/*
 * Builds in code the row template for an authorizing person on the request detail page. Each row
 * has three columns: a status image, the person's name with an optional description, and a forward
 * arrow. Tapping a row passes the person's history list to a command. Styles and converters are
 * looked up by key through FindResource.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using ZXing;
using ZXing.Net.Maui;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECRequestDetailPage : BasePage<ECRequestDetailViewModel>
{
	public ECRequestDetailPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The factory lambda runs once per templated item, so each row gets its own grid, recognizer
	/// and image source. Bindings that name no source resolve against that item's BindingContext.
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
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto)
				},
				RowDefinitions =
				{
					new RowDefinition(GridLength.Auto)
				}
			};

			var tap = new TapGestureRecognizer();
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AuthHistoryClickedCommand", source: new ECApproveDetailViewModel()));
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("AuthHistoryList"));
			grid.GestureRecognizers.Add(tap);

			var statusImageSource = new FileImageSource();
			statusImageSource.SetBinding(FileImageSource.FileProperty, new Binding("AuthStatusState.ImageSource"));
			var statusImage = new Image { Source = statusImageSource };
			Grid.SetColumn(statusImage, 0);
			grid.Children.Add(statusImage);

			var textStack = new VerticalStackLayout { VerticalOptions = LayoutOptions.Center };
			Grid.SetColumn(textStack, 1);

			var nameLabel = new Label { Style = FindResource("LorbeliaTextLabelStyle") as Style };
			nameLabel.SetBinding(Label.TextProperty, new Binding("PersonName"));
			textStack.Children.Add(nameLabel);

			var descLabel = new Label();
			descLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AuthDesc", converter: FindResource("ToBoolConverter") as IValueConverter, converterParameter: "NotEmpty"));
			descLabel.Style = FindResource("LorbeliaSubTextLabelStyle") as Style;
			descLabel.SetBinding(Label.TextProperty, new Binding("AuthDesc"));
			textStack.Children.Add(descLabel);

			grid.Children.Add(textStack);

			var forwardImage = new Image();
			Grid.SetColumn(forwardImage, 2);
			forwardImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("AuthHistoryList.Count", converter: FindResource("ToBoolConverter") as IValueConverter, converterParameter: "NotEmpty"));
			forwardImage.Style = FindResource("LorbeliaForwardImageStyle") as Style;
			grid.Children.Add(forwardImage);

			return grid;
		});
	}

	/// <summary>
	/// Page resources are checked before application resources. A missing key, or no current
	/// application, returns null, and the callers' as casts then leave the style or converter null.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}
