/*
 * Shows one project product that the caller passes in directly, so nothing is loaded from the REST
 * API.
 */
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class ProjectProductDetailViewModel : BaseViewModel
    {
        public ProjectProductDetailViewModel()
        {

        }

        public ProjectProduct? Item { get; private set; }

        public override void Prepare(Guid id, Dictionary<string, object>? otherParams)
        {
            // Reads the item from the "ProjectProduct" entry; the id argument is ignored.
            Item = (ProjectProduct?)otherParams!["ProjectProduct"];
            OnPropertyChanged(nameof(Item));
        }

        protected override Task LoadData(bool initializing)
        {
            return Task.CompletedTask;
        }
    }
}
