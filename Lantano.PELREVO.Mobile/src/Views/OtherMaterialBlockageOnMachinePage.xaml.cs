/*
 * Page code-behind that hands user actions to its view model: a code typed into a popup is passed
 * on as a DataWedgeMessage, the same message type the view model's Receive takes, and packaging
 * selection changes or clearing ask it to refresh.
 */
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class OtherMaterialBlockageOnMachinePage : BasePage<OtherMaterialBlockageOnMachineViewModel>
{
    #region Ctor

    public OtherMaterialBlockageOnMachinePage(OtherMaterialBlockageOnMachineViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        IPopupResult<EnterCodeParam> result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, options: Global.DefaultPopupOptions);

        // A cancelled popup leaves the view model untouched.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new Messages.DataWedgeMessage(result.Result.Code));
        }
    }

    private void MaterialPackagingCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.MaterialPackagingChanged();
    }

    private void MaterialPackagingClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 means no packaging is selected.
        MaterialPackagingCbo.SelectedIndex = -1;
        BindingContext.MaterialPackagingChanged();
    }

    #endregion
}
