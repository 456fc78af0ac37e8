/*
 * Builds the page from its markup and gives it a newly created view model, so each page instance
 * has its own.
 */
using Camera.MAUI;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Shared;
using Lantano.LORBELIA.MAUI.Controls.Async;
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Maui.Controls.Shapes;
using Lantano.LORBELIA.MAUI.Models;
using Microsoft.Maui.Controls;
using Mopups.Interfaces;
using System.Text.Json;
using Lantano.LORBELIA.Core.Enum.GEC;
using Lantano.LORBELIA.Core.Enum.GATE;
using Lantano.LORBELIA.MAUI.Resources.Languages;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
    public ECApproveDetailPage()
    {
        InitializeComponent();
        // The same instance is stored in ViewModel and used as the binding context, so bindings
        // and code using ViewModel see the same state.
        BindingContext = (ViewModel = new ECApproveDetailViewModel());
    }
}
