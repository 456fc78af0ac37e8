using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

/// <summary>
/// Asks for a filter text: the title comes from Global.PopupDictionary "Name", the starting text
/// from "Value". OK returns the typed text, Cancel the starting one.
/// </summary>
public partial class PopupFilterPage : Popup<string>
{
    public PopupFilterPage()
    {
        FilterName = Global.PopupDictionary["Name"] as string;
        FilterValue = Global.PopupDictionary["Value"] as string;
        origValue = FilterValue;
        BindingContext = this;
        InitializeComponent();
    }

    private readonly string origValue;

    public string FilterName { get; set; }
    public string FilterValue { get; set; }

    private async void Ok_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(FilterEntry.Text ?? "");
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(origValue);
    }
}
