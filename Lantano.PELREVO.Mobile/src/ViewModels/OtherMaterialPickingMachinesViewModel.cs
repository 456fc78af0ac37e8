/*
 * Lists the machines for one picked material and opens the pickup page for a chosen machine.
 * Prepare must run before LoadData, because LoadData reads PickingID and MaterialID from the
 * material passed in at navigation. Each time the page appears, the material's PickedQuantity is
 * recomputed from the machine rows currently held in PickingMachinesList.
 */
using Flurl;
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class OtherMaterialPickingMachinesViewModel : BaseViewModel
    {
        public MaterialPickingMaterial PickingMaterial { get; private set; } // Parameter předaný při navigaci

        public ObservableCollection<MaterialPickingMachine> PickingMachinesList { get; set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // Throws KeyNotFoundException if the navigation dictionary lacks this key, and
            // InvalidCastException if it holds another type.
            PickingMaterial = (MaterialPickingMaterial)otherParams["MaterialPickingMaterial"];
            OnPropertyChanged(nameof(PickingMaterial));
        }

        protected override async Task LoadData(bool initializing)
        {
            // The accessibility check runs only on reloads, not on the first load.
            if (!initializing)
                await RestApi.CheckAccessibility();

            PickingMachinesList = await RestApi.OtherMaterialPickingMachinesGetList(PickingMaterial.PickingID, PickingMaterial.MaterialID);
            OnPropertyChanged(nameof(PickingMachinesList));
        }

        [RelayCommand]
        void Appearing()
        {
            try
            {
                // Set before the sum, so it still takes effect when the sum throws, for example
                // while PickingMachinesList is still null; the empty catch then leaves
                // PickedQuantity unchanged.
                Caller.RefreshPending = true;

                // Example: machine rows with 2 and 3.5 picked give 5.5 for the material.
                PickingMaterial.PickedQuantity = PickingMachinesList.Sum(x => x.PickedQuantity);
                OnPropertyChanged(nameof(PickingMaterial));
            }
            catch (Exception ex)
            {
            }
        }

        [RelayCommand]
        async Task PickUpOnMachineClicked(MaterialPickingMachine item)
        {
            try
            {
                // If this check throws, navigation is skipped, and the catch shows the inner
                // exception's message when there is one, otherwise the outer one.
                await RestApi.CheckAccessibility();

                await NavigationService.ShowPageEx<OtherMaterialPickingPickUpPage>(item.PickingID,new Dictionary<string, object>() { { "MaterialPickingMachine", item } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }
    }
}
