/*
 * Shows one claim order row that arrives through Prepare, with nothing fetched from the server.
 */
using Lantano.LORBELIA.MAUI.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ECOrderRowDetailViewModel: BaseViewModel
    {
        public ECOrderRow Item { get; private set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            Item = (ECOrderRow)otherParams["ECOrderRow"];
            OnPropertyChanged(nameof(Item));
        }

        /// <summary>
        /// Completes at once, because Prepare has already set Item before loading.
        /// </summary>
        protected override Task LoadData(bool initializing)
        {
            return Task.CompletedTask;
        }
    }
}
