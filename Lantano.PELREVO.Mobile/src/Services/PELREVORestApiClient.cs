/*
 * Wraps the app's server API. Each public member names its endpoint with nameof, sends its
 * arguments as an anonymous object, and, where it has a result, reads the JSON response into its
 * return type. Requests carry basic auth and user ID and language headers from fields that
 * RefreshUserData copies out of Settings. A change in Settings therefore reaches these requests
 * only after RefreshUserData runs, while the notification tokens are read from Settings on each
 * call. HTTP failures are turned by ToException into a plain Exception. APIStatusGet and
 * LogApplicationVersion block the calling thread; the other members return tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Lantano.PELREVO.Mobile.Models;
using Microsoft.Maui.ApplicationModel;
using SQLError = Lantano.LORBELIA.MAUI.Models.SQLError;

namespace Lantano.PELREVO.Mobile.Services
{
    /// <summary>
    /// The REST client of the app, written by PROTOCOL.md at the repository root: every member
    /// posts its parameters as a JSON object to {site}/{member name}. Site, credentials and user
    /// are read from Settings only by RefreshUserData (and the constructor).
    /// </summary>
    internal class PELREVORestApiClient : IKCCLRestApiClient
    {
        /// <summary>
        /// With a null naming policy, names are written as declared, so an argument such as
        /// materialID goes out with exactly that casing. Case-insensitive reading lets response
        /// property names match model properties whatever their casing. This single instance is
        /// shared by every request.
        /// </summary>
        private static readonly DefaultJsonSerializer serializer = new(new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true
        });

        /// <summary>
        /// These fields hold what RefreshUserData last read from Settings. Request reads them for
        /// every call, so later edits to Settings are not seen until the next refresh.
        /// </summary>
        private string serviceSite;
        private string baseAuthUser;
        private string baseAuthPass;
        private string userID;
        private string userLangCode;

        public PELREVORestApiClient()
        {
            // Loads the fields so that a new client can make calls at once.
            RefreshUserData();
        }

        public void RefreshUserData()
        {
            serviceSite = Code.Settings.ServiceSiteRest;
            baseAuthUser = Code.Settings.BaseAuthUser;
            baseAuthPass = Code.Settings.BaseAuthPass;
            userID = Code.Settings.UserID;
            userLangCode = Code.Settings.UserLangCode;
        }

        public bool APIStatusGet()
        {
            try
            {
                // Inside Task.Run, the awaits in Call have no synchronization context to come back
                // to, so blocking here does not wait on the calling thread itself. Any failure,
                // whether an HTTP error, a server message or something else, yields false.
                return Task.Run(() => Call<bool>(nameof(APIStatusGet), new { })).GetAwaiter().GetResult();
            }
            catch
            {
                return false;
            }
        }

        public Task CheckAccessibility() => Call(nameof(CheckAccessibility), new { });
        /// <summary>
        /// Blocks like APIStatusGet, but lets exceptions through. The version is null when
        /// AppVersion cannot read it.
        /// </summary>
        public void LogApplicationVersion() => Task.Run(() => Call(nameof(LogApplicationVersion), new { version = AppVersion() })).GetAwaiter().GetResult();
        /// <summary>
        /// The token is read from Settings at call time, not from the fields that RefreshUserData
        /// fills.
        /// </summary>
        public Task<bool> NotificationTokenExistsInDB() => Call<bool>(nameof(NotificationTokenExistsInDB), new { token = Code.Settings.CMToken });
        public Task NotificationAddToken() => Call(nameof(NotificationAddToken), new { token = Code.Settings.CMToken });
        public Task NotificationDeleteToken() => Call(nameof(NotificationDeleteToken), new { token = Code.Settings.CMToken });
        /// <summary>
        /// Sends both the current and the previous token, both read from Settings when the call is
        /// made.
        /// </summary>
        public Task NotificationRefreshToken() => Call(nameof(NotificationRefreshToken), new { token = Code.Settings.CMToken, oldToken = Code.Settings.CMTokenOld });
        public Task ForceUsersLogout() => Call(nameof(ForceUsersLogout), new { });
        public Task<DateTime?> GetLastForcedLogoutDate() => Call<DateTime?>(nameof(GetLastForcedLogoutDate), new { });
        public Task<ObservableCollection<ScanError>> BlueBoxErrorGetList() => Call<ObservableCollection<ScanError>>(nameof(BlueBoxErrorGetList), new { });
        public Task<ObservableCollection<ScanError>> ViscoseErrorGetList() => Call<ObservableCollection<ScanError>>(nameof(ViscoseErrorGetList), new { });
        public Task<ObservableCollection<MachinesError>> MachinesErrorGetList() => Call<ObservableCollection<MachinesError>>(nameof(MachinesErrorGetList), new { });
        /// <summary>
        /// The parameter name becomes the JSON property name, here locationCode, so renaming a
        /// parameter changes what the server receives.
        /// </summary>
        public Task<Guid?> LocationGetByCode(string locationCode) => Call<Guid?>(nameof(LocationGetByCode), new { locationCode });
        public Task<Material> MaterialGet(Guid materialID) => Call<Material>(nameof(MaterialGet), new { materialID });
        public Task<ObservableCollection<Material>> MaterialGetList(bool othersOnly) => Call<ObservableCollection<Material>>(nameof(MaterialGetList), new { othersOnly });
        public Task<ObservableCollection<MaterialPackaging>> MaterialPackagingGetListByMaterial(Guid materialID) => Call<ObservableCollection<MaterialPackaging>>(nameof(MaterialPackagingGetListByMaterial), new { materialID });
        public Task<MaterialPackaging> MaterialPackagingGetDefaultByMaterial(Guid materialID) => Call<MaterialPackaging>(nameof(MaterialPackagingGetDefaultByMaterial), new { materialID });
        public Task<ObservableCollection<StockLocation>> MaterialGetLocationListWithBalance(Guid materialID, string batch, string serialNo) => Call<ObservableCollection<StockLocation>>(nameof(MaterialGetLocationListWithBalance), new { materialID, batch, serialNo });
        public Task<Machine> MachineGetByFilterAndBarcode(string filter, string barcode) => Call<Machine>(nameof(MachineGetByFilterAndBarcode), new { filter, barcode });
        public Task<ObservableCollection<MaterialPicking>> OtherMaterialPickingGetList(int pageNo) => Call<ObservableCollection<MaterialPicking>>(nameof(OtherMaterialPickingGetList), new { pageNo });
        public Task<ListSettings> OtherMaterialPickingGetListSettings() => Call<ListSettings>(nameof(OtherMaterialPickingGetListSettings), new { });
        public Task<ObservableCollection<MaterialPickingMaterial>> OtherMaterialPickingMaterialsGetList(Guid pickingID) => Call<ObservableCollection<MaterialPickingMaterial>>(nameof(OtherMaterialPickingMaterialsGetList), new { pickingID });
        public Task<ObservableCollection<MaterialPickingMachine>> OtherMaterialPickingMachinesGetList(Guid pickingID, Guid materialID) => Call<ObservableCollection<MaterialPickingMachine>>(nameof(OtherMaterialPickingMachinesGetList), new { pickingID, materialID });
        public Task<ObservableCollection<MaterialPickingPrepared>> OtherMaterialPickingPreparedGetList(Guid pickingID, Guid materialID) => Call<ObservableCollection<MaterialPickingPrepared>>(nameof(OtherMaterialPickingPreparedGetList), new { pickingID, materialID });
        /// <summary>
        /// The item is sent nested under an item property, not as the top level of the body; the
        /// other single-object members follow the same pattern.
        /// </summary>
        public Task<ProcessStatus> OtherMaterialPickingAddToPrepared(MaterialPickingPrepared item) => Call<ProcessStatus>(nameof(OtherMaterialPickingAddToPrepared), new { item });
        public Task<ProcessStatus> OtherMaterialPickingRemoveFromPrepared(Guid id) => Call<ProcessStatus>(nameof(OtherMaterialPickingRemoveFromPrepared), new { id });
        public Task<ObservableCollection<MaterialPickingPickup>> OtherMaterialPickingPickupGetList(Guid pickingID, Guid materialID, Guid machineID) => Call<ObservableCollection<MaterialPickingPickup>>(nameof(OtherMaterialPickingPickupGetList), new { pickingID, materialID, machineID });
        public Task<ProcessStatus> OtherMaterialPickingAddToPickup(MaterialPickingPickup item) => Call<ProcessStatus>(nameof(OtherMaterialPickingAddToPickup), new { item });
        public Task<ObservableCollection<Material>> ProductBOMGetList(Guid productID) => Call<ObservableCollection<Material>>(nameof(ProductBOMGetList), new { productID });
        public Task<Guid?> ProductGetProductIDByInternalCode(string code) => Call<Guid?>(nameof(ProductGetProductIDByInternalCode), new { code });
        public Task<Product> ProductGetFromPlanByMachineAndTime(Guid machineID, DateTime planTime) => Call<Product>(nameof(ProductGetFromPlanByMachineAndTime), new { machineID, planTime });
        public Task<Tub> TubGetBySerialNo(string serialNo) => Call<Tub>(nameof(TubGetBySerialNo), new { serialNo });
        public Task<ScanBarCode> CheckScanStatus(ScanBarCode scan) => Call<ScanBarCode>(nameof(CheckScanStatus), new { scan });
        public Task ProcessScanCode(ScanBarCode scan) => Call(nameof(ProcessScanCode), new { scan });
        /// <summary>
        /// An integer result must come back as a bare JSON number to be read into int.
        /// </summary>
        public Task<int> OKCodesCountGet(string type, Guid batchID) => Call<int>(nameof(OKCodesCountGet), new { type, batchID });
        public Task<ObservableCollection<StockLocation>> StockLocationGetList() => Call<ObservableCollection<StockLocation>>(nameof(StockLocationGetList), new { });
        public Task<ObservableCollection<GuidRecord>> StockoutTypeGetList() => Call<ObservableCollection<GuidRecord>>(nameof(StockoutTypeGetList), new { });
        /// <summary>
        /// Verify and LoginByBarcode post to the site they are given rather than the stored one,
        /// and also send it in the body. Credentials and user headers still come from the fields,
        /// whatever RefreshUserData last read.
        /// </summary>
        public Task<DBLoginResult> Verify(string serviceSite, string userLogin, string userPassword) => Call<DBLoginResult>(nameof(Verify), new { serviceSite, userLogin, userPassword }, serviceSite);
        public Task<DBLoginResult> LoginByBarcode(string serviceSite, string barcode) => Call<DBLoginResult>(nameof(LoginByBarcode), new { serviceSite, barcode }, serviceSite);
        public Task<bool> CheckIfUserIsLocked() => Call<bool>(nameof(CheckIfUserIsLocked), new { });
        public Task<List<string>> UserRightsGetList() => Call<List<string>>(nameof(UserRightsGetList), new { });
        public Task<ViscoseProcessingTables> ViscoseProcessingTablesGet() => Call<ViscoseProcessingTables>(nameof(ViscoseProcessingTablesGet), new { });
        public Task<ObservableCollection<ViscosePackage>> ViscosePackagesGetList() => Call<ObservableCollection<ViscosePackage>>(nameof(ViscosePackagesGetList), new { });
        public Task VPStartCutter(string table, DateTime startTime) => Call(nameof(VPStartCutter), new { table, startTime });
        public Task VPStopCutter(string table, DateTime stopTime) => Call(nameof(VPStopCutter), new { table, stopTime });
        public Task VPBatchConsumed(string table, Guid? batchID) => Call(nameof(VPBatchConsumed), new { table, batchID });
        public Task VPBatchInsert(string table, Guid? batchID, List<ViscosePackage> packages) => Call(nameof(VPBatchInsert), new { table, batchID, packages });
        public Task VPPackageInsert(string table, Guid? batchID, ViscosePackage package) => Call(nameof(VPPackageInsert), new { table, batchID, package });
        public Task VPRemovePackage(ViscosePackage package) => Call(nameof(VPRemovePackage), new { package });
        public Task VPReturnPackage(double returnedWeight, ViscosePackage package) => Call(nameof(VPReturnPackage), new { returnedWeight, package });
        public Task VPConsumePackage(ViscosePackage package) => Call(nameof(VPConsumePackage), new { package });
        public Task VPEditPackage(ViscosePackage package) => Call(nameof(VPEditPackage), new { package });

        /// <summary>
        /// Each call builds a new request. A null site falls back to the stored site, the member
        /// name is appended as a path segment, and the shared serializer is used for both the body
        /// and the response.
        /// </summary>
        private IFlurlRequest Request(string member, string site) =>
            (site ?? serviceSite)
                .AppendPathSegment(member)
                .WithSettings(s => s.JsonSerializer = serializer)
                .WithBasicAuth(baseAuthUser, baseAuthPass)
                .WithHeader("X-User-ID", userID)
                .WithHeader("X-User-Lang", userLangCode);

        private async Task<T> Call<T>(string member, object args, string site = null)
        {
            try
            {
                // Example: MaterialGet(id) posts {"materialID": id} to the site's MaterialGet path
                // and reads the response into a Material.
                return await Request(member, site).PostJsonAsync(args).ReceiveJson<T>();
            }
            catch (FlurlHttpException ex)
            {
                // Flurl throws this for failed status codes and transport errors. Each one is
                // rethrown as the exception that ToException builds, so the original Flurl
                // exception does not reach callers.
                throw await ToException(ex);
            }
        }

        private async Task Call(string member, object args, string site = null)
        {
            try
            {
                // The response body is not read, so whatever the server returns is ignored. A
                // non-success status still throws from Flurl.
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
            // Response is null when no response arrived at all, so there is no body to read and
            // the message falls back to Flurl's own.
            if (ex.Call?.Response != null)
            {
                try
                {
                    // A body that cannot be read as this type throws, and that exception is
                    // dropped, leaving error null.
                    error = await ex.GetResponseJsonAsync<SQLError>();
                }
                catch
                {
                }
            }
            // Example: a body with detail "X" gives message X. A body with only title "Y" gives Y.
            // A body with neither, or one that could not be read, gives Flurl's message.
            return new Exception(error?.Detail ?? error?.Title ?? ex.Message);
        }

        private static string AppVersion()
        {
            try
            {
                // Any failure while reading the version gives null, which LogApplicationVersion
                // then sends as the version value.
                return AppInfo.Current.VersionString;
            }
            catch
            {
                return null;
            }
        }
    }
}
