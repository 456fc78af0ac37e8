/*
 * Adds to the partial ECApproveDetailPage a private sealed nested class whose only member is an
 * empty constructor.
 */
using System.Text.Json;
using CommunityToolkit.Maui.Behaviors;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;
using IView = Microsoft.Maui.IView;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
{
    private sealed class ir
    {
        /// <summary>
        /// Takes no arguments and sets no state, so instances carry no data.
        /// </summary>
        public ir()
        {
        }
    }
}
