/*
 * Lists the materials of one picking header and opens either the prepare page or the per-machine
 * page for a chosen material. Prepare stores the header from the navigation dictionary. LoadData
 * then fetches that header's materials by its ID, and Appearing rolls their prepared and picked
 * quantities back up into the header. Both click commands pass the chosen material under the key
 * "MaterialPickingMaterial", which the machines view model reads in its own Prepare.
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
    public partial class OtherMaterialPickingMaterialsViewModel : BaseViewModel
    {
        public MaterialPicking PickingHeader { get; private set; } // Parameter předaný při navigaci

        public ObservableCollection<MaterialPickingMaterial> PickingMaterialList { get; set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // Must run before LoadData, which dereferences PickingHeader.ID; a missing key or a
            // value of another type throws here.
            PickingHeader = (MaterialPicking)otherParams["MaterialPicking"];
            OnPropertyChanged(nameof(PickingHeader));
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await RestApi.CheckAccessibility();

            PickingMaterialList = await RestApi.OtherMaterialPickingMaterialsGetList(PickingHeader.ID);
            OnPropertyChanged(nameof(PickingMaterialList));
        }

        [RelayCommand]
        void Appearing()
        {
            try
            {
                Caller.RefreshPending = true;

                // Both totals are rebuilt from scratch, so with materials prepared at 4 and 6,
                // PreparedQuantity becomes 10. If PickingMaterialList is null, Sum throws and the
                // empty catch leaves both totals as they were.
                PickingHeader.PreparedQuantity = PickingMaterialList.Sum(x => x.PreparedQuantity);
                PickingHeader.PickedQuantity = PickingMaterialList.Sum(x => x.PickedQuantity);
                OnPropertyChanged(nameof(PickingHeader));
            }
            catch (Exception ex)
            {
            }
        }

        [RelayCommand]
        async Task PrepareMaterialClicked(MaterialPickingMaterial item)
        {
            try
            {
                await RestApi.CheckAccessibility();

                await NavigationService.ShowPageEx<OtherMaterialPickingPreparePage>(item.PickingID, new Dictionary<string, object>() { { "MaterialPickingMaterial", item } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        [RelayCommand]
        async Task PickUpOnMachineClicked(MaterialPickingMaterial item)
        {
            try
            {
                await RestApi.CheckAccessibility();

                // Uses the same key as the prepare page;
                // OtherMaterialPickingMachinesViewModel.Prepare casts it back to
                // MaterialPickingMaterial.
                await NavigationService.ShowPageEx<OtherMaterialPickingMachinesPage>(item.PickingID, new Dictionary<string, object>() { { "MaterialPickingMaterial", item } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }
    }
}
