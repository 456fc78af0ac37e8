/*
 * Connects the claim detail page to its view model: the constructor binds it, the Loaded event
 * triggers initialization, and chip selection changes run the view model's command.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Buttons;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage()
    {
        InitializeComponent();
        BindingContext = ViewModel;
        BackButtonVisible = true;
        this.Loaded += ECClaimDetailPage_Loaded;
    }

    private async void ECClaimDetailPage_Loaded(object? sender, EventArgs e)
    {
        await ViewModel.Initilize();
    }

    private void SfChip_SelectionChanging(object? sender, Syncfusion.Maui.Buttons.SelectionChangingEventArgs e)
    {
        // This runs before the chip's selection is applied, and only the constant true is passed;
        // nothing from the event args reaches the command.
        ViewModel.SelectionChangingCommand.Execute(true);
    }
}
