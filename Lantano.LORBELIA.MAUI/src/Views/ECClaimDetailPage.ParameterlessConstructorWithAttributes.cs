/*
 * Declares the parameterless constructor of a XAML-compiled claim detail page whose base type is
 * parameterized by ECClaimDetailViewModel.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Models;
using Syncfusion.Maui.Buttons;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
    {
        public ECClaimDetailPage()
        {
            // Builds the page's controls from its compiled XAML, so any named element is null
            // until this call.
            InitializeComponent();
        }
    }
}
