/*
 * Shows a code-entry popup and passes the typed code to the page's view model, wrapped in a
 * DataWedgeMessage and sent to its Receive method.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.ViewModels;
using Lantano.PELREVO.Mobile.Messages;


using System;
using System.CodeDom.Compiler;

namespace Lantano.PELREVO.Mobile.Views;

public partial class BlueBoxUnstockingToWrapperPage
{
    public BlueBoxUnstockingToWrapperPage(BlueBoxUnstockingToWrapperViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A cancelled popup skips Receive, so nothing reaches the view model.
        if (!result.Result.IsCanceled)
        {
            // Typed codes take the same Receive path as any other DataWedgeMessage.
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}
