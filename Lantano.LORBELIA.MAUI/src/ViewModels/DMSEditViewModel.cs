/*
 * Edits a DMSFiles set handed in through Prepare. Cancel drops files not yet saved and closes the
 * page. Save uploads the unsaved files and then either closes the page or, when a background task
 * is attached, takes two pages off the main window's navigation stack.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class DMSEditViewModel : BaseViewModel
{
    #region methods
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        // Throws if the caller passed no DMSFiles entry.
        DMS = (DMSFiles)otherParams["DMSFiles"];
        OnPropertyChanged(nameof(DMS));
    }
    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }
    public async Task CancelButtonClicked()
    {
        // Copied to a list first so the removals do not change the collection while it is being
        // enumerated.
        var deleteVerified = DMS.Files.Where(x => !x.AlreadySaved).ToList();
        foreach (var item in deleteVerified)
            DMS.Files.Remove(item);
        await NavigationService.CloseActivePage();
    }
    public async Task SaveButtonClicked()
    {
        IsBusy = true;
        IsSavePending = true;
        // IsSavePending is a plain property, so each change must be announced by hand.
        OnPropertyChanged(nameof(IsSavePending));
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            await DMS.SaveNonsavedFiles();
            if (DMS.BackgroundTaskID != null)
            {
                var navigation = App.Current!.Windows[0].Page!.Navigation;
                var page = navigation.NavigationStack[^1];
                navigation.RemovePage(page);
                // The early return still runs the finally block but skips the notification after
                // it.
                await navigation.PopAsync();
                return;
            }
            else
                await NavigationService.CloseActivePage();
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            IsBusy = false;
            IsSavePending = false;
        }
        OnPropertyChanged(nameof(IsSavePending));
    }
    #endregion
    #region properties
        public DMSFiles DMS { get; set; }
        public bool IsSavePending { get; set; }
    #endregion
}
