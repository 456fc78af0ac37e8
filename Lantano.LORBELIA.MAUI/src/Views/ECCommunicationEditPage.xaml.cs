/*
 * An edit page whose Cancel, Save and related-person removal pass straight to the view model.
 * Adding a KS representative runs here as a prompt, a server search and an action sheet, and the
 * view model then links the chosen person.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECCommunicationEditPage : BasePage<ECCommunicationEditViewModel>
{
    public ECCommunicationEditPage(ECCommunicationEditViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Asks for a part of the name, offers the KS representatives found and links the chosen one.
    /// </summary>
    private async void AddRelatedPerson_Clicked(object sender, EventArgs e)
    {
        try
        {
            var name = await DisplayPromptAsync("KS representative", "Name (or a part of it)");
            // Null means the prompt was cancelled; empty text is still searched.
            if (name == null)
                return;
            var persons = await BindingContext.LORBELIARestApi.ECPersonGetRecordsKSRepresentativeByName(name, BindingContext.Item.ID);
            var choice = await DisplayActionSheetAsync("KS representative", "Cancel", null, persons.Select(x => x.Name).ToArray());
            // The choice is matched back by name, so of two people with the same name the first is
            // linked. Cancel or dismissing the sheet links nothing.
            var person = persons.FirstOrDefault(x => x.Name == choice);
            if (person != null)
                await BindingContext.AddRelatedPerson(person.ID);
        }
        catch (Exception ex)
        {
            // The inner exception's message is shown when there is one.
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    private async void DeleteRelatedPerson_Tapped(object sender, TappedEventArgs e)
    {
        // Only an ECRelatedPerson command parameter is acted on.
        if (e.Parameter is ECRelatedPerson person)
            await BindingContext.DeleteRelatedPerson(person);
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
