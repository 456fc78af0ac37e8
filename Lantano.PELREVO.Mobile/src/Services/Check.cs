/*
 * Declares two service contracts without implementations: a public interface of three
 * parameterless void operations, and an internal interface that groups a large set of asynchronous
 * data, login, notification and scan operations. Both only fix signatures, so behaviour comes
 * entirely from whatever class implements them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.Services
{
    /// <summary>
    /// None of these members take arguments or return a value, so callers get no status back and
    /// can learn of a failure only through an exception.
    /// </summary>
    public interface IDataWedgeService
    {
        void EnableProfile();
        void DisableProfile();
        void CopyFile();
    }


    /// <summary>
    /// Internal, so usable only inside this assembly. All members return Task or Task&lt;T&gt; and
    /// must be awaited, except RefreshUserData, APIStatusGet and LogApplicationVersion, which are
    /// synchronous.
    /// </summary>
    internal interface IKCCLRestApiClient
    {
        void RefreshUserData();
        bool APIStatusGet();

        Task CheckAccessibility();

        void LogApplicationVersion();

        /// <summary>
        /// Only this notification member reports an outcome; adding, deleting and refreshing the
        /// token return a bare Task.
        /// </summary>
        Task<bool> NotificationTokenExistsInDB();
        Task NotificationAddToken();
        Task NotificationDeleteToken();
        Task NotificationRefreshToken();

        Task ForceUsersLogout();
        /// <summary>
        /// The nullable DateTime lets an implementation return null, so callers must handle a
        /// missing date.
        /// </summary>
        Task<DateTime?> GetLastForcedLogoutDate();

        Task<ObservableCollection<ScanError>> BlueBoxErrorGetList();
        Task<ObservableCollection<ScanError>> ViscoseErrorGetList();
        Task<ObservableCollection<MachinesError>> MachinesErrorGetList();

        /// <summary>
        /// The nullable Guid lets an implementation return null, so callers should check HasValue
        /// before using the ID.
        /// </summary>
        Task<Guid?> LocationGetByCode(string locationCode);

        Task<Material> MaterialGet(Guid materialID);
        Task<ObservableCollection<Material>> MaterialGetList(bool othersOnly);
        Task<ObservableCollection<MaterialPackaging>> MaterialPackagingGetListByMaterial(Guid materialID);
        Task<MaterialPackaging> MaterialPackagingGetDefaultByMaterial(Guid materialID);
        Task<ObservableCollection<StockLocation>> MaterialGetLocationListWithBalance(Guid materialID, string batch, string serialNo);

        Task<Machine> MachineGetByFilterAndBarcode(string filter, string barcode);

        Task<ObservableCollection<MaterialPicking>> OtherMaterialPickingGetList(int pageNo);
        Task<ListSettings> OtherMaterialPickingGetListSettings();
        Task<ObservableCollection<MaterialPickingMaterial>> OtherMaterialPickingMaterialsGetList(Guid pickingID);
        Task<ObservableCollection<MaterialPickingMachine>> OtherMaterialPickingMachinesGetList(Guid pickingID, Guid materialID);
        Task<ObservableCollection<MaterialPickingPrepared>> OtherMaterialPickingPreparedGetList(Guid pickingID, Guid materialID);
        /// <summary>
        /// Add and remove operations return a ProcessStatus that the caller inspects, rather than a
        /// bare Task.
        /// </summary>
        Task<ProcessStatus> OtherMaterialPickingAddToPrepared(MaterialPickingPrepared item);
        Task<ProcessStatus> OtherMaterialPickingRemoveFromPrepared(Guid id);
        Task<ObservableCollection<MaterialPickingPickup>> OtherMaterialPickingPickupGetList(Guid pickingID, Guid materialID, Guid machineID);
        Task<ProcessStatus> OtherMaterialPickingAddToPickup(MaterialPickingPickup item);

        Task<ObservableCollection<Material>> ProductBOMGetList(Guid productID);
        Task<Guid?> ProductGetProductIDByInternalCode(string code);
        Task<Product> ProductGetFromPlanByMachineAndTime(Guid machineID, DateTime planTime);

        Task<Tub> TubGetBySerialNo(string serialNo);

        /// <summary>
        /// CheckScanStatus hands back a ScanBarCode, while ProcessScanCode returns nothing to the
        /// caller.
        /// </summary>
        Task<ScanBarCode> CheckScanStatus(ScanBarCode scan);
        Task ProcessScanCode(ScanBarCode scan);
        Task<int> OKCodesCountGet(string type, Guid batchID);

        Task<ObservableCollection<StockLocation>> StockLocationGetList();
        Task<ObservableCollection<GuidRecord>> StockoutTypeGetList();

        /// <summary>
        /// Both login paths take a serviceSite and return the same DBLoginResult type, so callers
        /// can treat their results the same way.
        /// </summary>
        Task<DBLoginResult> Verify(string serviceSite, string userLogin, string userPassword);
        Task<DBLoginResult> LoginByBarcode(string serviceSite, string barcode);

        Task<bool> CheckIfUserIsLocked();

        Task<List<string>> UserRightsGetList();

        Task<ViscoseProcessingTables> ViscoseProcessingTablesGet();
        Task<ObservableCollection<ViscosePackage>> ViscosePackagesGetList();
        Task VPStartCutter(string table, DateTime startTime);
        Task VPStopCutter(string table, DateTime stopTime);
        /// <summary>
        /// The batchID parameters here accept null.
        /// </summary>
        Task VPBatchConsumed(string table, Guid? batchID);
        Task VPBatchInsert(string table, Guid? batchID, List<ViscosePackage> packages);
        Task VPPackageInsert(string table, Guid? batchID, ViscosePackage package);
        Task VPRemovePackage(ViscosePackage package);
        Task VPReturnPackage(double returnedWeight, ViscosePackage package);

        Task VPConsumePackage(ViscosePackage package);
        Task VPEditPackage(ViscosePackage package);
    }
}
