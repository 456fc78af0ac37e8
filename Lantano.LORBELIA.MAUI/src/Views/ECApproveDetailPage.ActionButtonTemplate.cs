/*
 * Builds the template for a list of actions: each item becomes a button that shows the item's
 * description and runs the enclosing view model's action command with that item.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
	public ECApproveDetailPage(ECApproveDetailViewModel viewModel) : base(viewModel)
	{
		InitializeComponent();
	}

	private DataTemplate CreateActionItemTemplate()
	{
		return new DataTemplate(() =>
		{
			var actionButton = new Button();

			actionButton.SetBinding(Button.TextProperty, new Binding(nameof(ECAction.ActionDesc)));
			actionButton.SetBinding(Element.ClassIdProperty, new Binding(nameof(ECAction.ActionType)));
			// The command lives on the page's view model rather than on the item, so the source is
			// found by walking up to the nearest ancestor binding context of that type.
			actionButton.SetBinding(Button.CommandProperty, new Binding(
				nameof(ECApproveDetailViewModel.ActionClickedCommand),
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ECApproveDetailViewModel))));
			// The binding path "." passes the whole item, so the command can tell which action was
			// tapped.
			actionButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

			return actionButton;
		});
	}
}
