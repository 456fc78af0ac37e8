/*
 * Shows one picture from a DMSFile and lets the user email or save it. Prepare reads the file from
 * the parameter dictionary and exposes its bytes as Preview, and LoadData does nothing.
 * EmailPicture writes the bytes to the app cache and opens an email draft with that file attached.
 * SavePicture hands the bytes to the toolkit file saver so the user picks a location. Both actions
 * need Prepare to have run first, because dms is null until then.
 */
using Lantano.LORBELIA.MAUI.Models;
using System;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Threading;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class CameraPreviewViewModel : BaseViewModel
    {
        private DMSFile dms; 

        public byte[] Preview { get; private set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // A missing key throws KeyNotFoundException, and a value of another type throws
            // InvalidCastException.
            dms = (DMSFile)otherParams["DMSFile"];
            Preview = dms.FileData;

            // Preview has a private setter with no notification, so the change is raised here.
            OnPropertyChanged(nameof(Preview));
        }

        protected override async Task LoadData(bool initializing)
        {
            await Task.CompletedTask;
        }

        public async Task EmailPicture()
        {
            try
            {
                var tempDir = FileSystem.Current.CacheDirectory;
                // For example, a name "scan" with the extension "jpg" gives "scan.jpg".
                var fileName = dms.FileName + "." + dms.FileExt;
                var path = Path.Combine(tempDir, fileName);

                // Write the bytes before launching email
                await File.WriteAllBytesAsync(path, dms.FileData);
                if (File.Exists(path))
                {
                    // Attach the image to the email
                    var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage();
                    var emailattachemnt = new Microsoft.Maui.ApplicationModel.Communication.EmailAttachment(path);
                    message.Attachments.Add(emailattachemnt);

                    // Launch Email with above data
                    await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);

                }
                else
                {
                    var toast = Toast.Make("The file was not saved successfully", ToastDuration.Short, 14);
                    await toast.Show();
                }
            }
            catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException ex)
            {
                await Utils.DisplayInfo(ex.Message);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public async Task SavePicture()
        {
            var fileName = dms.FileName + "." + dms.FileExt;
            // The stream is disposed when the method returns, after the save has finished.
            using var stream = new MemoryStream(dms.FileData);

            // The fresh token is never cancelled, so the save runs until the saver completes.
            var fileSaveResult=await CommunityToolkit.Maui.Storage.FileSaver.Default.SaveAsync(fileName, stream, new CancellationToken());

            if (fileSaveResult.IsSuccessful)
            {
                var toast = Toast.Make($"The file was saved successfully to location: {fileSaveResult.FilePath}", ToastDuration.Short, 14);
                await toast.Show();
            }
            else
            {
                var toast = Toast.Make($"The file was not saved successfully with error: {fileSaveResult.Exception.Message}", ToastDuration.Short, 14);
                await toast.Show();
            }
        }
    }
}
