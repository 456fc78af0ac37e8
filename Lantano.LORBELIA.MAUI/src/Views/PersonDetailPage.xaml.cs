/*
 * Page whose constructor hands its injected PersonDetailViewModel to the generic BasePage
 * constructor.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PersonDetailPage : BasePage<PersonDetailViewModel>
{
    public PersonDetailPage(PersonDetailViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in this page's XAML after the base constructor has run.
        InitializeComponent();
    }
}
