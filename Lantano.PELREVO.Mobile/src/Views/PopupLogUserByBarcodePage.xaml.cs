/*
 * Waits for a barcode scan, logs the user in with the scanned value and a preset service site,
 * then closes the popup returning the login result. The constructor subscribes to DataWedge
 * messages and enables the scanner profile. Closing disables the profile and unsubscribes, so
 * scans stop arriving once the popup is gone.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupLogUserByBarcodePage : Popup<DBLoginResult>, IRecipient<DataWedgeMessage>
{
    #region Private data

    private IDataWedgeService dataWedgeService;

    #endregion

    #region Public data

    public DBLoginResult LoginResult { get; private set; } = new DBLoginResult();

    #endregion

    #region Constructors

    public PopupLogUserByBarcodePage()
    {
        dataWedgeService = Services.Resolver.Resolve<IDataWedgeService>();

        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception) { }

        BindingContext = this;

        // Global.PopupDictionary must hold a string under "ServiceSite" before construction; a
        // missing key or a non-string value throws here.
        LoginResult.ServiceSite = (string)Global.PopupDictionary["ServiceSite"];
        this.Closed += OnClosed;
        InitializeComponent();
    }

    #endregion

    #region IRecipient implementation

    public async void Receive(DataWedgeMessage message)
    {
        // Each scan replaces LoginResult with the server's answer for the scanned value.
        LoginResult = await Services.Resolver.Resolve<IKCCLRestApiClient>().LoginByBarcode(LoginResult.ServiceSite, message.Value);
        await CloseAsync(LoginResult);
    }

    #endregion

    #region Auxiliar methods

    private void OnClosed(object? sender, EventArgs e)
    {
        try
        {
            // Undoes the constructor's setup; errors are swallowed so that closing never throws.
            dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
        }
        catch (Exception) { }
    }

    #endregion
}
