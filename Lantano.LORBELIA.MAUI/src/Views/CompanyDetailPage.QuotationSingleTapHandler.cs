/*
 * Builds the company detail page and sends taps on quotation items to its view model, trying the
 * command first and calling the method directly when the command refuses the item.
 */
using System;
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{
    public CompanyDetailPage() : base()
    {
        InitializeComponent();
        BindingContext = new CompanyDetailViewModel();
    }

    public CompanyDetailPage(Settings? appSettings, UserSettings user) : base(appSettings, user)
    {
        InitializeComponent();
        // Passes this.user, as set by the base constructor, rather than the user argument.
        BindingContext = new CompanyDetailViewModel(appSettings, this.user);
    }

    // Single tap
    private async void OnSingleTap(object sender, TappedEventArgs e)
    {
        // Both casts throw unless the sender is a StackLayout bound to a QuotationShort.
        var stackLayout = (StackLayout)sender;    // StackLayout

        var item = (Models.QuotationShort)stackLayout.BindingContext;

        if (BindingContext is CompanyDetailViewModel viewmodel)
        {
            // First try the command binding (for Table view)
            if (viewmodel.QuotationClickedCommand.CanExecute(item))
            {
                await viewmodel.QuotationClickedCommand.ExecuteAsync(item);
                // Returning here stops the direct method from running a second time.
                return;
            }

            // Fallback to direct method (for Card view)
            await viewmodel.QuotationClicked(item);
        }
    }
}
