/*
 * Builds a page that hands two records to its view model and runs the view model's async
 * initialization on every appearance. It also supplies a code-built row template for action items:
 * each row shows the item's type and truncated description beside a forward image. Tapping
 * anywhere on a row sends that row's item to the view model's action command. Styles are looked up
 * by key.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
	public ECApproveDetailPage(ECMaster ecm, ECApprove eca)
	{
		InitializeComponent();

		// Both records are set before Appearing can fire, so InitializeAsync sees them.
		ViewModel.ecm = ecm;
		ViewModel.eca = eca;

		Appearing += async (s, e) =>
		{
			await ViewModel.InitializeAsync();
		};
	}

	private DataTemplate CreateActionItemTemplate()
	{
		return new DataTemplate(() =>
		{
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

			var tap = new TapGestureRecognizer();
			// The command source is this page's ViewModel, so taps run on the page's instance.
			tap.SetBinding(TapGestureRecognizer.CommandProperty,
				new Binding(nameof(ECApproveDetailViewModel.ActionClickedCommand), source: ViewModel));
			// The "." path passes the row's own bound item as the command parameter.
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tap);

			var textStack = new VerticalStackLayout();
			Grid.SetColumn(textStack, 0);

			var typeLabel = new Label
			{
				Style = GetStyle("LorbeliaBlueTextLabelStyle")
			};
			typeLabel.SetBinding(Label.TextProperty, nameof(ECAction.ActionType));
			textStack.Children.Add(typeLabel);

			var descLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				Style = GetStyle("LorbeliaSubTextLabelStyle")
			};
			descLabel.SetBinding(Label.TextProperty, nameof(ECAction.ActionDesc));
			textStack.Children.Add(descLabel);

			grid.Children.Add(textStack);

			var forwardImage = new Image
			{
				Style = GetStyle("LorbeliaForwardImageStyle")
			};
			Grid.SetColumn(forwardImage, 1);
			grid.Children.Add(forwardImage);

			return grid;
		});
	}

	private Style GetStyle(string key)
	{
		// Page resources take precedence over application resources. A missing key, or a value
		// that is not a Style, yields null, which leaves the control's default styling.
		if (Resources.TryGetValue(key, out var value) ||
			(Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
		{
			return value as Style;
		}

		return null;
	}
}
