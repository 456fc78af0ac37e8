namespace Lantano.PELREVO.Mobile.Resources {
    using System;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings of AppRes.resx.
    /// </summary>
    public class AppRes {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal AppRes() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("Lantano.PELREVO.Mobile.Resources.AppRes", typeof(AppRes).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }


        /// <summary>
        ///   Looks up a localized string similar to Absorption.
        /// </summary>
        public static string AbsorptionLabel {
            get {
                return ResourceManager.GetString("AbsorptionLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string AppVersion {
            get {
                return ResourceManager.GetString("AppVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The returned weight must be more than 0 and at most {0}..
        /// </summary>
        public static string BadClaimedWeight {
            get {
                return ResourceManager.GetString("BadClaimedWeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Barcode.
        /// </summary>
        public static string BarcodeLabel {
            get {
                return ResourceManager.GetString("BarcodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Batch.
        /// </summary>
        public static string BatchLabel {
            get {
                return ResourceManager.GetString("BatchLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box code.
        /// </summary>
        public static string BlueBoxCode {
            get {
                return ResourceManager.GetString("BlueBoxCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box.
        /// </summary>
        public static string BlueBoxCodeLabel {
            get {
                return ResourceManager.GetString("BlueBoxCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the blue boxes..
        /// </summary>
        public static string BlueBoxesScanInfoLabel {
            get {
                return ResourceManager.GetString("BlueBoxesScanInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ruggli stocking.
        /// </summary>
        public static string BlueBoxRuggliStockingPageTitle {
            get {
                return ResourceManager.GetString("BlueBoxRuggliStockingPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the blue boxes for location {0}..
        /// </summary>
        public static string BlueBoxScanBlueBoxInfoLabel {
            get {
                return ResourceManager.GetString("BlueBoxScanBlueBoxInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the location code..
        /// </summary>
        public static string BlueBoxScanLocationInfoLabel {
            get {
                return ResourceManager.GetString("BlueBoxScanLocationInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the wrapper code..
        /// </summary>
        public static string BlueBoxScanWrapperCodeLabel {
            get {
                return ResourceManager.GetString("BlueBoxScanWrapperCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop loading blue boxes at location {0}?.
        /// </summary>
        public static string BlueBoxStopLoading {
            get {
                return ResourceManager.GetString("BlueBoxStopLoading", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Boxes.
        /// </summary>
        public static string BoxLabel {
            get {
                return ResourceManager.GetString("BoxLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string CancelCaption {
            get {
                return ResourceManager.GetString("CancelCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Return.
        /// </summary>
        public static string ClaimLabel {
            get {
                return ResourceManager.GetString("ClaimLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The code must not be empty..
        /// </summary>
        public static string CodeMustNotBeEmpty {
            get {
                return ResourceManager.GetString("CodeMustNotBeEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comment.
        /// </summary>
        public static string CommentLabel {
            get {
                return ResourceManager.GetString("CommentLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Consume the package?.
        /// </summary>
        public static string ConsumePackageQuestion {
            get {
                return ResourceManager.GetString("ConsumePackageQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The cutter is already stopped..
        /// </summary>
        public static string CutterIsAlreadyStopped {
            get {
                return ResourceManager.GetString("CutterIsAlreadyStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The cutter must be stopped first..
        /// </summary>
        public static string CutterMustBeStopped {
            get {
                return ResourceManager.GetString("CutterMustBeStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cutter off.
        /// </summary>
        public static string CutterOff {
            get {
                return ResourceManager.GetString("CutterOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cutter on.
        /// </summary>
        public static string CutterOn {
            get {
                return ResourceManager.GetString("CutterOn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The cutter on this table must be stopped first..
        /// </summary>
        public static string CutterOnTableMustBeStopped {
            get {
                return ResourceManager.GetString("CutterOnTableMustBeStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The start time must lie between the last change and now..
        /// </summary>
        public static string CutterStartBadTime {
            get {
                return ResourceManager.GetString("CutterStartBadTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The stop time must lie between the last change and now..
        /// </summary>
        public static string CutterStopBadTime {
            get {
                return ResourceManager.GetString("CutterStopBadTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The DataWedge profile was created..
        /// </summary>
        public static string DataWedgeProfileCreated {
            get {
                return ResourceManager.GetString("DataWedgeProfileCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the package?.
        /// </summary>
        public static string DeletePackageQuestion {
            get {
                return ResourceManager.GetString("DeletePackageQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End date.
        /// </summary>
        public static string EndDate {
            get {
                return ResourceManager.GetString("EndDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End location.
        /// </summary>
        public static string EndLocation {
            get {
                return ResourceManager.GetString("EndLocation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter code.
        /// </summary>
        public static string EnterCodeButton {
            get {
                return ResourceManager.GetString("EnterCodeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The package could not be scanned..
        /// </summary>
        public static string ErrorWhenScanningPackage {
            get {
                return ResourceManager.GetString("ErrorWhenScanningPackage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        public static string FinishLabel {
            get {
                return ResourceManager.GetString("FinishLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Log out all users?.
        /// </summary>
        public static string ForcedLogoutQuestion {
            get {
                return ResourceManager.GetString("ForcedLogoutQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Humidity.
        /// </summary>
        public static string HumidityLabel {
            get {
                return ResourceManager.GetString("HumidityLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cutter start time.
        /// </summary>
        public static string InsertCutterStartTime {
            get {
                return ResourceManager.GetString("InsertCutterStartTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cutter stop time.
        /// </summary>
        public static string InsertCutterStopTime {
            get {
                return ResourceManager.GetString("InsertCutterStopTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the package..
        /// </summary>
        public static string InsertPackageLabel {
            get {
                return ResourceManager.GetString("InsertPackageLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the packages of the batch..
        /// </summary>
        public static string InsertPackagesLabel {
            get {
                return ResourceManager.GetString("InsertPackagesLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the returned weight..
        /// </summary>
        public static string InsertReturnedWeight {
            get {
                return ResourceManager.GetString("InsertReturnedWeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to List.
        /// </summary>
        public static string ListLabel {
            get {
                return ResourceManager.GetString("ListLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string LocationCodeLabel {
            get {
                return ResourceManager.GetString("LocationCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The user is locked..
        /// </summary>
        public static string LoginErrLocked {
            get {
                return ResourceManager.GetString("LoginErrLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown user..
        /// </summary>
        public static string LoginErrLogin {
            get {
                return ResourceManager.GetString("LoginErrLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The login failed..
        /// </summary>
        public static string LoginErrorUnknown {
            get {
                return ResourceManager.GetString("LoginErrorUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wrong password..
        /// </summary>
        public static string LoginErrPassword {
            get {
                return ResourceManager.GetString("LoginErrPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The user may not use the mobile app..
        /// </summary>
        public static string LoginErrSecurity {
            get {
                return ResourceManager.GetString("LoginErrSecurity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Machine.
        /// </summary>
        public static string MachinesMachineLabel {
            get {
                return ResourceManager.GetString("MachinesMachineLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No product is planned on the machine now..
        /// </summary>
        public static string MachinesNoPlanFound {
            get {
                return ResourceManager.GetString("MachinesNoPlanFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the code of material {0}..
        /// </summary>
        public static string MachinesScanMaterialInfoLabel {
            get {
                return ResourceManager.GetString("MachinesScanMaterialInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No machine has the code {0}..
        /// </summary>
        public static string MachineWithCodeNotFound {
            get {
                return ResourceManager.GetString("MachineWithCodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the code.
        /// </summary>
        public static string ManualBarcodeEntry {
            get {
                return ResourceManager.GetString("ManualBarcodeEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Material code.
        /// </summary>
        public static string MaterialCodeLabel {
            get {
                return ResourceManager.GetString("MaterialCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The material of code {0} has no packaging..
        /// </summary>
        public static string MaterialHasNoPackaging {
            get {
                return ResourceManager.GetString("MaterialHasNoPackaging", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Material.
        /// </summary>
        public static string MaterialLabel {
            get {
                return ResourceManager.GetString("MaterialLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New batch.
        /// </summary>
        public static string NewBatch {
            get {
                return ResourceManager.GetString("NewBatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add the new batch to the table?.
        /// </summary>
        public static string NewBatchAdded {
            get {
                return ResourceManager.GetString("NewBatchAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There is no batch on the table..
        /// </summary>
        public static string NoPackagesOnTable {
            get {
                return ResourceManager.GetString("NoPackagesOnTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notifications: no ID.
        /// </summary>
        public static string NotificationEmpty {
            get {
                return ResourceManager.GetString("NotificationEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notifications: OK.
        /// </summary>
        public static string NotificationOK {
            get {
                return ResourceManager.GetString("NotificationOK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No user is logged in..
        /// </summary>
        public static string NoUserConected {
            get {
                return ResourceManager.GetString("NoUserConected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Packages.
        /// </summary>
        public static string NumberOfPackages {
            get {
                return ResourceManager.GetString("NumberOfPackages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string OKLabel {
            get {
                return ResourceManager.GetString("OKLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operator.
        /// </summary>
        public static string OperatorLabel {
            get {
                return ResourceManager.GetString("OperatorLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This is not the machine of the picking..
        /// </summary>
        public static string OtherMaterialPickingBadMachine {
            get {
                return ResourceManager.GetString("OtherMaterialPickingBadMachine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the machine code..
        /// </summary>
        public static string OtherMaterialPickingValidateMachine {
            get {
                return ResourceManager.GetString("OtherMaterialPickingValidateMachine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the material code..
        /// </summary>
        public static string OtherMaterialScanMaterialInfoLabel {
            get {
                return ResourceManager.GetString("OtherMaterialScanMaterialInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Package {0} was added to the batch..
        /// </summary>
        public static string PackageAddedToBatch {
            get {
                return ResourceManager.GetString("PackageAddedToBatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Package.
        /// </summary>
        public static string PackageInfoLabel {
            get {
                return ResourceManager.GetString("PackageInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Picked.
        /// </summary>
        public static string PickedLabel {
            get {
                return ResourceManager.GetString("PickedLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pick up.
        /// </summary>
        public static string PickupLabel {
            get {
                return ResourceManager.GetString("PickupLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pick up on machine.
        /// </summary>
        public static string PickupOnMachineLabel {
            get {
                return ResourceManager.GetString("PickupOnMachineLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Prepared.
        /// </summary>
        public static string PreparedLabel {
            get {
                return ResourceManager.GetString("PreparedLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Product {0} has no materials..
        /// </summary>
        public static string ProductBOMEmpty {
            get {
                return ResourceManager.GetString("ProductBOMEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Product.
        /// </summary>
        public static string ProductLabel {
            get {
                return ResourceManager.GetString("ProductLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No product has the code {0}..
        /// </summary>
        public static string ProductWithCodeNotFound {
            get {
                return ResourceManager.GetString("ProductWithCodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        public static string QuantityLabel {
            get {
                return ResourceManager.GetString("QuantityLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Left to pick.
        /// </summary>
        public static string RemainsToPickedLabel {
            get {
                return ResourceManager.GetString("RemainsToPickedLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Requested.
        /// </summary>
        public static string Requested {
            get {
                return ResourceManager.GetString("Requested", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Requested.
        /// </summary>
        public static string RequestedLabel {
            get {
                return ResourceManager.GetString("RequestedLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Restore.
        /// </summary>
        public static string RestoreButton {
            get {
                return ResourceManager.GetString("RestoreButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Returned quantity.
        /// </summary>
        public static string ReturnedQuantityLabel {
            get {
                return ResourceManager.GetString("ReturnedQuantityLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose the material..
        /// </summary>
        public static string RuggliChooseMaterialInfoLabel {
            get {
                return ResourceManager.GetString("RuggliChooseMaterialInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No product is planned on the Ruggli now..
        /// </summary>
        public static string RuggliNoPlanFound {
            get {
                return ResourceManager.GetString("RuggliNoPlanFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the Ruggli code..
        /// </summary>
        public static string RuggliRuggliScanInfoLabel {
            get {
                return ResourceManager.GetString("RuggliRuggliScanInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the code of material {0}..
        /// </summary>
        public static string RuggliScanMaterialInfoLabel {
            get {
                return ResourceManager.GetString("RuggliScanMaterialInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Ruggli has the code {0}..
        /// </summary>
        public static string RuggliWithCodeNotFound {
            get {
                return ResourceManager.GetString("RuggliWithCodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan.
        /// </summary>
        public static string ScanLabel {
            get {
                return ResourceManager.GetString("ScanLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan your user card..
        /// </summary>
        public static string ScanLoggedUserBarcode {
            get {
                return ResourceManager.GetString("ScanLoggedUserBarcode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the machine code..
        /// </summary>
        public static string ScanMachineInfoLabel {
            get {
                return ResourceManager.GetString("ScanMachineInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scanned code.
        /// </summary>
        public static string ScannedCode {
            get {
                return ResourceManager.GetString("ScannedCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box {0} is already in stock..
        /// </summary>
        public static string ScanStatusError_BAS {
            get {
                return ResourceManager.GetString("ScanStatusError_BAS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The quantity of blue box {0} is not valid..
        /// </summary>
        public static string ScanStatusError_BBQ {
            get {
                return ResourceManager.GetString("ScanStatusError_BBQ", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box {0} cannot be taken from where it is..
        /// </summary>
        public static string ScanStatusError_BNA {
            get {
                return ResourceManager.GetString("ScanStatusError_BNA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box {0} was not found..
        /// </summary>
        public static string ScanStatusError_BNF {
            get {
                return ResourceManager.GetString("ScanStatusError_BNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box {0} is not in stock..
        /// </summary>
        public static string ScanStatusError_BNS {
            get {
                return ResourceManager.GetString("ScanStatusError_BNS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blue box {0} is not on a wrapper..
        /// </summary>
        public static string ScanStatusError_BNW {
            get {
                return ResourceManager.GetString("ScanStatusError_BNW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The code has a bad format..
        /// </summary>
        public static string ScanStatusError_IBF {
            get {
                return ResourceManager.GetString("ScanStatusError_IBF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Location {0} was not found..
        /// </summary>
        public static string ScanStatusError_LNF {
            get {
                return ResourceManager.GetString("ScanStatusError_LNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Code {0} does not fit the material..
        /// </summary>
        public static string ScanStatusError_MBV {
            get {
                return ResourceManager.GetString("ScanStatusError_MBV", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The stock-out type of blue box {0} was not found..
        /// </summary>
        public static string ScanStatusError_SNF {
            get {
                return ResourceManager.GetString("ScanStatusError_SNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tub {0} was not found..
        /// </summary>
        public static string ScanStatusError_TNF {
            get {
                return ResourceManager.GetString("ScanStatusError_TNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The wrapper of blue box {0} was not found..
        /// </summary>
        public static string ScanStatusError_WNF {
            get {
                return ResourceManager.GetString("ScanStatusError_WNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the tub code..
        /// </summary>
        public static string ScanTubInfolabel {
            get {
                return ResourceManager.GetString("ScanTubInfolabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose the stockout type..
        /// </summary>
        public static string SelectStockoutTypeInfoLabel {
            get {
                return ResourceManager.GetString("SelectStockoutTypeInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Serial number {0} is already in the batch..
        /// </summary>
        public static string SerialNoAlreadyAdded {
            get {
                return ResourceManager.GetString("SerialNoAlreadyAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Serial number.
        /// </summary>
        public static string SerialNoLabel {
            get {
                return ResourceManager.GetString("SerialNoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start location.
        /// </summary>
        public static string StartLocation {
            get {
                return ResourceManager.GetString("StartLocation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string StatusLabel {
            get {
                return ResourceManager.GetString("StatusLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stockout type.
        /// </summary>
        public static string StockoutMovementType {
            get {
                return ResourceManager.GetString("StockoutMovementType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose the stockout type first..
        /// </summary>
        public static string StockoutTypeNotSelected {
            get {
                return ResourceManager.GetString("StockoutTypeNotSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop loading this batch?.
        /// </summary>
        public static string StopLoadingBatchQuestion {
            get {
                return ResourceManager.GetString("StopLoadingBatchQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        public static string SummaryLabel {
            get {
                return ResourceManager.GetString("SummaryLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tub code.
        /// </summary>
        public static string TubCodeLabel {
            get {
                return ResourceManager.GetString("TubCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the returned weight..
        /// </summary>
        public static string TubFillReturnWeightInfoLabel {
            get {
                return ResourceManager.GetString("TubFillReturnWeightInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The tub cannot be returned..
        /// </summary>
        public static string TubReturnBadStatus {
            get {
                return ResourceManager.GetString("TubReturnBadStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The weight must be more than 0 and at most {0}..
        /// </summary>
        public static string TubReturnBadWeight {
            get {
                return ResourceManager.GetString("TubReturnBadWeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Returned weight.
        /// </summary>
        public static string TubReturnedWeightLabel {
            get {
                return ResourceManager.GetString("TubReturnedWeightLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Logged in: {0}.
        /// </summary>
        public static string UserConnected {
            get {
                return ResourceManager.GetString("UserConnected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The user was logged out..
        /// </summary>
        public static string UserLoggedOut {
            get {
                return ResourceManager.GetString("UserLoggedOut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No user has this card..
        /// </summary>
        public static string UserWithBarcodeNotFound {
            get {
                return ResourceManager.GetString("UserWithBarcodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Batch {0} was consumed..
        /// </summary>
        public static string ViscoseBatchWasConsumed {
            get {
                return ResourceManager.GetString("ViscoseBatchWasConsumed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose code.
        /// </summary>
        public static string ViscoseCodeLabel {
            get {
                return ResourceManager.GetString("ViscoseCodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the viscose packages..
        /// </summary>
        public static string ViscosePackagesScanInfoLabel {
            get {
                return ResourceManager.GetString("ViscosePackagesScanInfoLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Returned weight.
        /// </summary>
        public static string ViscoseReturnWeight {
            get {
                return ResourceManager.GetString("ViscoseReturnWeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scan the package code..
        /// </summary>
        public static string ViscoseScanBarcode {
            get {
                return ResourceManager.GetString("ViscoseScanBarcode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Weight.
        /// </summary>
        public static string WeightLabel {
            get {
                return ResourceManager.GetString("WeightLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scanned.
        /// </summary>
        public static string WhenScannedLabel {
            get {
                return ResourceManager.GetString("WhenScannedLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wrapper.
        /// </summary>
        public static string WrapperLabel {
            get {
                return ResourceManager.GetString("WrapperLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No wrapper has the code {0}..
        /// </summary>
        public static string WrapperWithCodeNotFound {
            get {
                return ResourceManager.GetString("WrapperWithCodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The machine of material {0} was not found..
        /// </summary>
        public static string ScanStatusError_MNF {
            get {
                return ResourceManager.GetString("ScanStatusError_MNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The product of material {0} is not planned on the machine now..
        /// </summary>
        public static string ScanStatusError_PNP {
            get {
                return ResourceManager.GetString("ScanStatusError_PNP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Material {0} is not in the product's bill of materials..
        /// </summary>
        public static string ScanStatusError_MNB {
            get {
                return ResourceManager.GetString("ScanStatusError_MNB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The serial number of material {0} was already added..
        /// </summary>
        public static string ScanStatusError_SAA {
            get {
                return ResourceManager.GetString("ScanStatusError_SAA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tub {0} cannot be returned..
        /// </summary>
        public static string ScanStatusError_TNR {
            get {
                return ResourceManager.GetString("ScanStatusError_TNR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The returned weight of tub {0} is not valid..
        /// </summary>
        public static string ScanStatusError_TBW {
            get {
                return ResourceManager.GetString("ScanStatusError_TBW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose package {0} was not found..
        /// </summary>
        public static string ScanStatusError_VNF {
            get {
                return ResourceManager.GetString("ScanStatusError_VNF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose package {0} was already received..
        /// </summary>
        public static string ScanStatusError_VAR {
            get {
                return ResourceManager.GetString("ScanStatusError_VAR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose package {0} is not in the viscose stock..
        /// </summary>
        public static string ScanStatusError_VNS {
            get {
                return ResourceManager.GetString("ScanStatusError_VNS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose package {0} is not in the issued material stock..
        /// </summary>
        public static string ScanStatusError_VNI {
            get {
                return ResourceManager.GetString("ScanStatusError_VNI", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The weight of viscose package {0} is not valid..
        /// </summary>
        public static string ScanStatusError_VBW {
            get {
                return ResourceManager.GetString("ScanStatusError_VBW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Viscose package {0} cannot be unstocked from where it is..
        /// </summary>
        public static string ScanStatusError_VSO {
            get {
                return ResourceManager.GetString("ScanStatusError_VSO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The stock-out type of viscose package {0} was not found..
        /// </summary>
        public static string ScanStatusError_VST {
            get {
                return ResourceManager.GetString("ScanStatusError_VST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The material of code {0} was not found..
        /// </summary>
        public static string ScanStatusError_OMN {
            get {
                return ResourceManager.GetString("ScanStatusError_OMN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The quantity of material {0} is not valid..
        /// </summary>
        public static string ScanStatusError_OQB {
            get {
                return ResourceManager.GetString("ScanStatusError_OQB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The stock of material {0} at the location is too low..
        /// </summary>
        public static string ScanStatusError_OSB {
            get {
                return ResourceManager.GetString("ScanStatusError_OSB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Material {0} is already at that location..
        /// </summary>
        public static string ScanStatusError_OSL {
            get {
                return ResourceManager.GetString("ScanStatusError_OSL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The stock-out type of material {0} was not found..
        /// </summary>
        public static string ScanStatusError_OTN {
            get {
                return ResourceManager.GetString("ScanStatusError_OTN", resourceCulture);
            }
        }
    }
}
