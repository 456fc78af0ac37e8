/*
 * Page code-behind that takes its view model through the constructor, passes it to the base page,
 * and then loads the compiled XAML.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECAuthHistoryPage : BasePage<ECAuthHistoryViewModel>
{
    public ECAuthHistoryPage(ECAuthHistoryViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }
}
