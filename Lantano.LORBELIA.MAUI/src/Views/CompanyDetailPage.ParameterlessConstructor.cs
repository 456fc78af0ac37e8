/*
 * Gives the detail page a parameterless constructor whose only step loads the page's XAML-defined
 * content.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Controls.Xaml;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{
    public CompanyDetailPage()
    {
        // Without this call, none of the controls declared in XAML would be created.
        InitializeComponent();
    }
}
