/*
 * Loads the scan error list for display: it checks REST API accessibility, then fetches the list
 * and replaces it wholesale.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.ViewModels;

public class BlueBoxErrorLogViewModel : BaseViewModel
{
    public ObservableCollection<ScanError> ScanErrors { get; set; }

    protected override async Task LoadData(bool initializing)
    {
        await RestApi.CheckAccessibility();
        ScanErrors = await RestApi.BlueBoxErrorGetList();
        // ScanErrors has a plain setter, so bindings see the new list only through this
        // notification.
        OnPropertyChanged(nameof(ScanErrors));
    }
}
