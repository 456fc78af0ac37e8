/*
 * Code-behind page that passes its view model to the generic base page, then builds its XAML
 * layout.
 */
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.ListView;
using Microsoft.Extensions.DependencyInjection;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.Views
{
    public partial class BlueBoxErrorLogPage : BasePage<BlueBoxErrorLogViewModel>
    {
        public BlueBoxErrorLogPage(BlueBoxErrorLogViewModel viewModel) : base(viewModel)
        {
            // Runs after the base constructor has received the view model, so the XAML controls
            // are created afterwards.
            InitializeComponent();
        }
    }
}
