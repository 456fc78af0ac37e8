/*
 * Shows a price-approval history that the caller passes in whole; nothing is fetched from the
 * server.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public class PAApproveHistoryViewModel : BaseViewModel
{
    public ObservableCollection<PAApproveHistory> ItemList { get; private set; }

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        // The key must match the one used when opening this page, as in
        // PAPriceApproveDetailViewModel.
        ItemList = (ObservableCollection<PAApproveHistory>)otherParams!["ObservableCollection<PAApproveHistory>"];
        OnPropertyChanged(nameof(ItemList));
    }

    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }
}
