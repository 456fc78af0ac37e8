using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Views;

/// <summary>
/// Offers the claim statuses that the user may set, starting on the claim's status from
/// Global.PopupDictionary["StatusID"]; Save returns the chosen status (nothing while none is
/// chosen), Cancel returns nothing.
/// </summary>
public partial class PopupECEditStatusPage : Popup<GuidRecord>
{
    private readonly Guid? statusID;

    public PopupECEditStatusPage()
    {
        statusID = (Guid?)Global.PopupDictionary["StatusID"];
        BindingContext = this;
        InitializeComponent();
    }

    private async void Popup_Opened(object sender, EventArgs e)
    {
        try
        {
            StatusList = await Resolver.Resolve<IFABSRestApiClient>().StatusGetRecordsByEntityWithRights(8650, statusID);
            OnPropertyChanged(nameof(StatusList));
            Status = StatusList.FirstOrDefault(x => x.ID == statusID);
            OnPropertyChanged(nameof(Status));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    private async void Save_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(Status);
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await CloseAsync();
    }

    public ObservableCollection<GuidRecord> StatusList { get; set; }

    public GuidRecord Status { get; set; }
}
