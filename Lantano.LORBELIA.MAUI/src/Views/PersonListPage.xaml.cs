/*
 * Person list page built from the container; it holds no logic of its own.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PersonListPage : BasePage<PersonListViewModel>
{
    public PersonListPage(PersonListViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
