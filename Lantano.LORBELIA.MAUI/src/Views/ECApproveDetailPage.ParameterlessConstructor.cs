/*
 * Defines the approval detail page's parameterless constructor, which only loads the page's
 * compiled XAML layout.
 */
using Android.Media;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using ZXing;
using ZXing.Net.Maui;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
	public ECApproveDetailPage()
	{
		InitializeComponent();
	}
}
