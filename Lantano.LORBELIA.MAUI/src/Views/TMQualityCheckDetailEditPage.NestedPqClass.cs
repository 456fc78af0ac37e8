/*
 * Declares a private nested sealed partial class with an explicit, empty parameterless
 * constructor.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    private sealed partial class pq
    {
        public pq()
        {
        }
    }
}
