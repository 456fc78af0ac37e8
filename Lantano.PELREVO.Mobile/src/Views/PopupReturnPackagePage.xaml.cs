/*
 * Popup where the user enters a returned weight for a package read from the shared popup
 * dictionary, then closes with the same parameter object, either flagged canceled or holding a
 * checked weight.
 */
using CommunityToolkit.Maui.Views;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PopupReturnPackagePage: Popup<EditPackageParam>
{
    public PopupReturnPackagePage()
    {
        BindingContext = this;
        // The property initializer has already created Parameter, so only its package needs
        // setting here.
        Parameter.Package = (ViscosePackage)Global.PopupDictionary["Package"];
        OnPropertyChanged(nameof(Parameter));

        InitializeComponent();
    }

    public EditPackageParam Parameter { get; private set; } = new EditPackageParam();

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        Parameter.IsCanceled = true;

        await CloseAsync(Parameter);
    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        // Valid weights lie in (0, Weight]: with Weight 5, the value 5 passes but 0 or 5.5 fail,
        // and returning early leaves the popup open for another try.
        if (Parameter.ReturnedWeight <= 0 || Parameter.ReturnedWeight > Parameter.Package.Weight)
        {
            await Global.ShowMessage(string.Format(Lantano.PELREVO.Mobile.Resources.AppRes.BadClaimedWeight, Parameter.Package.Weight));
            await Global.ErrorBeep();

            return;
        }

        await CloseAsync(Parameter);
    }
}
