/*
 * Gives the page a constructor taking no arguments, which does nothing beyond building its
 * markup-declared controls.
 */
using Lantano.LORBELIA.MAUI.BasePages;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    #region Constructors

    public TMQualityCheckDetailEditPage()
    {
        // Named controls from the page's markup stay unassigned until this call returns, so code
        // touching them must come after it.
        InitializeComponent();
    }

    #endregion Constructors
}
