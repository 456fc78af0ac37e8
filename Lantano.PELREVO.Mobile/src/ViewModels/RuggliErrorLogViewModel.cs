/*
 * Fetches the scan error list from the REST API on each load, after checking that the API is
 * reachable; ScanErrors is replaced as a whole, so its change is raised by hand.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Flurl;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class RuggliErrorLogViewModel : BaseViewModel
{
    protected override async Task LoadData(bool initializing)
    {
        await RestApi.CheckAccessibility();
        ScanErrors = await RestApi.RuggliErrorGetList();
        OnPropertyChanged(nameof(ScanErrors));
    }

    public ObservableCollection<RuggliError> ScanErrors { get; set; }
}
