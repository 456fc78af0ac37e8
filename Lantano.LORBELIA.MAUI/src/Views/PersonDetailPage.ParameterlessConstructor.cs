/*
 * Builds the page from its markup, then binds it to a freshly constructed PersonDetailViewModel.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PersonDetailPage : BasePage<PersonDetailViewModel>
{
    public PersonDetailPage()
    {
        InitializeComponent();
        // Each instance gets its own new view model.
        BindingContext = new PersonDetailViewModel();
    }
}
