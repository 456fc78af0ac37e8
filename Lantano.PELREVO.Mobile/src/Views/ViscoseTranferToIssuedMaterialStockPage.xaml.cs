/*
 * Lets the user type a code in a popup and passes it to the binding context as a DataWedgeMessage;
 * it also asks a confirmation question before the page may be left.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.ViewModels;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Messages;
using System.Timers;

namespace Lantano.PELREVO.Mobile.Views;

public partial class ViscoseTranferToIssuedMaterialStockPage : BasePage<ViscoseTranferToIssuedMaterialStockViewModel>
{
    public ViscoseTranferToIssuedMaterialStockPage(ViscoseTranferToIssuedMaterialStockViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The page may be left only when DisplayQuestion returns true for the stop-loading-batch
    /// question.
    /// </summary>
    public override async Task<bool> UserCanLeavePage()
    {
        return await Utils.DisplayQuestion(AppRes.StopLoadingBatchQuestion, null);
    }

    async void EnterCode_Clicked(object? sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);

        // When the popup is canceled, no message is sent.
        if (!result.Result.IsCanceled)
        {

            BindingContext.Receive(
                    new DataWedgeMessage(result.Result
                    .Code)
                );
        }
    }
}
