using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.Models
{
    public partial class DMSFiles: BaseModel
    {
        private INavigationService navigationService = Resolver.Resolve<INavigationService>();
        private IFABSRestApiClient lorbeliaRestApi = Resolver.Resolve<IFABSRestApiClient>();

        public ObservableCollection<DMSFile> Files { get; set; } = new ObservableCollection<DMSFile>();
        public Guid? ParentID { get; set; }
        public Guid? GroupID { get; set; }
        public DMSLoadType LoadType { get; set; }
        private Boolean UseLocalBackup { get; set; }

        public Guid? BackgroundTaskID { get; set; }
        public String BackgroundCaption { get; set; }

        public Int32 OrigFilesCount { get; set; }

        public DMSFiles(DMSLoadType loadType, Guid? parentID, Guid? groupID, Boolean useLocalBackup=false)
        {
            ParentID = parentID;
            GroupID = groupID;
            LoadType = loadType;
            UseLocalBackup = useLocalBackup;
            if(loadType!=DMSLoadType.DoNotLoad)
                MainThread.BeginInvokeOnMainThread(async () => {  await LoadExistingFiles();  });
        }

        public DMSFiles(DMSFiles copyFrom)
        {
            ParentID = copyFrom.ParentID;
            GroupID = copyFrom.GroupID;
            LoadType = copyFrom.LoadType;
            UseLocalBackup = copyFrom.UseLocalBackup;
            BackgroundTaskID = copyFrom.BackgroundTaskID;
            BackgroundCaption = copyFrom.BackgroundCaption;
            foreach (var item in copyFrom.Files)
                Files.Add(new DMSFile(this, item));
        }

        [RelayCommand]
        public async Task TakePhoto()
        {        
            await navigationService.ShowPageEx<CameraViewPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "DMSFiles", this } }, true);
        }

        [RelayCommand]
        private async Task ImportFile()
        {
            var file =await  MediaPicker.PickPhotoAsync();
            if (file != null)
            {
                // Read by its path: FileResult.OpenReadAsync is not implemented outside the platform builds.
                byte[] data = File.ReadAllBytes(file.FullPath);
                AddAttachment(Path.GetFileNameWithoutExtension(file.FileName), Path.GetExtension(file.FileName).Replace(".", ""), data);
            }
        }

        [RelayCommand]
        public async Task PreviewAttachment(DMSFile item)
        {
            if (item.FileData != null && item.FileData.Length>0)
            {
                if(item.FileExt=="JPG" || item.FileExt=="JPEG" || item.FileExt=="PNG" || item.FileExt=="TIF" || item.FileExt=="BMP" || item.FileExt=="GIF")
                    await navigationService.ShowPageEx<CameraPreviewPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "DMSFile", item } }, true);
                else
                {
                    string path = FileSystem.Current.CacheDirectory;
                    string fName = item.FileName + "." + item.FileExt;
                    string fullPath = Path.Combine(path, fName);
                    await File.WriteAllBytesAsync(fullPath, item.FileData);
                    if (File.Exists(fullPath))
                    {
                        await Launcher.Default.OpenAsync(new OpenFileRequest("Open file", new ReadOnlyFile(fullPath)));
                    }
                    else
                    {
                        await Toast.Make("The file was not saved successfully").Show();
                    }
                }
            }
            else
            {
                if (LoadType != DMSLoadType.DoNotLoad)
                {
                    DownloadFile(item);
                }
            }
        }

        public void AddAttachment(String fileName, String fileExt, byte[] fileData)
        {
            Files.Add(new DMSFile(this, Guid.NewGuid(), ParentID, GroupID, fileName, fileExt, fileData, false));
            OnPropertyChanged("Files");
        }

        [RelayCommand]
        public void DeleteAttachment(DMSFile item)
        {
            Files.Remove(item);
        }

        public async Task LoadExistingFiles()
        {
            if (LoadType == DMSLoadType.ByParentID && ParentID != null)
                Files = await lorbeliaRestApi.DMSLoadFilesByParentID(this, ParentID ?? Guid.Empty);
            if (LoadType == DMSLoadType.ClaimsByClaimID && ParentID != null)
                Files = await lorbeliaRestApi.DMSLoadFilesForClaim(this, ParentID ?? Guid.Empty);
            if (UseLocalBackup)
            {
                foreach (var file in Files)
                {
                    var filedata = Global.DMSFiles.Find(x => x.ID == file.ID);
                    if (filedata != null)
                        file.FileData = filedata.FileData;
                }
            }
            OrigFilesCount = Files.Count;
            OnPropertyChanged("OrigFilesCount");
            OnPropertyChanged("Files");
        }

        public void DownloadFile(DMSFile item)
        {
            if (item.BackgroundTaskID == null)
            {
                BTDMSLoad saveFile = new BTDMSLoad(Guid.NewGuid(), item, UseLocalBackup);
                Global.BackgroundTaskList.Add(saveFile);
            }
        }

        public async Task SaveNonsavedFiles()
        {
            var existingBT = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == BackgroundTaskID);
            if (existingBT != null)
            {
                if (existingBT.Status != BackgroundTaskStatus.Error && existingBT.Status != BackgroundTaskStatus.Paused)
                {
                    var toast = Toast.Make("DMS is already saving");
                    await toast.Show();
                    return;
                }
                else
                    Global.BackgroundTaskList.Remove(existingBT);
            }
            if (Files.Any(x => x.AlreadySaved == false))
            {
                BTDMSSave saveFile = new BTDMSSave(Guid.NewGuid(), this);
                Global.BackgroundTaskList.Add(saveFile);
            }
            foreach (var item in Files.Where(x => x.AlreadySaved == false))
                item.AlreadySaved = true;
            OrigFilesCount = Files.Count;
            OnPropertyChanged("OrigFilesCount");
        }

    }

    public class DMSFile:BaseModel
    {
        private const ExifLibrary.ExifTag JpegQualityTag = (ExifLibrary.ExifTag)100512;

        public Guid ID { get; set; }
        public Guid? ParentID { get; set; }
        public String Parent { get; set; }
        public Guid? GroupID { get; set; }
        public String Group { get; set; }
        public String Name { get; set; }
        public String FileName { get; set; }
        public String FileExt { get; set; }
        public bool AlreadySaved { get; set; }
        public bool IsCompressed { get; set; }
        public DMSFiles DMS { get; set; }

        private byte[] fileData;
        public byte[] FileData
        {
            get { return fileData; }
            set { fileData = value; OnPropertyChanged("FileData");OnPropertyChanged("PreviewIcon"); }
        }

        public Guid? BackgroundTaskID { get; set; }

        public DMSFile(DMSFiles dms, DMSFileBase dmsBase)
        {
            ID = dmsBase.ID;
            ParentID = dmsBase.ParentID;
            Parent = dmsBase.Parent;
            GroupID = dmsBase.GroupID;
            Group = dmsBase.Group;
            Name = dmsBase.Name;
            FileName = dmsBase.FileName;
            FileExt = dmsBase.FileExt;
            AlreadySaved = dmsBase.AlreadySaved;
            IsCompressed = true;
            DMS = dms;
        }

        public DMSFile(DMSFiles dms, Guid id, Guid? parentID, Guid? groupID, String fileName, String fileExt, byte[] filedata, Boolean alreadySaved = false)
        {
            DMS = dms;
            ID = id;
            ParentID = parentID;
            GroupID = groupID;
            FileName = fileName;
            FileExt = fileExt;
            FileData = filedata;
            AlreadySaved = alreadySaved;
            IsCompressed = false;
        }

        public DMSFile(DMSFiles parent, DMSFile copyFrom)
        {
            DMS = parent;
            ID = copyFrom.ID;
            ParentID = copyFrom.ParentID;
            Parent = copyFrom.Parent;
            GroupID = copyFrom.GroupID;
            Group = copyFrom.Group;
            Name = copyFrom.Name;
            FileName = copyFrom.FileName;
            FileExt = copyFrom.FileExt;
            FileData = copyFrom.FileData;
            AlreadySaved = copyFrom.AlreadySaved;
            IsCompressed = copyFrom.IsCompressed;
        }

        public void CompressFile()
        {
            if (IsCompressed) return;
            try
            {
                if (Global.JPGQuality() >= 100) return;
                if (FileExt.Equals("jpg", StringComparison.CurrentCultureIgnoreCase) || FileExt.Equals("jpeg", StringComparison.CurrentCultureIgnoreCase))
                {
#if ANDROID
                    ExifLibrary.ImageFile file = ExifLibrary.ImageFile.FromBuffer(FileData);
                    var orientation = file.Properties.Get<ExifLibrary.ExifEnumProperty<ExifLibrary.Orientation>>(ExifLibrary.ExifTag.Orientation);


                    int? quality = (int?)file.Properties.Get<ExifLibrary.ExifUShort>(JpegQualityTag)?.Value;
                    if (quality <= Global.JPGQuality())  //already compressed
                    {
                        IsCompressed = true;
                        return;
                    }

                    MemoryStream stream = new MemoryStream();
                    var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(FileData, 0, FileData.Length);
                    bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, Global.JPGQuality(), stream);
                    ExifLibrary.ImageFile newfile = ExifLibrary.ImageFile.FromStream(stream);
                    newfile.Properties.Set(ExifLibrary.ExifTag.Orientation, (ExifLibrary.Orientation)orientation);
                    var jpgquality = (ushort)Global.JPGQuality();
                    newfile.Properties.Set(JpegQualityTag, jpgquality);

                    Android.Content.ContentResolver resolver = Platform.CurrentActivity.ContentResolver;
                    var contentValues = new Android.Content.ContentValues();
                    contentValues.Put("_display_name", FileName + ".jpg");
                    contentValues.Put("mime_type", "image/Jpeg");
                    contentValues.Put("relative_path", "DCIM/Camera/LORBELIA");
                    var uri = resolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, contentValues);
                    var os = resolver.OpenOutputStream(uri);
                    
                    newfile.Save(os);
                    os.Flush();
                    os.Close();

                    var ins = resolver.OpenInputStream(uri);
                    FileData = ins.ReadAllBytes();
                    ins.Flush();
                    ins.Close();
                    IsCompressed = true;
#endif
                }
            }
            catch
            {
            }
        }

        public Double Opacity
        {
            get
            {
                if (AlreadySaved)
                    return 0.5;
                else
                    return 1;
            }
        }

        public String FileNameExt
        {
            get { return FileName + "." + FileExt; }           
        }

        public Microsoft.Maui.Controls.Style TextStyle
        {
            get
            {
                if (!AlreadySaved)
                    return Utils.FindResource<Style>("LorbeliaBlueTextLabelStyle");
                else
                    return Utils.FindResource<Style>("LorbeliaFadedBlueTextLabelStyle");
            }
        }

        public String PreviewIcon
        {
            get
            {
                if (FileData != null && FileData.Length > 0)
                    return "preview_on.png";
                else if (DMS?.LoadType != DMSLoadType.DoNotLoad)
                    return "download.png";
                else
                    return "preview_off.png";
            }
        }
    }

    public class DMSFileBase : BaseModel
    {
        public Guid ID { get; set; }
        public Guid? ParentID { get; set; }
        public String Parent { get; set; }
        public Guid? GroupID { get; set; }
        public String Group { get; set; }
        public String Name { get; set; }
        public String FileName { get; set; }
        public String FileExt { get; set; }
        public Int32? FileSize { get; set; }
        public bool AlreadySaved { get; set; }
    }

    public class DMSFileShort : BaseModel
    {
        public Guid ID { get; set; }
        public Byte[] FileData { get; set; }
    }
}
