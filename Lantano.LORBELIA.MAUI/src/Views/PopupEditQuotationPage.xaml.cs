using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupEditQuotationPage : Popup<QuotationEdit>
{
    public PopupEditQuotationPage()
    {
        // The edit comes from the quotation page under "Quotation"; its Method decides which
        // editor shows.
        Quotation = (QuotationEdit)Global.PopupDictionary["Quotation"];
        BindingContext = this;
        InitializeComponent();
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        // IsCancel tells the caller to save nothing.
        Quotation.IsCancel = true;
        await CloseAsync(Quotation);
    }

    private async void Save_Clicked(object sender, EventArgs e)
    {
        Quotation.IsCancel = false;
        await CloseAsync(Quotation);
    }

    public QuotationEdit Quotation { get; set; }
}
