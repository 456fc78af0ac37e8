using CommunityToolkit.Mvvm.Messaging;

namespace Lantano.LORBELIA.MAUI.Services
{
    /// <summary>
    /// The processing of Global.BackgroundTaskList, free of any platform. The platform runs it when
    /// StartBackgroundTaskMessage is sent (Android: its BackgroundTaskService): every waiting task is
    /// uploaded or downloaded in turn, an uploaded task is followed on the server until it is finished
    /// or in error, and StopBackgroundTaskMessage is sent once nothing is left to do.
    /// </summary>
    public static class BackgroundTaskService
    {
        private static bool isRunning;

        /// <summary>
        /// A start while the tasks are processed does nothing: the running loop takes new waiting
        /// tasks too.
        /// </summary>
        public static async Task RunAsync()
        {
            if (isRunning)
                return;
            isRunning = true;
            try
            {
                var api = Resolver.Resolve<IFABSRestApiClient>();
                while (true)
                {
                    var task = Global.BackgroundTaskList.FirstOrDefault(x => x.Status == BackgroundTaskStatus.Waiting);
                    if (task != null)
                        await RunTask(api, task);
                    else if (Global.BackgroundTaskList.Any(x => x.Status == BackgroundTaskStatus.Uploaded))
                        await FollowUploaded(api);
                    else
                        break;
                }
            }
            finally
            {
                isRunning = false;
            }
            WeakReferenceMessenger.Default.Send(new StopBackgroundTaskMessage());
        }

        /// <summary>
        /// Uploads (BackgroundTaskSave) or downloads (BackgroundTaskLoad) the task; the callbacks set
        /// the number of the file in work and its progress. A failure puts the task in error with
        /// the message.
        /// </summary>
        private static async Task RunTask(IFABSRestApiClient api, BTBackgroundTask task)
        {
            task.StatusMsg = null;
            task.StepNo = 0;
            task.ProgressValue = 0;
            task.Status = BackgroundTaskStatus.Running;
            SendIcon();
            try
            {
                bool done;
                if (task.Type == BackgroudTaskType.Upload)
                {
                    foreach (var file in task.DMS?.Files.Where(x => !x.AlreadySaved) ?? [])
                        file.CompressFile();
                    done = await api.BackgroundTaskSave(task, no => task.StepNo = no, progress => task.ProgressValue = progress / 100.0);
                }
                else
                    done = await api.BackgroundTaskLoad(task, no => task.StepNo = no, progress => task.ProgressValue = progress / 100.0);
                if (!done)
                    throw new Exception($"The task \"{task.Name}\" cannot be processed.");

                // The downloaded data is kept, so that the file is on the phone when its list loads again.
                if (task is BTDMSLoad load && load.UseLocalBackup)
                {
                    Global.DMSFiles.RemoveAll(x => x.ID == load.File.ID);
                    Global.DMSFiles.Add(new DMSFileShort { ID = load.File.ID, FileData = load.File.FileData });
                }
                task.Status = task.Type == BackgroudTaskType.Upload ? BackgroundTaskStatus.Uploaded : BackgroundTaskStatus.Finished;
            }
            catch (Exception ex)
            {
                task.StatusMsg = ex.InnerException?.Message ?? ex.Message;
                task.Status = BackgroundTaskStatus.Error;
            }
            SendIcon();
        }

        /// <summary>
        /// Asks the server how far the uploaded tasks are; a task takes the server's status once it
        /// is finished or in error. Asked again after a second while some are still in work.
        /// </summary>
        private static async Task FollowUploaded(IFABSRestApiClient api)
        {
            var uploaded = Global.BackgroundTaskList.Where(x => x.Status == BackgroundTaskStatus.Uploaded).ToList();
            try
            {
                var statuses = await api.BackgroundTasksGetStatus(uploaded.Select(x => new BTTaskStatusResponse { ID = x.ID, Status = x.Status, StatusMsg = x.StatusMsg }).ToList());
                foreach (var status in statuses.Where(x => x.Status == BackgroundTaskStatus.Finished || x.Status == BackgroundTaskStatus.Error))
                {
                    var task = uploaded.FirstOrDefault(x => x.ID == status.ID);
                    if (task == null)
                        continue;
                    task.StatusMsg = status.StatusMsg;
                    task.Status = status.Status;
                }
            }
            catch (Exception ex)
            {
                foreach (var task in uploaded)
                {
                    task.StatusMsg = ex.InnerException?.Message ?? ex.Message;
                    task.Status = BackgroundTaskStatus.Error;
                }
            }
            SendIcon();
            if (Global.BackgroundTaskList.Any(x => x.Status == BackgroundTaskStatus.Uploaded))
                await Task.Delay(1000);
        }

        private static void SendIcon() => WeakReferenceMessenger.Default.Send(new IconMessage(Global.GetBackTaskIcon()));
    }
}
