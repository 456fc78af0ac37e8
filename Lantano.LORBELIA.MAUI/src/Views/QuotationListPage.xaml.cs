/*
 * Sets up the quotation list page, which gets its QuotationListViewModel through the constructor
 * and passes it to the BasePage base class.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using CommunityToolkit.Maui.Views;
using System.Text.Json;
using Device = Microsoft.Maui.Controls.Device;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class QuotationListPage : BasePage<QuotationListViewModel>
{
    public QuotationListPage(QuotationListViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the page's XAML; this runs after the base constructor
        // has already received the view model.
        InitializeComponent();
    }
}
