/*
 * Gives the page's private, sealed, nested state class a public parameterless constructor; the
 * class is partial, so its other declarations can add members.
 */
using Lantano.LORBELIA.MAUI.Cameras;
using Lantano.LORBELIA.MAUI.Cameras.Interfaces;
using Lantano.LORBELIA.MAUI.JO;
using Lantano.LORBELIA.MAUI.Objects;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;
namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonDetailPage : BasePage<PersonDetailViewModel>
    {
        private sealed partial class PersonDetailState
        {
            /// <summary>
            /// The empty body adds no setup, so a new instance holds only what its field
            /// initializers give it.
            /// </summary>
            public PersonDetailState()
            {
            }
        }
    }
}
