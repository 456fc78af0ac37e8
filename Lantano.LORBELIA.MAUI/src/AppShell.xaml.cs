/*
 * Sets up the app's Shell: the constructor builds the XAML-declared shell, then registers route
 * names with Shell routing so pages can be opened by name. Each registration maps one string to
 * one page type, and the page is created when navigation to that route happens.
 */
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            // This runs after InitializeComponent so the shell's XAML structure exists first.
            // Routes must be registered before any code navigates by these names, or Shell cannot
            // resolve them.
            RegisterNavigationRoutes();
        }

        private void RegisterNavigationRoutes()
        {
            // Authenticated routes
            Routing.RegisterRoute("materialrequests", typeof(MaterialRequestsPage));
            Routing.RegisterRoute("technicalRequests", typeof(TechnicalRequestsPage));
            Routing.RegisterRoute("engineeringchangequeue", typeof(EngineeringChangeQueuePage));
            Routing.RegisterRoute("purchaseorders", typeof(PurchaseOrdersPage));
            Routing.RegisterRoute("purchaseordergroups", typeof(PurchaseOrderGroupsPage));
            Routing.RegisterRoute("purchaseorderhistory", typeof(PurchaseOrderHistoryPage));
            // These two routes look alike but open different pages: "myPurchaseAccount" opens
            // PurchaseAccountMappingPage, while "purchaseaccountmapping" opens the list page.
            Routing.RegisterRoute("myPurchaseAccount", typeof(PurchaseAccountMappingPage));
            Routing.RegisterRoute("purchaseaccountmapping", typeof(PurchaseAccountMappingListPage));
            Routing.RegisterRoute("managereceipts", typeof(ReceiptsPage));
            Routing.RegisterRoute("buyers", typeof(BuyersPage));
            Routing.RegisterRoute("orderlifecyclesteps", typeof(OrderLifecycleStepsPage));
            // Route strings need not match page names; "vendors" opens PoReceiptVendorSearchPage.
            // When tracing navigation, search for the route string rather than the page type.
            Routing.RegisterRoute("vendors", typeof(PoReceiptVendorSearchPage));
            Routing.RegisterRoute("jobnomanagement", typeof(JobNoManagementPage));
            Routing.RegisterRoute("productionschedule", typeof(ProductionSchedulePage));
            Routing.RegisterRoute("cartlinechanges", typeof(CartLineChangePage));
            Routing.RegisterRoute("apinsertlog", typeof(ApInsertLogPage));
            Routing.RegisterRoute("apinsertcartlist", typeof(APInsertCartListPage));
            Routing.RegisterRoute("qinandcnlist", typeof(QINandCNListPage));
            Routing.RegisterRoute("upliftingheatnos", typeof(HeatNoPickerPage));
            Routing.RegisterRoute("technicalAssistResources", typeof(TechnicalAssistResourcesPage));
            Routing.RegisterRoute("ecrequestdetails", typeof(ECRequestDetailPage));
            Routing.RegisterRoute("ecrequestview", typeof(ECRequestViewPage));
            Routing.RegisterRoute("generateecrequest", typeof(ECRequestGeneratePage));
            Routing.RegisterRoute("engineeringchangerequests", typeof(EngineeringChangeRequestsPage));
            Routing.RegisterRoute("ecinbox", typeof(ECInboxPage));
            Routing.RegisterRoute("ecvendordashboard", typeof(ECVendorDashboardPage));
            Routing.RegisterRoute("ecauditdashboard", typeof(ECAuditDashboardPage));

            Routing.RegisterRoute("readyformastertextupdate", typeof(ReadyForMasterTextUpdatePage));
            Routing.RegisterRoute("masterchangeabstract", typeof(MasterChangeAbstractPage));
            Routing.RegisterRoute("upliftrequests", typeof(UpliftRequestsListPage));
            Routing.RegisterRoute("logbook", typeof(LogBookListPage));

            // Anonymous routes (accessed via ECLink emails)
            Routing.RegisterRoute("login", typeof(LoginPage));
            // These two routes go into the same global route table as all the others. The
            // authenticated and anonymous split here is marked only by comments, and nothing in
            // this method restricts access.
            Routing.RegisterRoute("sharedrequestdetail", typeof(SharedRequestDetailPage));
        }
    }
}
