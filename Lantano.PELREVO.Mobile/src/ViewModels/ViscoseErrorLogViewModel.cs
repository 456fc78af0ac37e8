/*
 * Loads the viscose scan error list from the server after an accessibility check and raises its
 * change for bound views.
 */
using System.Collections.ObjectModel;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.ViewModels;

public class ViscoseErrorLogViewModel : BaseViewModel
{
    public ObservableCollection<ScanError> ScanErrors { get; set; }

    protected override async Task LoadData(bool initializing)
    {
        await RestApi.CheckAccessibility();
        ScanErrors = await RestApi.ViscoseErrorGetList();
        OnPropertyChanged(nameof(ScanErrors));
    }
}
