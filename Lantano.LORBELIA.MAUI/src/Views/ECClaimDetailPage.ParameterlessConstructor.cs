/*
 * Adds a no-argument constructor that builds the page's XAML-defined controls.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
	public ECClaimDetailPage()
	{
		InitializeComponent();
	}
}
