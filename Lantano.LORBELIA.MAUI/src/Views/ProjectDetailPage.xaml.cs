#pragma warning disable CS0618 // Type or member is obsolete
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
    /// <summary>
    /// The view model arrives through the constructor and is handed to BasePage before the XAML
    /// loads.
    /// </summary>
    public ProjectDetailPage(ProjectDetailViewModel viewModel)
    : base(viewModel)
    {
        // Loads the compiled XAML layout; the XamlCompilation attribute compiles it at build time.
        InitializeComponent();

        // Printing is offered only when the server can generate PDFs for the user.
        if (!BindingContext.IsReportPrintPossible)
            ToolbarItems.Remove(PrintToolbarItem);
    }

    /// <summary>
    /// Asks for the report's parameters in the popup, then prints the project overview with them.
    /// </summary>
    private async void PrintToolbarItem_Clicked(object sender, EventArgs e)
    {
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("ReportParams", BindingContext.ReportParams);

        CommunityToolkit.Maui.Core.IPopupResult<ReportParameters> result = await PopupService.ShowPopupAsync<PopupReportParamsPage, ReportParameters>(Navigation, Global.DefaultPopupOptions);
        if (result.Result.IsCancel == false)
        {
            await BindingContext.PrintPDF(result.Result);
        }
    }
}
