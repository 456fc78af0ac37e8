/*
 * Checks accessibility, then loads the machine error list and raises a change notification; a
 * failure in either call propagates out of LoadData.
 */
using System.Collections.ObjectModel;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class InvalidVerificationsLogViewModel : BaseViewModel
{
    public ObservableCollection<MachinesError> ScanErrors { get; set; }
    protected override async Task LoadData(bool initializing)
    {
        await RestApi.CheckAccessibility();
        ScanErrors = await RestApi.MachinesErrorGetList();
        OnPropertyChanged(nameof(ScanErrors));
    }
}
