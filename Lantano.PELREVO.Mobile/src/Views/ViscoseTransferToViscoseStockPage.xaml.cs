/*
 * Page for the viscose-to-stock transfer that asks for confirmation before leaving and passes a
 * manually entered code to its view model.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.Xaml;

namespace Lantano.PELREVO.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViscoseTransferToViscoseStockPage : BasePage<ViewModels.ViscoseTransferToViscoseStockViewModel>
	{
		public ViscoseTransferToViscoseStockPage(ViewModels.ViscoseTransferToViscoseStockViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}

		/// <summary>
		/// The page may be left only if this resolves to true, which depends on the user's answer
		/// to the stop-loading question.
		/// </summary>
		public override Task<bool> UserCanLeavePage() => Code.Utils.DisplayQuestion(Lantano.PELREVO.Mobile.Resources.AppRes.StopLoadingBatchQuestion, null);

		private async void EnterCode_Clicked(object sender, EventArgs e)
		{
			IPopupResult<Models.EnterCodeParam> result = await PopupService.ShowPopupAsync<PopupEnterCodePage, Models.EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
			// A canceled popup sends nothing to the view model.
			if (!result.Result.IsCanceled)
			{
				// The typed code is wrapped in a DataWedgeMessage and passed through Receive.
				BindingContext.Receive(new Lantano.PELREVO.Mobile.Messages.DataWedgeMessage(result.Result.Code));
			}
		}
	}
}
