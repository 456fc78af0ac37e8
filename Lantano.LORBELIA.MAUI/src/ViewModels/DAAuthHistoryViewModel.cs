/*
 * Displays a history list passed in through navigation parameters; nothing is fetched, so LoadData
 * completes at once.
 */
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class DAAuthHistoryViewModel : BaseViewModel
    {
        public DAAuthHistoryViewModel()
        {

        }

        public IEnumerable<DAAuthHistory> ItemList { get; private set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // Reads the key that the request detail view models use when they open this page.
            ItemList = (IEnumerable<DAAuthHistory>)otherParams["IEnumerable<DAAuthHistory>"];
            OnPropertyChanged(nameof(ItemList));
        }

        protected override Task LoadData(bool initializing)
        {
            return Task.CompletedTask;
        }
    }
}
