/*
 * Declares the operations a client implementation must provide for background task sync, raw SQL
 * lookups, notification tokens, claims, companies, persons, projects, quotations, logistics
 * checks, factory quality records, DMS files, reports and login. All but three members return a
 * Task, so callers await them. APIStatusGet, IsDBConnected and LogApplicationVersion are
 * synchronous. Paged list screens pair a GetList call that takes pageNo with a ListSettings call
 * that takes the same filters without it, and long transfers report back through Action callbacks
 * the caller supplies. The interface holds no state, so any shared state, such as the login behind
 * Verify, lives in the implementation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Services
{
    /// <summary>
    /// Being internal, the interface is visible only inside its own assembly, and every
    /// implementing class must supply each member below, including both overloads of SaveFileToDMS
    /// and of QuotationEdit.
    /// </summary>
    internal interface IFABSRestApiClient
    {
        /// <summary>
        /// Takes a list of status entries and returns a list of the same element type, so a caller
        /// can send the statuses it holds and replace them with the returned list.
        /// </summary>
        Task<List<BTTaskStatusResponse>> BackgroundTasksGetStatus(List<BTTaskStatusResponse> taskStatuses);
        /// <summary>
        /// The caller supplies both callbacks. setUploadNo and setProgress each take an int, so an
        /// implementation can report a running count and a progress value separately. The awaited
        /// bool is the only result.
        /// </summary>
        Task<bool> BackgroundTaskSave(BTBackgroundTask task, Action<int> setUploadNo, Action<int> setProgress);
        /// <summary>
        /// Mirrors BackgroundTaskSave with a download counter in place of the upload counter, and
        /// the same int progress callback and bool result.
        /// </summary>
        Task<bool> BackgroundTaskLoad(BTBackgroundTask task, Action<int> setDownloadNo, Action<int> setProgress);
        /// <summary>
        /// Synchronous, unlike almost every other member. The bool comes back directly, and any
        /// work an implementation does here runs on the calling thread.
        /// </summary>
        bool APIStatusGet();
        /// <summary>
        /// The four SQL members differ only in result shape: GuidRecord rows, StringRecord rows,
        /// bare strings, or one untyped value.
        /// </summary>
        Task<ObservableCollection<GuidRecord>> GetGuidRecordsBySQl(string sql);
        Task<ObservableCollection<StringRecord>> GetStringRecordsBySQl(string sql);
        Task<ObservableCollection<string>> GetStringListBySQl(string sql);
        /// <summary>
        /// Returns object, so the caller must cast or convert the value itself. For example, it
        /// might unbox to int after a COUNT query.
        /// </summary>
        Task<object> GetValueBySQl(string sql);
        /// <summary>
        /// Like APIStatusGet, returns bool synchronously with no Task to await.
        /// </summary>
        bool IsDBConnected();
        Task CheckAccessibility();
        /// <summary>
        /// Returns void, not Task, so the caller cannot await completion or observe a failure
        /// through a returned task.
        /// </summary>
        void LogApplicationVersion();
        /// <summary>
        /// The notification token group has an existence check returning bool and add, delete and
        /// refresh operations that return a bare Task. A caller can check first and add only when
        /// the result is false.
        /// </summary>
        Task<bool> NotificationTokenExistsInDB();
        Task NotificationAddToken();
        Task NotificationDeleteToken();
        Task NotificationRefreshToken();
        Task LogMessage(string message);
        Task<ObservableCollection<ECAction>> ECActionGetListByClaim(Guid claimID);
        Task<ObservableCollection<ECAction>> ECActionGetListByRequest(Guid requestID);
        Task<ObservableCollection<GuidRecord>> ECActionRootCauseGetRecordsByClaim(Guid claimID, Guid parentID);
        /// <summary>
        /// claimID and actionID are non-nullable while every descriptive field may be null. The
        /// Task carries no result, so a caller that needs the saved state reloads it, for example
        /// through ECActionGetListByClaim.
        /// </summary>
        Task ECActionSave(Guid claimID, Guid actionID, Guid? actionTypeID, string actionDesc, DateTime? targetDate, Guid? rootCauseID, Guid? responsibleID);
        Task<ObservableCollection<GuidRecord>> ECActionTypeGetRecords();
        Task<List<ECAuthHistory>> ECAuthHistoryGetListByPerson(Guid requestID, Guid? personID);
        Task<ObservableCollection<ECAuthorizingPerson>> ECAuthorizingPersonGetList(Guid requestID, Guid? personID);
        Task<ECClaim> ECClaimGet(Guid claimID);
        /// <summary>
        /// The filter arguments here match ECClaimGetListSettingsByFilter one for one, with pageNo
        /// added. A caller should pass identical filter values to both, or the settings will
        /// describe a different result set than the page shown.
        /// </summary>
        Task<ObservableCollection<ECClaimShort>> ECClaimGetListByFilter(string claimNo, string orderNo, string extInt, Guid? salesOfficeID, Guid? supplierID, string customer, Guid? responsibleID, Guid? claimStatusID, int pageNo);
        Task<ListSettings> ECClaimGetListSettingsByFilter(string claimNo, string orderNo, string extInt, Guid? salesOfficeID, Guid? supplierID, string customer, Guid? responsibleID, Guid? claimStatusID);
        /// <summary>
        /// Returns a string rather than a bool. The caller reads the text to decide whether the
        /// status change from oldStatusID, which may be null, to newStatusID goes ahead.
        /// </summary>
        Task<string> ECClaimStatusCanChange(Guid claimID, Guid? oldStatusID, Guid newStatusID);
        Task ECClaimStatusSave(Guid claimID, Guid statusID);
        Task<ECClaimSolvedTooLong> ECClaimSolvedTooLongCheck(Guid claimID);
        Task<ObservableCollection<ECCommunication>> ECCommunicationGetListByClaim(Guid claimID);
        Task ECCommunicationSave(Guid claimID, Guid communicationID, DateTime? dateAndTime, string description);
        Task<ECEditRights> ECEditRightsGet(Guid claimID);
        /// <summary>
        /// level is a plain int passed through unchanged. The interface puts no range on it.
        /// </summary>
        Task ECGenerateAuhorizingPersons(Guid requestID, int level);
        Task<ObservableCollection<ECRelatedPerson>> ECKSRepresentativeGetListByClaim(Guid claimID);
        Task<ObservableCollection<ECOrderRow>> ECOrderRowGetListByClaim(Guid claimID);
        Task<ObservableCollection<GuidRecord>> ECPersonGetRecordsKSRepresentativeByName(string nameFilter, Guid parentID);
        Task<ObservableCollection<GuidRecord>> ECPersonGetRecordsToBeInformedByName(string nameFilter, Guid parentID);
        Task<ObservableCollection<ECRelatedObject>> ECRelatedObjectGetListByRequest(Guid requestID);
        Task<ECRequest> ECRequestGet(Guid requestID);
        Task<ObservableCollection<ECRequest>> ECRequestGetListByClaim(Guid claimID);
        Task ECRequestSave(Guid claimID, Guid requestID, string requestTypeID, double? requestedAmount, double? expectedAmount, string description);
        Task<ECApprove> ECRequestToApproveGet(Guid authorizingID);
        Task<ObservableCollection<ECApproveShort>> ECRequestToApproveGetList();
        Task<ObservableCollection<GuidRecord>> ECResponsibleGetRecords();
        Task<ObservableCollection<ECRootCause>> ECRootCauseGetListByClaim(Guid claimID);
        Task<ObservableCollection<ECRootCause>> ECRootCauseGetListByRequest(Guid requestID);
        Task<ObservableCollection<GuidRecord>> ECRootCauseGetRecordsByClaim(Guid claimID);
        Task ECRootCauseSave(Guid claimID, Guid rootCauseID, Guid? typeID, string rootCause);
        Task<ObservableCollection<GuidRecord>> ECRootCauseTypeGetRecords();
        Task<ObservableCollection<ECTeamMember>> ECTeamMemberGetListByClaim(Guid claimID);
        Task ECAuthorizationStatusSet(Guid requestID, string authStatus, string authDesc);
        Task<ObservableCollection<ECRelatedPerson>> ECToBeInformedGetListByRequest(Guid requestID);
        Task<Company> CompanyGet(Guid companyID);
        /// <summary>
        /// Same pairing as the claim list: CompanyGetListSettingsByFilter takes these filters
        /// without pageNo.
        /// </summary>
        Task<ObservableCollection<CompanyShort>> CompanyGetListByFilter(string sapCode, string name, string officialName, string city, Guid? countryID, int pageNo);
        Task<ListSettings> CompanyGetListSettingsByFilter(string sapCode, string name, string officialName, string city, Guid? countryID);
        Task<ObservableCollection<CompanyBase>> CompanyGetListByPerson(Guid personID);
        /// <summary>
        /// Under C# rules, a call made through this interface uses the default declared here,
        /// false, whatever default an implementing class declares.
        /// </summary>
        Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsBranch(bool allValidity = false);
        Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsClaimSupplier();
        Task<ObservableCollection<GuidRecord>> CompanyGetRecordsIsCustomerByFilter(string filter);
        Task<ObservableCollection<DAAuthorizingPerson>> DAAuthorizingPersonGetList(Guid requestID, Guid? personID);
        Task<DAAuthorizingRequest> DAAuthorizingRequestGet(Guid authorizingID);
        /// <summary>
        /// The DA authorizing list has no filter, so its settings call takes no arguments at all.
        /// </summary>
        Task<ObservableCollection<DAAuthorizingRequestShort>> DAAuthorizingRequestGetList(int pageNo);
        Task<ListSettings> DAAuthorizingRequestGetListSettings();
        Task<ObservableCollection<DAApprovalRequest>> DAApprovalRequestGetList(Guid creditNoteID, bool showOld);
        Task DAAuthorizingRequestStatusSet(Guid authorizingID, string status, string reason);
        Task<ObservableCollection<DACreditNoteRow>> DACreditNoteRowGetList(Guid creditNoteID);
        Task Entity2EntityAdd(Guid itemID, Guid parentID, int relationID);
        Task Entity2EntityDelete(Guid e2eID);
        /// <summary>
        /// Returns a nullable DateTime, so a caller comparing timestamps must handle a null result.
        /// </summary>
        Task<DateTime?> EntityWhenUpdatedGet(Guid entityID);
        Task<bool> CanGeneratePDF();
        Task<int> GetRequiredJPGQuality();
        /// <summary>
        /// Returns the file content as a byte array. Two callbacks let the implementation report a
        /// text status and an int progress value while the download runs.
        /// </summary>
        Task<byte[]> DMSFileGet(Guid dmsFileID, Action<string> setProgressText, Action<int> setProgress);
        /// <summary>
        /// Returns a bare Task. Any report output must come back through the callbacks or the
        /// ReportRequest object, not a return value.
        /// </summary>
        Task ReportRequest(ReportRequest reportRequest, Action<string> setProgressText, Action<int> setProgress);
        /// <summary>
        /// The two SaveFileToDMS overloads differ only by the trailing progress callback. groupID
        /// may be null, but dmsID and parentID may not.
        /// </summary>
        Task SaveFileToDMS(Guid dmsID, Guid parentID, Guid? groupID, DMSFile attachment);
        Task SaveFileToDMS(Guid dmsID, Guid parentID, Guid? groupID, DMSFile attachment, Action<int> setProgress);
        Task<ObservableCollection<GuidRecord>> DMSGetExistedAttachmentsForParent(Guid parentID);
        /// <summary>
        /// Both DMS loaders take the DMSFiles object and a parent ID and return a collection of
        /// DMSFile. The claim variant uses the same signature.
        /// </summary>
        Task<ObservableCollection<DMSFile>> DMSLoadFilesByParentID(DMSFiles dms, Guid parentID);
        Task<ObservableCollection<DMSFile>> DMSLoadFilesForClaim(DMSFiles dms, Guid parentID);
        Task<ObservableCollection<GuidRecord>> CountryGetRecords();
        Task<ObservableCollection<GuidRecord>> DivisionGetRecordsByBranch(Guid? branchID);
        Task<ObservableCollection<StringRecord>> ExtIntGetRecords();
        Task<ObservableCollection<StringRecord>> InteriorExteriorGetRecords();
        Task<ObservableCollection<Lang>> LangGetList();
        Task<string> MaterialCodeGetByTranRowItem(Guid? tranRowItemID);
        /// <summary>
        /// entity is an int code rather than an enum, so the compiler does not check its value. The
        /// same holds for StatusGetRecordsByEntity.
        /// </summary>
        Task<string> ObjectGetNameByEntityAndID(int entity, Guid? id);
        Task<ObservableCollection<string>> ReportLogoGetList();
        Task<ObservableCollection<GuidRecord>> SalesmanGetRecordsByTerritory(Guid? territoryID);
        Task<ObservableCollection<GuidRecord>> SpecifierGetRecordsByTerritory(Guid? territoryID);
        Task<int> StatusGetParameter(Guid statusID);
        /// <summary>
        /// useSortColumn defaults to true when called through the interface. The same default
        /// applies to StatusGetRecordsByEntityWithRights.
        /// </summary>
        Task<ObservableCollection<GuidRecord>> StatusGetRecordsByEntity(int entity, bool useSortColumn = true);
        Task<ObservableCollection<GuidRecord>> StatusGetRecordsByEntityWithRights(int entity, Guid? currStatusID, bool useSortColumn = true);
        Task<ObservableCollection<TaxRegistration>> TaxRegistrationGetListByCompany(Guid companyID);
        Task<ObservableCollection<GuidRecord>> TerritoryGetRecordsByDivision(Guid? branchID, Guid? divisionID);
        Task<ObservableCollection<GuidRecord>> TerritoryGetRecords();
        Task<ObservableCollection<LGTruckLoadCheck>> LGTruckLoadCheckGetList();
        Task<ObservableCollection<StringRecord>> LGInspectionResultGetRecords();
        Task<bool> LGIsGPSTrackerMandatoryGet(Guid? truckLoadInfoID);
        /// <summary>
        /// Returns a nullable Guid. The caller must check for null before using the result as an
        /// ID, for example before passing it back as truckLoadCheckID on a later save.
        /// </summary>
        Task<Guid?> LGTruckLoadCheckSave(Guid gatehouseID, Guid? truckLoadCheckID, string checkDetail, bool isFinished);
        Task<ObservableCollection<LGVehicleInspection>> LGVehicleInspectionGetList();
        /// <summary>
        /// Like LGTruckLoadCheckSave, yields a nullable Guid that must be checked before use.
        /// </summary>
        Task<Guid?> LGVehicleInspectionSave(Guid gatehouseID, string resultID, string description);
        Task<Person> PersonGet(Guid personID);
        Task<ObservableCollection<PersonBase>> PersonGetListByCompany(Guid companyID);
        /// <summary>
        /// PersonGetListSettingsByFilter mirrors these filters without pageNo.
        /// </summary>
        Task<ObservableCollection<PersonShort>> PersonGetListByFilter(string sapCode, string firstName, string lastName, Guid? countryID, string companyName, int pageNo);
        Task<ListSettings> PersonGetListSettingsByFilter(string sapCode, string firstName, string lastName, Guid? countryID, string companyName);
        Task<ObservableCollection<GuidRecord>> PersonGetRecordsIsSolrorelContact();
        Task<ObservableCollection<PAApproveHistory>> PAApproveHistoryGetList(Guid approveID);
        Task<PAPriceApprove> PAPriceApproveGet(Guid approveID);
        /// <summary>
        /// The PA price approve list follows the DA pattern: a page number here, and a settings
        /// call with no filters.
        /// </summary>
        Task<ObservableCollection<PAPriceApproveShort>> PAPriceApproveGetList(int pageNo);
        Task<ListSettings> PAPriceApproveGetListSettings();
        Task PAPriceApproveSetStatus(Guid rowID, string status, string reason);
        Task<Project> ProjectGet(Guid projectID);
        /// <summary>
        /// ProjectGetListSettingsByFilter takes these six filters without pageNo.
        /// </summary>
        Task<ObservableCollection<ProjectShort>> ProjectGetListByFilter(string projectCode, string projectName, Guid? territoryID, Guid? salesmanID, Guid? specifierID, Guid? statusID, int pageNo);
        Task<ListSettings> ProjectGetListSettingsByFilter(string projectCode, string projectName, Guid? territoryID, Guid? salesmanID, Guid? specifierID, Guid? statusID);
        Task<ObservableCollection<GuidRecord>> ProjectGetRecordsByFilter(string filter);
        Task<ObservableCollection<ProjectProduct>> ProjectProductGetListByProject(Guid projectID);
        /// <summary>
        /// The two QuotationEdit overloads share fieldName and the text, date and guid slots. The
        /// second adds a trailing bool, so a bool field can be sent through the same call.
        /// </summary>
        Task QuotationEdit(Guid quotationID, string fieldName, string text, DateTime? date, Guid? guid);
        Task QuotationEdit(Guid quotationID, string fieldName, string text, DateTime? date, Guid? guid, bool truefalse);
        Task<Quotation> QuotationGet(Guid quotationID);
        Task<ObservableCollection<QuotationShort>> QuotationGetListByCompany(Guid companyID);
        /// <summary>
        /// Eleven filters, all nullable or string. QuotationGetListSettingsByFilter repeats them
        /// exactly, minus pageNo.
        /// </summary>
        Task<ObservableCollection<QuotationShort>> QuotationGetListByFilter(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int pageNo);
        Task<ListSettings> QuotationGetListSettingsByFilter(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID);
        /// <summary>
        /// The "2" variants insert an int keyQuotation before pageNo. The matching settings call
        /// must get the same keyQuotation as well as the same filters.
        /// </summary>
        Task<ObservableCollection<QuotationShort>> QuotationGetListByFilter2(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int keyQuotation, int pageNo);
        Task<ListSettings> QuotationGetListSettingsByFilter2(Guid? customerID, Guid? statusID, string deliveryArea, Guid? projectID, string quotationNumber, DateTime? followUpDateFrom, DateTime? followUpDateTo, Guid? branchId, Guid? divisionID, Guid? territoryID, Guid? salesmanID, int keyQuotation);
        Task<ObservableCollection<QuotationShort>> QuotationGetListByProject(Guid projectID);
        Task<QuotationRow> QuotationRowGet(Guid quotationRowID);
        Task<ObservableCollection<QuotationRowShort>> QuotationRowGetListByQuotation(Guid quotationID);
        Task<List<ReportParameter>> ReportGetParameters(string reportName);
        Task<ObservableCollection<string>> ReportParameterGetListBySQlID(Guid sqlID);
        /// <summary>
        /// The three factory lookups return a non-nullable Guid, so they cannot signal "no factory"
        /// with null the way TMCheckSetIDGet can.
        /// </summary>
        Task<Guid> TMFactoryGetByUser();
        Task<Guid> TMFactoryGetByUserAndModule(int module);
        Task<Guid> TMFactoryGetByProductionOrder(Guid prodOrderID);
        Task<ObservableCollection<string>> TMGlueSupplierGetListByFactory(Guid factoryID);
        Task<ObservableCollection<string>> TMInterimStorageBatchNoGetList();
        Task TMInterimStorageSave(Guid factoryID, Guid? operatorID, Guid? shiftID, Guid? materialID, Guid? tankTypeID, string batchNo, string description);
        Task<ObservableCollection<GuidRecord>> TMCheckSetGetRecordsByFactoryAndModule(Guid factoryID, int moduleSeq);
        /// <summary>
        /// Returns a nullable Guid. All four lookup arguments after factoryID may be null.
        /// </summary>
        Task<Guid?> TMCheckSetIDGet(Guid factoryID, string material, Guid? checkTypeID, DateTime? dateOfCheck);
        Task<ObservableCollection<GuidRecord>> TMChemMaterialGetRecordsByFactory(Guid factoryID);
        Task<ObservableCollection<GuidRecord>> TMChemShiftGetRecordsByOperator(Guid? operatorID);
        Task<Guid?> TMChemShiftGetDefaultForOperator(Guid? operatorID);
        /// <summary>
        /// The rows arrive as a List, so the whole detail set goes in one call together with the
        /// nullable operator and variant IDs.
        /// </summary>
        Task TMLamellaWidthCheckSave(Guid factoryID, Guid? operatorID, Guid? woolMaterialVariantID, List<TMLamellaWidthCheckRow> detail);
        Task<ObservableCollection<StringRecord>> TMMaterialWoolTypeGetRecordsByFactory(Guid factoryID);
        Task<ObservableCollection<StringRecord>> TMMeasurementPositionGetRecords();
        Task TMMixheadExchangeSave(Guid factoryID, Guid? operatorID, Guid? mixheadID, Guid? materialID, Guid? tankOffID, Guid? tankOnID, bool slurry);
        Task<ObservableCollection<GuidRecord>> TMMixheadTypeGetRecordsByFactory(Guid factoryID);
        /// <summary>
        /// Top and bottom readings come in parallel groups: three nullable doubles and one string
        /// for each side, in the same order.
        /// </summary>
        Task TMMWProcessControlSave(Guid factoryID, DateTime? whenTested, Guid? operatorID, Guid? prodOrderID, string glueSupplier, double? topTempBeforeGlue, double? topTempAfterStirring, double? topTempBeforeLaminator, string topLaminatorPlatesTemp, double? botTempBeforeGlue, double? botTempAfterStirring, double? botTempBeforeLaminator, string botLaminatorPlatesTemp);
        Task<ObservableCollection<GuidRecord>> TMOperatorGetRecordsByFactoryAndModule(Guid factoryID, int moduleSeq);
        Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilter(string filter);
        Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterForQC(string filter, bool byProdOrder);
        Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterPFC(Guid factoryID, string filter);
        Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterRAP(Guid factoryID, string filter);
        Task<ObservableCollection<GuidRecord>> TMProdOrderGetRecordsByFilterWOC(Guid factoryID, string filter);
        Task<ObservableCollection<GuidRecord>> TMProtectiveFoilGetRecordsByFactory(Guid factoryID);
        Task TMProtectiveFoilConsumptionSave(Guid factoryID, Guid? operatorID, Guid? prodOrderID, string extInt, Guid? foilID, string batchNo, string description);
        Task TMQualityCheckDetailSave(Guid ID, int module, List<TMQualityCheckDetailSave> list);
        Task<TMQualityCheck> TMQualityCheckGet(Guid qualityCheckID);
        Task<ObservableCollection<TMQualityCheckDetail>> TMQualityCheckGetDetails(Guid qualityCheckID);
        Task<ObservableCollection<TMQualityCheckSQL>> TMQualityCheckGetSqls(Guid qualityCheckID);
        /// <summary>
        /// Returns a List, not an ObservableCollection as most list members do, so a bound view
        /// gets no change notifications unless the caller wraps the result.
        /// </summary>
        Task<List<TMQualityCheckShort>> TMQualityCheckGetListByModuleAndUser(int module, int pageNo);
        Task<TMQualityCheckRanges> TMQualityCheckGetRangesBySql(string sql);
        Task<ListSettings> TMQualityCheckListSettingsByModuleAndUser(int module);
        /// <summary>
        /// Like BackgroundTasksGetStatus, takes a list and returns a list of the same type, so
        /// callers replace their entries with the result.
        /// </summary>
        Task<List<TMQualityCheckSQLRefresh>> TMQualityCheckSQLRefreshGet(List<TMQualityCheckSQLRefresh> sqlRefresh);
        /// <summary>
        /// TMQualityCheckSaveShort takes only ID, module, operator, note, result flag and the two
        /// info strings. Use this full form when factory, order, type, date or check set must be
        /// sent.
        /// </summary>
        Task TMQualityCheckSave(Guid ID, int module, Guid factoryID, Guid? prodOrderID, Guid? checkTypeID, Guid? operatorID, DateTime? dateOfCheck, Guid? usedCheckSetID, string note, string info1, string info2);
        Task TMQualityCheckSaveShort(Guid ID, int module, Guid? operatorID, string note, bool checkResult, string info1, string info2);
        Task<ObservableCollection<GuidRecord>> TMQualityCheckTypeGetRecordsByModuleOrderAndFactory(int module, Guid? orderRowItemID, Guid factoryID);
        /// <summary>
        /// Like the other record saves that return a nullable Guid, the caller must handle null
        /// before using the new ID.
        /// </summary>
        Task<Guid?> TMRipAndPanelSave(Guid factoryID, Guid? prodOrderID, Guid? operatorID, string testType, string testResult, string description);
        Task<ObservableCollection<StringRecord>> TMRIPAndPanelTestResultGetRecords();
        Task<ObservableCollection<StringRecord>> TMRIPAndPanelTestTypeGetRecords();
        Task<ObservableCollection<GuidRecord>> TMTankTypeGetRecordsByFactoryAndChemMaterial(Guid factoryID, Guid? materialID);
        /// <summary>
        /// Quantities are nullable ints, so zero and "not entered" stay distinct.
        /// </summary>
        Task TMWoolConsumptionSave(Guid factoryID, Guid? prodOrderID, Guid? operatorID, string wool, string batchNo, string palletNo, int? usedQuantity, int? notUsedQuantity, DateTime? whenReceived);
        Task<ObservableCollection<GuidRecord>> TMWoolMaterialVariantGetRecordsByFactory(Guid factoryID);
        Task<int> TMWoolMaterialVariantGetRowCount(Guid? materialVariantID);
        Task<ObservableCollection<TranRowPrice>> TranRowPriceGetList(Guid rowID);
        /// <summary>
        /// Returns a DBChangePassResult object rather than a bool, so the outcome is read from that
        /// object.
        /// </summary>
        Task<DBChangePassResult> ChangePassword(string oldPassword, string newPassword);
        Task<MobileUserRights> MobileUserRightsGet(string userID);
        /// <summary>
        /// Takes the service site, login and password as plain strings and returns a DBLoginResult.
        /// The other members depend on whatever state the implementation keeps after this call.
        /// </summary>
        Task<DBLoginResult> Verify(string serviceSite, string userLogin, string userPassword);
        /// <summary>
        /// Returns only a bool, so the caller learns whether the user is locked but not why.
        /// </summary>
        Task<bool> CheckIfUserIsLocked();
    }
}
