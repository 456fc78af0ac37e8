/*
 * Lets the quotation detail page be created with no arguments, building its markup-declared
 * controls through InitializeComponent.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>
{
    public QuotationDetailPage()
    {
        InitializeComponent();
    }
}
