/*
 * Lets the user type a code in a popup and passes it to the bound view model as a DataWedgeMessage
 * through its Receive method.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.ViewModels;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.Views;

public partial class BlueBoxTransferToWrappersPage : BasePage<BlueBoxTransferToWrappersViewModel>
{
	public BlueBoxTransferToWrappersPage(BlueBoxTransferToWrappersViewModel viewModel) : base(viewModel)
	{
		InitializeComponent();
	}

	private async void EnterCode_Clicked(object sender, EventArgs e)
	{
		var popup = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
		// A canceled popup sends nothing, so the view model only sees confirmed codes.
		if (!popup.Result.IsCanceled)
			BindingContext.Receive(new DataWedgeMessage(popup.Result.Code));
	}
}
