/*
 * Shows the shared background task list and lets the user restart a failed or paused task. After a
 * yes, the task's message is cleared, its status goes back to Waiting, and a
 * StartBackgroundTaskMessage is sent to whoever runs waiting tasks.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace Lantano.LORBELIA.MAUI.ViewModels;

/// <summary>
/// The queue of background tasks. A failed or paused task can be started again from here.
/// </summary>
public partial class BTBackgroundTaskListViewModel : BaseViewModel
{
    public ObservableCollection<BTBackgroundTask> BackgroundTaskList => Global.BackgroundTaskList;

    protected override Task LoadData(bool initializing)
    {
        // The property forwards to the shared collection, so raising the change rebinds the list
        // on each load.
        OnPropertyChanged(nameof(BackgroundTaskList));
        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task BackgroudTaskClicked(BTBackgroundTask task)
    {
        // Other statuses are ignored without a message.
        if (task.Status != BackgroundTaskStatus.Error && task.Status != BackgroundTaskStatus.Paused)
            return;

        if (await Utils.DisplayQuestion($"Start the task \"{task.Name}\" again?"))
        {
            task.StatusMsg = null;
            task.Status = BackgroundTaskStatus.Waiting;
            WeakReferenceMessenger.Default.Send(new StartBackgroundTaskMessage());
        }
    }
}
