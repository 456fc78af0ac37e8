/*
 * Adds a private, sealed nested state class to the page, whose XAML is compiled at build time from
 * the file named in its attributes.
 */
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.DataSource;
using Lantano.LORBELIA.MAUI.ViewModels;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Xaml;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Views\\TMQualityCheckDetailEditPage.xaml")]
public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    private sealed partial class PageState
    {
        /// <summary>
        /// Does no work, so creating an instance runs no setup here.
        /// </summary>
        public PageState()
        {
        }
    }
}
