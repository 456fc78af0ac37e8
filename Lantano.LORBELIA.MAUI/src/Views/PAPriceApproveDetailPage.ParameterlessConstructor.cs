/*
 * Gives this page a constructor without arguments that runs the base page's parameterless setup
 * before building its controls.
 */
using Syncfusion.Maui.Buttons;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Syncfusion.Maui.ListView;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Messages;
using Lantano.LORBELIA.MAUI.CustomControls.BorderlessEntry;
using Lantano.LORBELIA.MAUI.CustomControls.BorderlessPicker;
using Lantano.LORBELIA.MAUI.CustomControls.BorderlessMultiPicker;
using Lantano.LORBELIA.MAUI.CustomControls.BorderlessDatePicker;
using Lantano.LORBELIA.MAUI.CustomControls;
using Lantano.LORBELIA.MAUI.Common;
using Lantano.LORBELIA.MAUI.Models;


namespace Lantano.LORBELIA.MAUI.Views;

public partial class PAPriceApproveDetailPage : BasePage<PAPriceApproveDetailViewModel>
{
    /// <summary>
    /// base() runs first, so BasePage's parameterless setup finishes before any controls exist.
    /// </summary>
    public PAPriceApproveDetailPage() : base()
    {
        // Builds the controls declared in the page's XAML; named elements cannot be used until
        // this returns.
        InitializeComponent();
    }

}
