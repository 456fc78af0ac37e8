/*
 * The HTTP side of the server calls the app makes. Most members are one-line wrappers that pass
 * their parameters as an anonymous object to Call, which posts it as JSON through Request and
 * reads the reply. Flurl errors become plain exceptions carrying the server's message through
 * ToException. Files travel as base64 chunks: Upload and Download loop over a chunk member while
 * reporting progress, and SaveFileToDMS, DMSFileGet and ReportRequest wrap them.
 * BackgroundTaskSave and BackgroundTaskLoad are what BackgroundTaskService calls for each queued
 * task, and they choose their calls by the task's subclass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Lantano.LORBELIA.MAUI.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace Lantano.LORBELIA.MAUI.Services
{
    /// <summary>
    /// The REST client of the app, written by PROTOCOL.md at the repository root: every member
    /// posts its parameters as a JSON object to {site}/{member name}.
    /// </summary>
    internal class FABSRestApiClient : IFABSRestApiClient
    {
        /// <summary>
        /// Upload sends data in slices of this many bytes. For example, 150,000 bytes go as 65,536
        /// + 65,536 + 18,928 in three FileChunkSave calls. Download does not use this value,
        /// because the server decides the size of each chunk it returns.
        /// </summary>
        private const int ChunkSize = 64 * 1024;

        /// <summary>
        /// One serializer serves every request and reply. A null naming policy writes names exactly
        /// as declared, so an anonymous member claimID goes out as claimID and a property
        /// ShipmentNo as ShipmentNo. Reading ignores case, so a reply key shipmentNo still fills
        /// ShipmentNo.
        /// </summary>
        private static readonly DefaultJsonSerializer serializer = new(new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true
        });

        /// <summary>
        /// The list goes out wrapped under the key taskStatuses, and a list of the same type comes
        /// back.
        /// </summary>
        public Task<List<BTTaskStatusResponse>> BackgroundTasksGetStatus(List<BTTaskStatusResponse> taskStatuses) => Call<List<BTTaskStatusResponse>>(nameof(BackgroundTasksGetStatus), new { taskStatuses });

        /// <summary>
        /// Saves the task's record through its own save member (none for BTDMSSave), then uploads
        /// the files of its DMS that are not saved yet, numbered from 1. False for a task type
        /// that is not an upload.
        /// </summary>
        public async Task<bool> BackgroundTaskSave(BTBackgroundTask task, Action<int> setUploadNo, Action<int> setProgress)
        {
            Guid? parentID;
            DMSFiles dms;
            // The switch picks the record to save by subclass and yields the ID that the files are
            // filed under. A save that fails throws here, before any file is sent.
            switch (task)
            {
                case BTDMSSave t:
                    dms = t.DMS;
                    // A plain document save has no record of its own, so the files go under the
                    // parent that the DMS already names.
                    parentID = dms.ParentID;
                    break;
                case BTTruckLoadCheck t:
                    dms = t.DMS;
                    // LGTruckLoadCheckSave has no parameter for the scanned tracker: it goes as one more value of the same call.
                    var check = t.TruckLoadCheck;
                    // Calling by the member name keeps the LGTruckLoadCheckSave endpoint while the
                    // body gains gpsTrackerID. The returned ID becomes the parent of the files
                    // below.
                    parentID = await Call<Guid?>(nameof(LGTruckLoadCheckSave), new { gatehouseID = check.GatehouseID, truckLoadCheckID = check.TruckLoadCheckID, checkDetail = check.CheckDetail, isFinished = check.IsFinished, gpsTrackerID = check.GPSTrackerID });
                    break;
                case BTVehicleInspection t:
                    dms = t.DMS;
                    // The result is optional: with none picked, resultID is sent as null. The
                    // returned ID is the parent of the files.
                    parentID = await LGVehicleInspectionSave(t.VehicleInspection.GatehouseID, t.VehicleInspection.Result?.ID, t.VehicleInspection.Description);
                    break;
                case BTRipAndPanel t:
                    dms = t.DMS;
                    // Each picked record is passed as its ID, and a record left empty sends null,
                    // so the server gets only the values.
                    parentID = await TMRipAndPanelSave(t.RipAndPanel.Factory, t.RipAndPanel.ProdOrder?.ID, t.RipAndPanel.Operator?.ID, t.RipAndPanel.TestType?.ID, t.RipAndPanel.TestResult?.ID, t.RipAndPanel.Description);
                    break;
                default:
                    // Any other type, including the plain BTBackgroundTask and BTDMSLoad, returns
                    // false, and RunTask turns that into an error naming the task.
                    return false;
            }

            // AlreadySaved is checked again here rather than relying on FilesCount, which was
            // counted when the task was queued. With no DMS the list is empty and only the record
            // is saved.
            List<DMSFile> files = dms?.Files.Where(x => !x.AlreadySaved).ToList() ?? [];
            for (int i = 0; i < files.Count; i++)
            {
                // Numbering starts at 1, so three files report 1, 2 and 3 through setUploadNo.
                setUploadNo?.Invoke(i + 1);
                // Files go one at a time under their own ID as dmsID, and setProgress is handed to
                // each, so the progress restarts at 0 for every file. A record that returns no ID
                // files them under Guid.Empty. If one file fails, the exception ends the loop: the
                // saved record and the earlier files stay on the server, and the remaining files
                // are not sent.
                await SaveFileToDMS(files[i].ID, parentID ?? Guid.Empty, dms.GroupID, files[i], setProgress);
            }
            return true;
        }

        /// <summary>
        /// Downloads the file of a BTDMSLoad into its FileData. False for a task type that is not a
        /// download.
        /// </summary>
        public async Task<bool> BackgroundTaskLoad(BTBackgroundTask task, Action<int> setDownloadNo, Action<int> setProgress)
        {
            // Only a BTDMSLoad can be downloaded. Any other type returns false, and the caller
            // puts the task in error.
            if (task is not BTDMSLoad t)
                return false;

            // A download is a single file, so its number is 1.
            setDownloadNo?.Invoke(1);
            // The bytes are stored on the task's File, where RunTask takes them for
            // Global.DMSFiles when UseLocalBackup is set. No text callback is passed, so
            // DMSFileGet's progress text is skipped.
            t.File.FileData = await DMSFileGet(t.File.ID, null, setProgress);
            return true;
        }

        public bool APIStatusGet()
        {
            try
            {
                // Task.Run starts the call on the thread pool before blocking on it, so the wait
                // does not depend on the calling thread being free. Any failure, whether a network
                // error or a server error, reads as false.
                return Task.Run(() => Call<bool>(nameof(APIStatusGet), new { })).GetAwaiter().GetResult();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The SQL text is sent as given. These four members differ only in the reply type they
        /// read.
        /// </summary>
        public Task<ObservableCollection<GuidRecord>> GetGuidRecordsBySQl(string sql) => Call<ObservableCollection<GuidRecord>>(nameof(GetGuidRecordsBySQl), new { sql });
        public Task<ObservableCollection<StringRecord>> GetStringRecordsBySQl(string sql) => Call<ObservableCollection<StringRecord>>(nameof(GetStringRecordsBySQl), new { sql });
        public Task<ObservableCollection<string>> GetStringListBySQl(string sql) => Call<ObservableCollection<string>>(nameof(GetStringListBySQl), new { sql });
        /// <summary>
        /// When a System.Text.Json reply is read as object, it arrives as a JsonElement rather than
        /// as a number or text.
        /// </summary>
        public Task<object> GetValueBySQl(string sql) => Call<object>(nameof(GetValueBySQl), new { sql });
        /// <summary>
        /// Unlike APIStatusGet, this has no catch, so a failed call throws to the caller instead of
        /// returning false.
        /// </summary>
        public bool IsDBConnected() => Task.Run(() => Call<bool>(nameof(IsDBConnected), new { })).GetAwaiter().GetResult();
        public Task CheckAccessibility() => Call(nameof(CheckAccessibility), new { });
        /// <summary>
        /// Blocks until the version is logged. If the version cannot be read, AppVersion gives null
        /// and null is sent.
        /// </summary>
        public void LogApplicationVersion() => Task.Run(() => Call(nameof(LogApplicationVersion), new { version = AppVersion() })).GetAwaiter().GetResult();
        /// <summary>
        /// The token is read from Settings at the moment of each call, not when the client is
        /// built.
        /// </summary>
        public Task<bool> NotificationTokenExistsInDB() => Call<bool>(nameof(NotificationTokenExistsInDB), new { token = Settings.CMToken });
        public Task NotificationAddToken() => Call(nameof(NotificationAddToken), new { token = Settings.CMToken });
        public Task NotificationDeleteToken() => Call(nameof(NotificationDeleteToken), new { token = Settings.CMToken });
        /// <summary>
        /// Sends both the current token and the previous one from Settings.
        /// </summary>
        public Task NotificationRefreshToken() => Call(nameof(NotificationRefreshToken), new { token = Settings.CMToken, oldToken = Settings.CMTokenOld });
        public Task LogMessage(string message) => Call(nameof(LogMessage), new { message });
        public Task<ObservableCollection<ECAction>> ECActionGetListByClaim(Guid claimID) => Call<ObservableCollection<ECAction>>(nameof(ECActionGetListByClaim), new { claimID });
        public Task<ObservableCollection<ECAction>> ECActionGetListByRequest(Guid requestID) => Call<ObservableCollection<ECAction>>(nameof(ECActionGetListByRequest), new { requestID });
        public Task<ObservableCollection<GuidRecord>> ECActionRootCauseGetRecordsByClaim(Guid claimID, Guid parentID) => Call<ObservableCollection<GuidRecord>>(nameof(ECActionRootCauseGetRecordsByClaim), new { claimID, parentID });
        public Task ECActionSave(Guid claimID, Guid actionID, Guid? actionTypeID, string actionDesc, DateTime? targetDate, Guid? rootCauseID, Guid? responsibleID) => Call(nameof(ECActionSave), new { claimID, actionID, actionTypeID, actionDesc, targetDate, rootCauseID, responsibleID });
        public Task<ObservableCollection<GuidRecord>> ECActionTypeGetRecords() => Call<ObservableCollection<GuidRecord>>(nameof(ECActionTypeGetRecords), new { });
        public Task<List<ECAuthHistory>> ECAuthHistoryGetListByPerson(Guid requestID, Guid? personID) => Call<List<ECAuthHistory>>(nameof(ECAuthHistoryGetListByPerson), new { requestID, personID });
        public Task<ObservableCollection<ECAuthorizingPerson>> ECAuthorizingPersonGetList(Guid requestID, Guid? personID) => Call<ObservableCollection<ECAuthorizingPerson>>(nameof(ECAuthorizingPersonGetList), new { requestID, personID });
        public Task<ECClaim> ECClaimGet(Guid claimID) => Call<ECClaim>(nameof(ECClaimGet), new { claimID });
        /// <summary>
        /// Each list member that takes pageNo pairs with a ListSettings member that posts the same
        /// filter values without pageNo. Companies, persons, projects and quotations follow the
        /// same pattern.
        /// </summary>
        public Task<ObservableCollection<ECClaimShort>> ECClaimGetListByFilter(string claimNo, string orderNo, string extInt, Guid? salesOfficeID, Guid? supplierID, string customer, Guid? responsibleID, Guid? claimStatusID, int pageNo) => Call<ObservableCollection<ECClaimShort>>(nameof(ECClaimGetListByFilter), new { claimNo, orderNo, extInt, salesOfficeID, supplierID, customer, responsibleID, claimStatusID, pageNo });
        public Task<ListSettings> ECClaimGetListSettingsByFilter(string claimNo, string orderNo, string extInt, Guid? salesOfficeID, Guid? supplierID, string customer, Guid? responsibleID, Guid? claimStatusID) => Call<ListSettings>(nameof(ECClaimGetListSettingsByFilter), new { claimNo, orderNo, extInt, salesOfficeID, supplierID, customer, responsibleID, claimStatusID });
        public Task<string> ECClaimStatusCanChange(Guid claimID, Guid? oldStatusID, Guid newStatusID) => Call<string>(nameof(ECClaimStatusCanChange), new { claimID, oldStatusID, newStatusID });
        public Task ECClaimStatusSave(Guid claimID, Guid statusID) => Call(nameof(ECClaimStatusSave), new { claimID, statusID });
        public Task<ECClaimSolvedTooLong> ECClaimSolvedTooLongCheck(Guid claimID) => Call<ECClaimSolvedTooLong>(nameof(ECClaimSolvedTooLongCheck), new { claimID });
        public Task<ObservableCollection<ECCommunication>> ECCommunicationGetListByClaim(Guid claimID) => Call<ObservableCollection<ECCommunication>>(nameof(ECCommunicationGetListByClaim), new { claimID });
        public Task ECCommunicationSave(Guid claimID, Guid communicationID, DateTime? dateAndTime, string description) => Call(nameof(ECCommunicationSave), new { claimID, communicationID, dateAndTime, description });
        public Task<ECEditRights> ECEditRightsGet(Guid claimID) => Call<ECEditRights>(nameof(ECEditRightsGet), new { claimID });
        /// <summary>
        /// The path comes from nameof, so the method's spelling is the endpoint's spelling.
        /// Renaming this or any other member here would post to a different address.
        /// </summary>
        public Task ECGenerateAuhorizingPersons(Guid requestID, int level) => Call(nameof(ECGenerateAuhorizingPersons), new { requestID, level });
        public Task<ObservableCollection<ECRelatedPerson>> ECKSRepresentativeGetListByClaim(Guid claimID) => Call<ObservableCollection<ECRelatedPerson>>(nameof(ECKSRepresentativeGetListByClaim), new { claimID });
        public Task<ObservableCollection<ECOrderRow>> ECOrderRowGetListByClaim(Guid claimID) => Call<ObservableCollection<ECOrderRow>>(nameof(ECOrderRowGetListByClaim), new { claimID });
        public Task<ObservableCollection<GuidRecord>> ECPersonGetRecordsKSRepresentativeByName(string nameFilter, Guid parentID) => Call<ObservableCollection<GuidRecord>>(nameof(ECPersonGetRecordsKSRepresentativeByName), new { nameFilter, parentID });
        public Task<ObservableCollection<GuidRecord>> ECPersonGetRecordsToBeInformedByName(string nameFilter, Guid parentID) => Call<ObservableCollection<GuidRecord>>(nameof(ECPersonGetRecordsToBeInformedByName), new { nameFilter, parentID });
        public Task<ObservableCollection<ECRelatedObject>> ECRelatedObjectGetListByRequest(Guid requestID) => Call<ObservableCollection<ECRelatedObject>>(nameof(ECRelatedObjectGetListByRequest), new { requestID });
        public Task<ECRequest> ECRequestGet(Guid requestID) => Call<ECRequest>(nameof(ECRequestGet), new { requestID });
        public Task<ObservableCollection<ECRequest>> ECRequestGetListByClaim(Guid claimID) => Call<ObservableCollection<ECRequest>>(nameof(ECRequestGetListByClaim), new { claimID });
        /// <summary>
        /// requestTypeID is text, unlike the Guid IDs beside it, and both amounts may be null.
        /// </summary>
        public Task ECRequestSave(Guid claimID, Guid requestID, string requestTypeID, double? requestedAmount, double? expectedAmount, string description) => Call(nameof(ECRequestSave), new { claimID, requestID, requestTypeID, requestedAmount, expectedAmount, description });
        public Task<ECApprove> ECRequestToApproveGet(Guid authorizingID) => Call<ECApprove>(nameof(ECRequestToApproveGet), new { authorizingID });
        public Task<ObservableCollection<ECApproveShort>> ECRequestToApproveGetList() => Call<ObservableCollection<ECApproveShort>>(nameof(ECRequestToApproveGetList), new { });
        public Task<ObservableCollection<GuidRecord>> ECResponsibleGetRecords() => Call<ObservableCollection<GuidRecord>>(nameof(ECResponsibleGetRecords), new { });
        public Task<ObservableCollection<ECRootCause>> ECRootCauseGetListByClaim(Guid claimID) => Call<ObservableCollection<ECRootCause>>(nameof(ECRootCauseGetListByClaim), new { claimID });
        public Task<ObservableCollection<ECRootCause>> ECRootCauseGetListByRequest(Guid requestID) => Call<ObservableCollection<ECRootCause>>(nameof(ECRootCauseGetListByRequest), new { requestID });
        public Task<ObservableCollection<GuidRecord>> ECRootCauseGetRecordsByClaim(Guid claimID) => Call<ObservableCollection<GuidRecord>>(nameof(ECRootCauseGetRecordsByClaim), new { claimID });
        public Task ECRootCauseSave(Guid claimID, Guid rootCauseID, Guid? typeID, string rootCause) => Call(nameof(ECRootCauseSave), new { claimID, rootCauseID, typeID, rootCause });
        public Task<ObservableCollection<GuidRecord>> ECRootCauseTypeGetRecords() => Call<ObservableCollection<GuidRecord>>(nameof(ECRootCauseTypeGetRecords), new { });
        public Task<ObservableCollection<ECTeamMember>> ECTeamMemberGetListByClaim(Guid claimID) => Call<ObservableCollection<ECTeamMember>>(nameof(ECTeamMemberGetListByClaim), new { claimID });
        public Task ECAuthorizationStatusSet(Guid requestID, string authStatus, string authDesc) => Call(nameof(ECAuthorizationStatusSet), new { requestID, authStatus, authDesc });
        public Task<ObservableCollection<ECRelatedPerson>> ECToBeInformedGetListByRequest(Guid requestID) => Call<ObservableCollection<ECRelatedPerson>>(nameof(ECToBeInformedGetListByRequest), new { requestID });
        public Task<Company> CompanyGet(Guid companyID) => Call<Company>(nameof(CompanyGet), new { companyID });
        public Task<ObservableCollection<CompanyShort>> CompanyGetListByFilter(string sapCode, string name, string officialName, string city, Guid? countryID, int pageNo) => Call<ObservableCollection<CompanyShort>>(nameof(CompanyGetListByFilter), new { sapCode, name, officialName, city, countryID, pageNo });
        public Task<ListSettings> CompanyGetListSettingsByFilter(string sapCode, string name, string officialName, string city, Guid? countryID) => Call<ListSettings>(nameof(CompanyGetListSettingsByFilter), new { sapCode, name, officialName, city, countryID });
        public Task<ObservableCollection<CompanyBase>> CompanyGetListByPerson(Guid personID) => Call<ObservableCollection<CompanyBase>>(nameof(CompanyGetListByPerson), new { personID });
        /// <summary>
        /// The default false is still sent, so the body always holds allValidity.
        /// </summary>
        public Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsBranch(bool allValidity = false) => Call<ObservableCollection<GuidRecord>>(nameof(CompanyGetRecordsIsBranch), new { allValidity });
        public Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsClaimSupplier() => Call<ObservableCollection<GuidRecord>>(nameof(CompanyGetRecordsIsClaimSupplier), new { });
        public Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsCustomerByFilter(string filter) => Call<ObservableCollection<GuidRecord>>(nameof(CompanyGetRecordsIsCustomerByFilter), new { filter });
        public Task<ObservableCollection<DAAuthorizingPerson>> DAAuthorizingPersonGetList(Guid requestID, Guid? personID) => Call<ObservableCollection<DAAuthorizingPerson>>(nameof(DAAuthorizingPersonGetList), new { requestID, personID });
        public Task<DAAuthorizingRequest> DAAuthorizingRequestGet(Guid authorizingID) => Call<DAAuthorizingRequest>(nameof(DAAuthorizingRequestGet), new { authorizingID });
        public Task<ObservableCollection<DAAuthorizingRequestShort>> DAAuthorizingRequestGetList(int pageNo) => Call<ObservableCollection<DAAuthorizingRequestShort>>(nameof(DAAuthorizingRequestGetList), new { pageNo });
        public Task<ListSettings> DAAuthorizingRequestGetListSettings() => Call<ListSettings>(nameof(DAAuthorizingRequestGetListSettings), new { });
        public Task<ObservableCollection<DAApprovalRequest>> DAApprovalRequestGetList(Guid creditNoteID, bool showOld) => Call<ObservableCollection<DAApprovalRequest>>(nameof(DAApprovalRequestGetList), new { creditNoteID, showOld });
        public Task DAAuthorizingRequestStatusSet(Guid authorizingID, string status, string reason) => Call(nameof(DAAuthorizingRequestStatusSet), new { authorizingID, status, reason });
        public Task<ObservableCollection<DACreditNoteRow>> DACreditNoteRowGetList(Guid creditNoteID) => Call<ObservableCollection<DACreditNoteRow>>(nameof(DACreditNoteRowGetList), new { creditNoteID });
        /// <summary>
        /// relationID is a number, not a Guid like the two IDs it links.
        /// </summary>
        public Task Entity2EntityAdd(Guid itemID, Guid parentID, int relationID) => Call(nameof(Entity2EntityAdd), new { itemID, parentID, relationID });
        public Task Entity2EntityDelete(Guid e2eID) => Call(nameof(Entity2EntityDelete), new { e2eID });
        public Task<DateTime?> EntityWhenUpdatedGet(Guid entityID) => Call<DateTime?>(nameof(EntityWhenUpdatedGet), new { entityID });
        public Task<bool> CanGeneratePDF() => Call<bool>(nameof(CanGeneratePDF), new { });
        /// <summary>
        /// Global.JPGQuality asks for this once and keeps the answer for the rest of the run.
        /// </summary>
        public Task<int> GetRequiredJPGQuality() => Call<int>(nameof(GetRequiredJPGQuality), new { });

        public async Task<byte[]> DMSFileGet(Guid dmsFileID, Action<string> setProgressText, Action<int> setProgress)
        {
            setProgressText?.Invoke("Downloading file");
            // This works in two steps. The first call returns only the file's size, and Download
            // then fetches the bytes from DMSFileGetChunk. A size of 0 reports 100 at once and
            // returns an empty array without asking for chunks.
            long size = await Call<long>(nameof(DMSFileGet), new { dmsFileID });
            return await Download(nameof(DMSFileGet), dmsFileID, size, setProgress);
        }

        /// <summary>
        /// The server generates the report; it is downloaded into the cache folder as
        /// FileName.pdf and opened with the launcher.
        /// </summary>
        public async Task ReportRequest(ReportRequest reportRequest, Action<string> setProgressText, Action<int> setProgress)
        {
            setProgressText?.Invoke("Generating report");
            // This first call makes the server build the report and returns its size. The bytes
            // are then read from ReportRequestChunk, keyed by reportRequest.ID.
            long size = await Call<long>(nameof(ReportRequest), new { reportRequest });
            setProgressText?.Invoke("Downloading report");
            byte[] data = await Download(nameof(ReportRequest), reportRequest.ID, size, setProgress);

            // The path is FileName plus .pdf in the cache folder, so a second report with the same
            // FileName overwrites the first one.
            string path = Path.Combine(FileSystem.Current.CacheDirectory, reportRequest.FileName + ".pdf");
            await File.WriteAllBytesAsync(path, data);
            // The launcher hands the file to the app that the device uses to open it, with
            // FileName as the request's title.
            await Launcher.Default.OpenAsync(new OpenFileRequest(reportRequest.FileName, new ReadOnlyFile(path)));
        }

        /// <summary>
        /// The same upload without progress reporting.
        /// </summary>
        public Task SaveFileToDMS(Guid dmsID, Guid parentID, Guid? groupID, DMSFile attachment) => SaveFileToDMS(dmsID, parentID, groupID, attachment, null);

        /// <summary>
        /// Uploads the data in chunks under FileID = dmsID, then posts the file's description, which
        /// files the uploaded data.
        /// </summary>
        public async Task SaveFileToDMS(Guid dmsID, Guid parentID, Guid? groupID, DMSFile attachment, Action<int> setProgress)
        {
            // A file with no data uploads as one empty chunk, and its FileSize is then 0.
            byte[] data = attachment.FileData ?? [];
            // The chunks go first, under dmsID as FileID. Only after all of them is the
            // description posted with the same dmsID, so a failed chunk throws before any
            // description is sent.
            await Upload(dmsID, data, setProgress);
            // The description is a new DMSFileBase holding only the listed fields, so FileData is
            // not sent a second time. FileSize is the length actually uploaded. The body carries
            // both the caller's parentID and groupID and the attachment's own ParentID and
            // GroupID.
            await Call(nameof(SaveFileToDMS), new
            {
                dmsID,
                parentID,
                groupID,
                attachment = new DMSFileBase
                {
                    ID = attachment.ID,
                    ParentID = attachment.ParentID,
                    GroupID = attachment.GroupID,
                    Name = attachment.Name,
                    FileName = attachment.FileName,
                    FileExt = attachment.FileExt,
                    FileSize = data.Length,
                    AlreadySaved = attachment.AlreadySaved
                }
            });
        }

        public Task<ObservableCollection<GuidRecord>> DMSGetExistedAttachmentsForParent(Guid parentID) => Call<ObservableCollection<GuidRecord>>(nameof(DMSGetExistedAttachmentsForParent), new { parentID });
        /// <summary>
        /// The server's DMSFileBase rows are wrapped as DMSFile objects bound to the given dms, in
        /// the order they were returned.
        /// </summary>
        public async Task<ObservableCollection<DMSFile>> DMSLoadFilesByParentID(DMSFiles dms, Guid parentID) => new((await Call<List<DMSFileBase>>(nameof(DMSLoadFilesByParentID), new { parentID })).Select(x => new DMSFile(dms, x)));
        public async Task<ObservableCollection<DMSFile>> DMSLoadFilesForClaim(DMSFiles dms, Guid parentID) => new((await Call<List<DMSFileBase>>(nameof(DMSLoadFilesForClaim), new { parentID })).Select(x => new DMSFile(dms, x)));
        public Task<ObservableCollection<GuidRecord>> CountryGetRecords() => Call<ObservableCollection<GuidRecord>>(nameof(CountryGetRecords), new { });
        public Task<ObservableCollection<GuidRecord>> DivisionGetRecordsByBranch(Guid? branchID) => Call<ObservableCollection<GuidRecord>>(nameof(DivisionGetRecordsByBranch), new { branchID });
        public Task<ObservableCollection<StringRecord>> ExtIntGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(ExtIntGetRecords), new { });
        public Task<ObservableCollection<StringRecord>> InteriorExteriorGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(InteriorExteriorGetRecords), new { });
        public Task<ObservableCollection<Lang>> LangGetList() => Call<ObservableCollection<Lang>>(nameof(LangGetList), new { });
        public Task<string> MaterialCodeGetByTranRowItem(Guid? tranRowItemID) => Call<string>(nameof(MaterialCodeGetByTranRowItem), new { tranRowItemID });
        public Task<string> ObjectGetNameByEntityAndID(int entity, Guid? id) => Call<string>(nameof(ObjectGetNameByEntityAndID), new { entity, id });
        public Task<ObservableCollection<string>> ReportLogoGetList() => Call<ObservableCollection<string>>(nameof(ReportLogoGetList), new { });
        public Task<ObservableCollection<GuidRecord>> SalesmanGetRecordsByTerritory(Guid? territoryID) => Call<ObservableCollection<GuidRecord>>(nameof(SalesmanGetRecordsByTerritory), new { territoryID });
        public Task<ObservableCollection<GuidRecord>> SpecifierGetRecordsByTerritory(Guid? territoryID) => Call<ObservableCollection<GuidRecord>>(nameof(SpecifierGetRecordsByTerritory), new { territoryID });
        public Task<int> StatusGetParameter(Guid statusID) => Call<int>(nameof(StatusGetParameter), new { statusID });
        /// <summary>
        /// useSortColumn defaults to true and is sent either way.
        /// </summary>
        public Task<ObservableCollection<GuidRecord>> StatusGetRecordsByEntity(int entity, bool useSortColumn = true) => Call<ObservableCollection<GuidRecord>>(nameof(StatusGetRecordsByEntity), new { entity, useSortColumn });
        public Task<ObservableCollection<GuidRecord>> StatusGetRecordsByEntityWithRights(int entity, Guid? currStatusID, bool useSortColumn = true) => Call<ObservableCollection<GuidRecord>>(nameof(StatusGetRecordsByEntityWithRights), new { entity, currStatusID, useSortColumn });
        public Task<ObservableCollection<TaxRegistration>> TaxRegistrationGetListByCompany(Guid companyID) => Call<ObservableCollection<TaxRegistration>>(nameof(TaxRegistrationGetListByCompany), new { companyID });
        public Task<ObservableCollection<GuidRecord>> TerritoryGetRecordsByDivision(Guid? branchID, Guid? divisionID) => Call<ObservableCollection<GuidRecord>>(nameof(TerritoryGetRecordsByDivision), new { branchID, divisionID });
        public Task<ObservableCollection<GuidRecord>> TerritoryGetRecords() => Call<ObservableCollection<GuidRecord>>(nameof(TerritoryGetRecords), new { });
        public Task<ObservableCollection<LGTruckLoadCheck>> LGTruckLoadCheckGetList() => Call<ObservableCollection<LGTruckLoadCheck>>(nameof(LGTruckLoadCheckGetList), new { });
        public Task<ObservableCollection<StringRecord>> LGInspectionResultGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(LGInspectionResultGetRecords), new { });
        public Task<bool> LGIsGPSTrackerMandatoryGet(Guid? truckLoadInfoID) => Call<bool>(nameof(LGIsGPSTrackerMandatoryGet), new { truckLoadInfoID });
        /// <summary>
        /// This is the four-value form. BackgroundTaskSave posts to the same member with
        /// gpsTrackerID added.
        /// </summary>
        public Task<Guid?> LGTruckLoadCheckSave(Guid gatehouseID, Guid? truckLoadCheckID, string checkDetail, bool isFinished) => Call<Guid?>(nameof(LGTruckLoadCheckSave), new { gatehouseID, truckLoadCheckID, checkDetail, isFinished });
        public Task<ObservableCollection<LGVehicleInspection>> LGVehicleInspectionGetList() => Call<ObservableCollection<LGVehicleInspection>>(nameof(LGVehicleInspectionGetList), new { });
        public Task<Guid?> LGVehicleInspectionSave(Guid gatehouseID, string resultID, string description) => Call<Guid?>(nameof(LGVehicleInspectionSave), new { gatehouseID, resultID, description });
        public Task<Person> PersonGet(Guid personID) => Call<Person>(nameof(PersonGet), new { personID });
        public Task<ObservableCollection<PersonBase>> PersonGetListByCompany(Guid companyID) => Call<ObservableCollection<PersonBase>>(nameof(PersonGetListByCompany), new { companyID });
        public Task<ObservableCollection<PersonShort>> PersonGetListByFilter(string sapCode, string firstName, string lastName, Guid? countryID, string companyName, int pageNo) => Call<ObservableCollection<PersonShort>>(nameof(PersonGetListByFilter), new { sapCode, firstName, lastName, countryID, companyName, pageNo });
        public Task<ListSettings> PersonGetListSettingsByFilter(string sapCode, string firstName, string lastName, Guid? countryID, string companyName) => Call<ListSettings>(nameof(PersonGetListSettingsByFilter), new { sapCode, firstName, lastName, countryID, companyName });
        public Task<ObservableCollection<GuidRecord>> PersonGetRecordsIsSolrorelContact() => Call<ObservableCollection<GuidRecord>>(nameof(PersonGetRecordsIsSolrorelContact), new { });
        public Task<ObservableCollection<PAApproveHistory>> PAApproveHistoryGetList(Guid approveID) => Call<ObservableCollection<PAApproveHistory>>(nameof(PAApproveHistoryGetList), new { approveID });
        public Task<PAPriceApprove> PAPriceApproveGet(Guid approveID) => Call<PAPriceApprove>(nameof(PAPriceApproveGet), new { approveID });
        public Task<ObservableCollection<PAPriceApproveShort>> PAPriceApproveGetList(int pageNo) => Call<ObservableCollection<PAPriceApproveShort>>(nameof(PAPriceApproveGetList), new { pageNo });
        public Task<ListSettings> PAPriceApproveGetListSettings() => Call<ListSettings>(nameof(PAPriceApproveGetListSettings), new { });
        public Task PAPriceApproveSetStatus(Guid rowID, string status, string reason) => Call(nameof(PAPriceApproveSetStatus), new { rowID, status, reason });
        public Task<Project> ProjectGet(Guid projectID) => Call<Project>(nameof(ProjectGet), new { projectID });
        public Task<ObservableCollection<ProjectShort>> ProjectGetListByFilter(string projectCode, string projectName, Guid? territoryID, Guid? salesmanID, Guid? specifierID, Guid? statusID, int pageNo) => Call<ObservableCollection<ProjectShort>>(nameof(ProjectGetListByFilter), new { projectCode, projectName, territoryID, salesmanID, specifierID, statusID, pageNo });
        public Task<ListSettings> ProjectGetListSettingsByFilter(string projectCode, string projectName, Guid? territoryID, Guid? salesmanID, Guid? specifierID, Guid? statusID) => Call<ListSettings>(nameof(ProjectGetListSettingsByFilter), new { projectCode, projectName, territoryID, salesmanID, specifierID, statusID });
        public Task<ObservableCollection<GuidRecord>> ProjectGetRecordsByFilter(string filter) => Call<ObservableCollection<GuidRecord>>(nameof(ProjectGetRecordsByFilter), new { filter });
        public Task<ObservableCollection<ProjectProduct>> ProjectProductGetListByProject(Guid projectID) => Call<ObservableCollection<ProjectProduct>>(nameof(ProjectProductGetListByProject), new { projectID });
        /// <summary>
        /// This overload leaves truefalse out of the body; the next overload adds it.
        /// </summary>
        public Task QuotationEdit(Guid quotationID, string fieldName, string text, DateTime? date, Guid? guid) => Call(nameof(QuotationEdit), new { quotationID, fieldName, text, date, guid });
        public Task QuotationEdit(Guid quotationID, string fieldName, string text, DateTime? date, Guid? guid, bool truefalse) => Call(nameof(QuotationEdit), new { quotationID, fieldName, text, date, guid, truefalse });
        public Task<Quotation> QuotationGet(Guid quotationID) => Call<Quotation>(nameof(QuotationGet), new { quotationID });
        public Task<ObservableCollection<QuotationShort>> QuotationGetListByCompany(Guid companyID) => Call<ObservableCollection<QuotationShort>>(nameof(QuotationGetListByCompany), new { companyID });
        public Task<ObservableCollection<QuotationShort>> QuotationGetListByFilter(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int pageNo) => Call<ObservableCollection<QuotationShort>>(nameof(QuotationGetListByFilter), new { customerID, statusID, deliveryArea, projectID, quotationNumber, followUpDateFrom, followUpDateTo, branchId, divisionID, territoryID, salesmanID, pageNo });
        public Task<ListSettings> QuotationGetListSettingsByFilter(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID) => Call<ListSettings>(nameof(QuotationGetListSettingsByFilter), new { customerID, statusID, deliveryArea, projectID, quotationNumber, followUpDateFrom, followUpDateTo, branchId, divisionID, territoryID, salesmanID });
        /// <summary>
        /// Takes the same filter as QuotationGetListByFilter plus keyQuotation, which is sent as a
        /// number.
        /// </summary>
        public Task<ObservableCollection<QuotationShort>> QuotationGetListByFilter2(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int keyQuotation, int pageNo) => Call<ObservableCollection<QuotationShort>>(nameof(QuotationGetListByFilter2), new { customerID, statusID, deliveryArea, projectID, quotationNumber, followUpDateFrom, followUpDateTo, branchId, divisionID, territoryID, salesmanID, keyQuotation, pageNo });
        public Task<ListSettings> QuotationGetListSettingsByFilter2(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int keyQuotation) => Call<ListSettings>(nameof(QuotationGetListSettingsByFilter2), new { customerID, statusID, deliveryArea, projectID, quotationNumber, followUpDateFrom, followUpDateTo, branchId, divisionID, territoryID, salesmanID, keyQuotation });
        public Task<ObservableCollection<QuotationShort>> QuotationGetListByProject(Guid projectID) => Call<ObservableCollection<QuotationShort>>(nameof(QuotationGetListByProject), new { projectID });
        public Task<QuotationRow> QuotationRowGet(Guid quotationRowID) => Call<QuotationRow>(nameof(QuotationRowGet), new { quotationRowID });
        public Task<ObservableCollection<QuotationRowShort>> QuotationRowGetListByQuotation(Guid quotationID) => Call<ObservableCollection<QuotationRowShort>>(nameof(QuotationRowGetListByQuotation), new { quotationID });
        public Task<List<ReportParameter>> ReportGetParameters(string reportName) => Call<List<ReportParameter>>(nameof(ReportGetParameters), new { reportName });
        public Task<ObservableCollection<string>> ReportParameterGetListBySQlID(Guid sqlID) => Call<ObservableCollection<string>>(nameof(ReportParameterGetListBySQlID), new { sqlID });
        public Task<Guid> TMFactoryGetByUser() => Call<Guid>(nameof(TMFactoryGetByUser), new { });
        public Task<Guid> TMFactoryGetByUserAndModule(int module) => Call<Guid>(nameof(TMFactoryGetByUserAndModule), new { module });
        public Task<Guid> TMFactoryGetByProductionOrder(Guid prodOrderID) => Call<Guid>(nameof(TMFactoryGetByProductionOrder), new { prodOrderID });
        public Task<ObservableCollection<string>> TMGlueSupplierGetListByFactory(Guid factoryID) => Call<ObservableCollection<string>>(nameof(TMGlueSupplierGetListByFactory), new { factoryID });
        public Task<ObservableCollection<string>> TMInterimStorageBatchNoGetList() => Call<ObservableCollection<string>>(nameof(TMInterimStorageBatchNoGetList), new { });
        public Task TMInterimStorageSave(Guid factoryID, Guid? operatorID, Guid? shiftID, Guid? materialID, Guid? tankTypeID, string batchNo, string description) => Call(nameof(TMInterimStorageSave), new { factoryID, operatorID, shiftID, materialID, tankTypeID, batchNo, description });
        public Task<ObservableCollection<GuidRecord>> TMCheckSetGetRecordsByFactoryAndModule(Guid factoryID, int moduleSeq) => Call<ObservableCollection<GuidRecord>>(nameof(TMCheckSetGetRecordsByFactoryAndModule), new { factoryID, moduleSeq });
        public Task<Guid?> TMCheckSetIDGet(Guid factoryID, string material, Guid? checkTypeID, DateTime? dateOfCheck) => Call<Guid?>(nameof(TMCheckSetIDGet), new { factoryID, material, checkTypeID, dateOfCheck });
        public Task<ObservableCollection<GuidRecord>> TMChemMaterialGetRecordsByFactory(Guid factoryID) => Call<ObservableCollection<GuidRecord>>(nameof(TMChemMaterialGetRecordsByFactory), new { factoryID });
        public Task<ObservableCollection<GuidRecord>> TMChemShiftGetRecordsByOperator(Guid? operatorID) => Call<ObservableCollection<GuidRecord>>(nameof(TMChemShiftGetRecordsByOperator), new { operatorID });
        public Task<Guid?> TMChemShiftGetDefaultForOperator(Guid? operatorID) => Call<Guid?>(nameof(TMChemShiftGetDefaultForOperator), new { operatorID });
        /// <summary>
        /// detail goes out as a JSON array of rows inside the body.
        /// </summary>
        public Task TMLamellaWidthCheckSave(Guid factoryID, Guid? operatorID, Guid? woolMaterialVariantID, List<TMLamellaWidthCheckRow> detail) => Call(nameof(TMLamellaWidthCheckSave), new { factoryID, operatorID, woolMaterialVariantID, detail });
        public Task<ObservableCollection<StringRecord>> TMMaterialWoolTypeGetRecordsByFactory(Guid factoryID) => Call<ObservableCollection<StringRecord>>(nameof(TMMaterialWoolTypeGetRecordsByFactory), new { factoryID });
        public Task<ObservableCollection<StringRecord>> TMMeasurementPositionGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(TMMeasurementPositionGetRecords), new { });
        public Task TMMixheadExchangeSave(Guid factoryID, Guid? operatorID, Guid? mixheadID, Guid? materialID, Guid? tankOffID, Guid? tankOnID, bool slurry) => Call(nameof(TMMixheadExchangeSave), new { factoryID, operatorID, mixheadID, materialID, tankOffID, tankOnID, slurry });
        public Task<ObservableCollection<GuidRecord>> TMMixheadTypeGetRecordsByFactory(Guid factoryID) => Call<ObservableCollection<GuidRecord>>(nameof(TMMixheadTypeGetRecordsByFactory), new { factoryID });
        public Task TMMWProcessControlSave(Guid factoryID, DateTime? whenTested, Guid? operatorID, Guid? prodOrderID, string glueSupplier, double? topTempBeforeGlue, double? topTempAfterStirring, double? topTempBeforeLaminator, string topLaminatorPlatesTemp, double? botTempBeforeGlue, double? botTempAfterStirring, double? botTempBeforeLaminator, string botLaminatorPlatesTemp) => Call(nameof(TMMWProcessControlSave), new { factoryID, whenTested, operatorID, prodOrderID, glueSupplier, topTempBeforeGlue, topTempAfterStirring, topTempBeforeLaminator, topLaminatorPlatesTemp, botTempBeforeGlue, botTempAfterStirring, botTempBeforeLaminator, botLaminatorPlatesTemp });
        public Task<ObservableCollection<GuidRecord>> TMOperatorGetRecordsByFactoryAndModule(Guid factoryID, int moduleSeq) => Call<ObservableCollection<GuidRecord>>(nameof(TMOperatorGetRecordsByFactoryAndModule), new { factoryID, moduleSeq });
        public Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilter(string filter) => Call<ObservableCollection<GuidRecord>>(nameof(TMProdOrderGetRecordsByFilter), new { filter });
        public Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterForQC(string filter, bool byProdOrder) => Call<ObservableCollection<GuidRecord>>(nameof(TMProdOrderGetRecordsByFilterForQC), new { filter, byProdOrder });
        public Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterPFC(Guid factoryID, string filter) => Call<ObservableCollection<GuidRecord>>(nameof(TMProdOrderGetRecordsByFilterPFC), new { factoryID, filter });
        public Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterRAP(Guid factoryID, string filter) => Call<ObservableCollection<GuidRecord>>(nameof(TMProdOrderGetRecordsByFilterRAP), new { factoryID, filter });
        public Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterWOC(Guid factoryID, string filter) => Call<ObservableCollection<GuidRecord>>(nameof(TMProdOrderGetRecordsByFilterWOC), new { factoryID, filter });
        public Task<ObservableCollection<GuidRecord>> TMProtectiveFoilGetRecordsByFactory(Guid factoryID) => Call<ObservableCollection<GuidRecord>>(nameof(TMProtectiveFoilGetRecordsByFactory), new { factoryID });
        public Task TMProtectiveFoilConsumptionSave(Guid factoryID, Guid? operatorID, Guid? prodOrderID, string extInt, Guid? foilID, string batchNo, string description) => Call(nameof(TMProtectiveFoilConsumptionSave), new { factoryID, operatorID, prodOrderID, extInt, foilID, batchNo, description });
        /// <summary>
        /// The parameter is named ID, so the JSON key goes out in capitals as ID.
        /// </summary>
        public Task TMQualityCheckDetailSave(Guid ID, int module, List<TMQualityCheckDetailSave> list) => Call(nameof(TMQualityCheckDetailSave), new { ID, module, list });
        public Task<TMQualityCheck> TMQualityCheckGet(Guid qualityCheckID) => Call<TMQualityCheck>(nameof(TMQualityCheckGet), new { qualityCheckID });
        public Task<ObservableCollection<TMQualityCheckDetail>> TMQualityCheckGetDetails(Guid qualityCheckID) => Call<ObservableCollection<TMQualityCheckDetail>>(nameof(TMQualityCheckGetDetails), new { qualityCheckID });
        public Task<ObservableCollection<TMQualityCheckSQL>> TMQualityCheckGetSqls(Guid qualityCheckID) => Call<ObservableCollection<TMQualityCheckSQL>>(nameof(TMQualityCheckGetSqls), new { qualityCheckID });
        public Task<List<TMQualityCheckShort>> TMQualityCheckGetListByModuleAndUser(int module, int pageNo) => Call<List<TMQualityCheckShort>>(nameof(TMQualityCheckGetListByModuleAndUser), new { module, pageNo });
        /// <summary>
        /// The SQL text is sent as given, and the ranges are read back as one object.
        /// </summary>
        public Task<TMQualityCheckRanges> TMQualityCheckGetRangesBySql(string sql) => Call<TMQualityCheckRanges>(nameof(TMQualityCheckGetRangesBySql), new { sql });
        public Task<ListSettings> TMQualityCheckListSettingsByModuleAndUser(int module) => Call<ListSettings>(nameof(TMQualityCheckListSettingsByModuleAndUser), new { module });
        /// <summary>
        /// Takes and returns a list, like BackgroundTasksGetStatus, wrapped under the key
        /// sqlRefresh.
        /// </summary>
        public Task<List<TMQualityCheckSQLRefresh>> TMQualityCheckSQLRefreshGet(List<TMQualityCheckSQLRefresh> sqlRefresh) => Call<List<TMQualityCheckSQLRefresh>>(nameof(TMQualityCheckSQLRefreshGet), new { sqlRefresh });
        public Task TMQualityCheckSave(Guid ID, int module, Guid factoryID, Guid? prodOrderID, Guid? checkTypeID, Guid? operatorID, DateTime? dateOfCheck, Guid? usedCheckSetID, string note, string info1, string info2) => Call(nameof(TMQualityCheckSave), new { ID, module, factoryID, prodOrderID, checkTypeID, operatorID, dateOfCheck, usedCheckSetID, note, info1, info2 });
        public Task TMQualityCheckSaveShort(Guid ID, int module, Guid? operatorID, string note, bool checkResult, string info1, string info2) => Call(nameof(TMQualityCheckSaveShort), new { ID, module, operatorID, note, checkResult, info1, info2 });
        public Task<ObservableCollection<GuidRecord>> TMQualityCheckTypeGetRecordsByModuleOrderAndFactory(int module, Guid? orderRowItemID, Guid factoryID) => Call<ObservableCollection<GuidRecord>>(nameof(TMQualityCheckTypeGetRecordsByModuleOrderAndFactory), new { module, orderRowItemID, factoryID });
        /// <summary>
        /// Returns the ID that BackgroundTaskSave files the rip-and-panel files under. testType and
        /// testResult are sent as text.
        /// </summary>
        public Task<Guid?> TMRipAndPanelSave(Guid factoryID, Guid? prodOrderID, Guid? operatorID, string testType, string testResult, string description) => Call<Guid?>(nameof(TMRipAndPanelSave), new { factoryID, prodOrderID, operatorID, testType, testResult, description });
        public Task<ObservableCollection<StringRecord>> TMRIPAndPanelTestResultGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(TMRIPAndPanelTestResultGetRecords), new { });
        public Task<ObservableCollection<StringRecord>> TMRIPAndPanelTestTypeGetRecords() => Call<ObservableCollection<StringRecord>>(nameof(TMRIPAndPanelTestTypeGetRecords), new { });
        public Task<ObservableCollection<GuidRecord>> TMTankTypeGetRecordsByFactoryAndChemMaterial(Guid factoryID, Guid? materialID) => Call<ObservableCollection<GuidRecord>>(nameof(TMTankTypeGetRecordsByFactoryAndChemMaterial), new { factoryID, materialID });
        public Task TMWoolConsumptionSave(Guid factoryID, Guid? prodOrderID, Guid? operatorID, string wool, string batchNo, string palletNo, int? usedQuantity, int? notUsedQuantity, DateTime? whenReceived) => Call(nameof(TMWoolConsumptionSave), new { factoryID, prodOrderID, operatorID, wool, batchNo, palletNo, usedQuantity, notUsedQuantity, whenReceived });
        public Task<ObservableCollection<GuidRecord>> TMWoolMaterialVariantGetRecordsByFactory(Guid factoryID) => Call<ObservableCollection<GuidRecord>>(nameof(TMWoolMaterialVariantGetRecordsByFactory), new { factoryID });
        public Task<int> TMWoolMaterialVariantGetRowCount(Guid? materialVariantID) => Call<int>(nameof(TMWoolMaterialVariantGetRowCount), new { materialVariantID });
        public Task<ObservableCollection<TranRowPrice>> TranRowPriceGetList(Guid rowID) => Call<ObservableCollection<TranRowPrice>>(nameof(TranRowPriceGetList), new { rowID });
        public Task<DBChangePassResult> ChangePassword(string oldPassword, string newPassword) => Call<DBChangePassResult>(nameof(ChangePassword), new { oldPassword, newPassword });
        /// <summary>
        /// The user ID is passed in the body in addition to the X-User-ID header that Request adds.
        /// </summary>
        public Task<MobileUserRights> MobileUserRightsGet(string userID) => Call<MobileUserRights>(nameof(MobileUserRightsGet), new { userID });
        /// <summary>
        /// This is the one call that names its site. The request goes to serviceSite instead of
        /// Settings.ServiceSiteRest, and the site is also sent in the body. The X-User-ID header
        /// still carries whatever Settings.UserID holds at that moment.
        /// </summary>
        public Task<DBLoginResult> Verify(string serviceSite, string userLogin, string userPassword) => Call<DBLoginResult>(nameof(Verify), new { serviceSite, userLogin, userPassword }, serviceSite);
        public Task<bool> CheckIfUserIsLocked() => Call<bool>(nameof(CheckIfUserIsLocked), new { });

        /// <summary>
        /// Each request is the site, or Settings.ServiceSiteRest when none is given, with the
        /// member name as the last path segment. It also gets the shared serializer, basic
        /// authentication, and the user and language headers. Settings are read on every call, so a
        /// login or logout takes effect on the next request.
        /// </summary>
        private static IFlurlRequest Request(string member, string site) =>
            (site ?? Settings.ServiceSiteRest)
                .AppendPathSegment(member)
                .WithSettings(s => s.JsonSerializer = serializer)
                .WithBasicAuth(Settings.BaseAuthUser, Settings.BaseAuthPass)
                .WithHeader("X-User-ID", Settings.UserID)
                .WithHeader("X-User-Lang", Settings.UserLangCode);

        private static async Task<T> Call<T>(string member, object args, string site = null)
        {
            try
            {
                // Posts args as JSON and reads the reply body as T. Flurl raises a non-success
                // status as a FlurlHttpException, which lands in the catch below.
                return await Request(member, site).PostJsonAsync(args).ReceiveJson<T>();
            }
            catch (FlurlHttpException ex)
            {
                // Only Flurl's exceptions are converted here; any other exception passes through
                // unchanged.
                throw await ToException(ex);
            }
        }

        private static async Task Call(string member, object args, string site = null)
        {
            try
            {
                // The reply body is not read; only whether the call succeeds matters.
                await Request(member, site).PostJsonAsync(args);
            }
            catch (FlurlHttpException ex)
            {
                throw await ToException(ex);
            }
        }

        /// <summary>
        /// The message is the problem details' detail (or title), else Flurl's own message. No
        /// inner exception, because callers show ex.InnerException?.Message ?? ex.Message.
        /// </summary>
        private static async Task<Exception> ToException(FlurlHttpException ex)
        {
            SQLError error = null;
            // With no response, for example after a failed connection or a timeout, there is
            // nothing to parse, and Flurl's own message is used.
            if (ex.Call?.Response != null)
            {
                try
                {
                    // A body that is not JSON problem details fails to parse here. That failure is
                    // dropped so that the original error is still reported.
                    error = await ex.GetResponseJsonAsync<SQLError>();
                }
                catch
                {
                }
            }
            // Detail takes precedence over Title. A reply with Title "Error" and Detail "Row
            // locked" gives "Row locked"; with neither, Flurl's text is used.
            return new Exception(error?.Detail ?? error?.Title ?? ex.Message);
        }

        /// <summary>
        /// Reads {member}Chunk { fileID, startAt } until size bytes have come.
        /// </summary>
        private static async Task<byte[]> Download(string member, Guid fileID, long size, Action<int> setProgress)
        {
            // The whole file is held in memory, sized by the length that the first call returned.
            // A chunk larger than the remaining space makes CopyTo throw.
            byte[] data = new byte[size];
            long startAt = 0;
            // An empty file reports 100 at once, because the loop below does not run.
            setProgress?.Invoke(size == 0 ? 100 : 0);
            while (startAt < size)
            {
                // The client asks by offset and the server picks each chunk's size. If the server
                // answers size 150,000 with 65,536-byte chunks, the offsets are 0, 65,536 and
                // 131,072 and the progress is 43, 87 and 100.
                FileChunk chunk = await Call<FileChunk>(member + "Chunk", new { fileID, startAt });
                byte[] buffer = Convert.FromBase64String(chunk.Buffer ?? "");
                // An empty chunk, including a null Buffer, would leave startAt where it is and the
                // loop would never end, so it stops with an error naming the offset.
                if (buffer.Length == 0)
                    throw new Exception($"{member}: no data at byte {startAt} of {size}.");
                buffer.CopyTo(data, startAt);
                startAt += buffer.Length;
                // startAt and size are long, so startAt * 100 does not overflow for large files.
                setProgress?.Invoke((int)(startAt * 100 / size));
            }
            return data;
        }

        /// <summary>
        /// Posts FileChunkSave { chunk } for every 64 KiB of data; an empty file is one empty chunk.
        /// </summary>
        private static async Task Upload(Guid fileID, byte[] data, Action<int> setProgress)
        {
            int startAt = 0;
            setProgress?.Invoke(0);
            // A do-while is used so that an empty array still sends one chunk under the file's ID.
            do
            {
                // The last chunk takes what is left. For example, 70,000 bytes go as 65,536 and
                // then 4,464.
                int length = Math.Min(ChunkSize, data.Length - startAt);
                // StartAt tells the server where the slice belongs. The chunks are sent one after
                // another, in order, each awaited before the next.
                FileChunk chunk = new() { FileID = fileID, Buffer = Convert.ToBase64String(data, startAt, length), StartAt = startAt };
                await Call("FileChunkSave", new { chunk });
                startAt += length;
                // 100L makes the product a long. startAt * 100 in int would overflow once startAt
                // passed 21,474,836 bytes.
                setProgress?.Invoke(data.Length == 0 ? 100 : (int)(startAt * 100L / data.Length));
            }
            while (startAt < data.Length);
        }

        private static string AppVersion()
        {
            try
            {
                // If the platform cannot supply the version, null is returned, and
                // LogApplicationVersion then sends null.
                return AppInfo.Current.VersionString;
            }
            catch
            {
                return null;
            }
        }
    }
}
