/*
 * Displays an authorization history list handed in through Prepare under the key
 * ECApproveDetailViewModel uses; LoadData has nothing to fetch.
 */
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class ECAuthHistoryViewModel : BaseViewModel
{
    public IEnumerable<ECAuthHistory> ItemList { get; private set; }
	#region methods
	public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        ItemList = (IEnumerable<ECAuthHistory>)otherParams["IEnumerable<ECAuthHistory>"];
        OnPropertyChanged(nameof(ItemList));
    }
    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }

	#endregion

}
