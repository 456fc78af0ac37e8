/*
 * Code-behind for a page that edits the view model's DMS record: save and cancel go to the view
 * model, and unsaved attachments are dropped on back navigation.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class DMSEditPage : BasePage<DMSEditViewModel>
{
    public DMSEditPage(DMSEditViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // AutomationId is set only when a background task ID exists; otherwise it keeps its
        // existing value.
        if (BindingContext.DMS.BackgroundTaskID != null)
            AutomationId = $"{BindingContext.DMS.BackgroundTaskID}";
    }

    /// <summary>
    /// Unsaved files are copied into a list first, because removing them from Files while
    /// enumerating its Where query would fail.
    /// </summary>
    public override void BackButtonTapped(object sender, EventArgs e)
    {
        //删除新增且未保存的附件
        foreach (DMSFile file in BindingContext.DMS.Files.Where(x => !x.AlreadySaved).ToList())
            BindingContext.DMS.Files.Remove(file);

        base.BackButtonTapped(sender, e);
    }

    private async void CancelButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.CancelButtonClicked();
    }

    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
