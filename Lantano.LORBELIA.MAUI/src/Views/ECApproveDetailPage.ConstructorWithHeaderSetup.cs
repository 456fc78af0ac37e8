/*
 * Sets up the expense claim detail page: once the XAML loads, the header shows approval status and
 * a line number, and the approval actions replace the navigation bar state.
 */
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
    {
        public ECApproveDetailPage()
        {
            // Runs first because the named header and state elements set below exist only after
            // the XAML is loaded.
            InitializeComponent();

            this.UsesNavBar = true;
            this.HeaderApprovalStatus.IsVisible = true;
            this.PageHeaderText.Text = "Expense Claim";
            this.PageSubText.Text = ViewModel.LineNumber;

            this.NavBarState.IsVisible = false;
            this.ApproveActionState.IsVisible = true;
            this.Title = "Details";
        }
    }
}
