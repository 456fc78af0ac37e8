/*
 * Lets the user pick which kind of new item to create and closes with a string naming that choice
 * as the popup's result. Edit rights are read from a shared dictionary at construction and bound
 * for the XAML.
 */
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;
using System;
namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupNewECClaim : Popup<string>
{
    public PopupNewECClaim()
    {
        // The caller must put an ECEditRights value under "Rights" in Global.PopupDictionary
        // before creating the popup.
        Rights = (ECEditRights)Global.PopupDictionary["Rights"];
        OnPropertyChanged(nameof(Rights));
        // Set before InitializeComponent so the XAML bindings resolve against this popup's Rights.
        BindingContext = this;
        InitializeComponent();
    }

    private async void NewActionButton_Clicked(object sender, EventArgs e)
    {
        // The caller that awaits the popup receives this string.
        await CloseAsync("NewAction");
    }

    private async void NewRootCauseButton_Clicked(object sender, EventArgs e)
    {
        await CloseAsync("NewRootCause");
    }

    private async void NewRequestButton_Clicked(object sender, EventArgs e)
    {
        await CloseAsync("NewRequest");
    }

    private async void NewCommunicationButton_Clicked(object sender, EventArgs e)
    {
        await CloseAsync("NewCommunication");
    }

    private async void NewDocumentButton_Clicked(object sender, EventArgs e)
    {
        await CloseAsync("NewDocument");
    }

    public ECEditRights Rights { get; set; }
}
