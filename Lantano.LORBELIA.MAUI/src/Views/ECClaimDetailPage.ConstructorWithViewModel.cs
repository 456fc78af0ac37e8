/*
 * Builds the claim detail page from a supplied view model, passing it to the base page before
 * loading the compiled XAML layout.
 */
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage(ECClaimDetailViewModel vm) : base(vm)
    {
        InitializeComponent();
    }
}
