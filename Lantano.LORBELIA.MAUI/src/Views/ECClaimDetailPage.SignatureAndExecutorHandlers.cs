/*
 * Handles the claim detail page's signature, executor and manage-people taps. A signature tap
 * collects the team members' distinct non-blank Person names and shows them in a picker popup. For
 * the chosen person it opens a modal signature page, pre-filled with a stored signature image when
 * the view model's Data_Logon JSON lists signature usages under that full name. Signature data
 * returned from the modal is passed to the view model for upload. The executor and manage-people
 * handlers only delegate to the view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Controls;

namespace Lantano.LORBELIA.MAUI.Views
{
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    #region Signature Popup Methods
    
    /// <summary>
    /// Case-insensitive matching lets Data_Logon JSON property names differ in case from the
    /// ECDataLogon properties.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions ExecutorJsonOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };

    private async void OnExecutorsTapped(object? sender, EventArgs e)
    {
        ViewModel.OpenExecutorsPage();
    }

    private async void OnSignatureTapped(object? sender, EventArgs e)
    {
        // Blank names are dropped and duplicates collapsed, so each person appears once in the
        // picker. An empty list still opens the popup.
        var persons = ViewModel.TeamMembers
            .Where(x => !string.IsNullOrWhiteSpace(x.Person))
            .Select(x => x.Person!)
            .Distinct()
            .ToList();

        // Show picker popup
        var popup = new SignaturePickerPopup(persons);
        var result = await Microsoft.Maui.Controls.Application.Current!.Windows[0].Page!.ShowPopupAsync(popup);
        
        // A dismissed popup, or any result that is not a SignaturePerson, ends here without
        // opening the canvas.
        if (result is SignaturePerson selected)
        {
            // Open Canvas
            await OpenSignatureCanvas(selected.FullName, selected.PrimaryPassport);
        }
    }

    private async Task OpenSignatureCanvas(string fullName, string? passport)
    {
        // Find existing signature URL in Data_Logon
        string? signatureUrl = null;
        if (!string.IsNullOrEmpty(ViewModel.DataLogonJson))
        {
            // Any deserialization or parsing failure is swallowed, so the canvas still opens, just
            // without an existing signature image.
            try 
            {
                var dataLogon = System.Text.Json.JsonSerializer.Deserialize<ECDataLogon>(ViewModel.DataLogonJson, ExecutorJsonOptions);
                
                // With no entry for this full name, signatureUrl stays null and the page opens
                // blank.
                if (dataLogon?.Signatures != null && dataLogon.Signatures.TryGetValue(fullName, out var usages))
                {
                   // Fetch filename for this person (first signature found)
                   var json = await ECClaimsService.Instance.GetSignatureAsync(usages);
                   
                   if (!string.IsNullOrEmpty(json))
                   {
                        try
                        {
                             // Parse response {"result":[{...}], ...}
                             using var doc = System.Text.Json.JsonDocument.Parse(json);
                             if (doc.RootElement.TryGetProperty("result", out var results) && 
                                 results.ValueKind == System.Text.Json.JsonValueKind.Array)
                             {
                                 // The first result element with a non-empty FullFilename wins.
                                 // Its filename is appended to App.ImageHost to form the image
                                 // URL.
                                 foreach (var item in results.EnumerateArray())
                                 {
                                     if (item.TryGetProperty("FullFilename", out var fnProp))
                                     {
                                         var fn = fnProp.GetString();
                                         if (!string.IsNullOrEmpty(fn))
                                         {
                                             signatureUrl = $"{App.ImageHost}{fn}";
                                             break;
                                         }
                                     }
                                 }
                             }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        var page = new SignaturePage(
            signatureUrl, // Pass absolute image URL if available
            null, // Transaction
            fullName,
            DateTime.UtcNow,
            passport
        );
        
        await Microsoft.Maui.Controls.Application.Current!.Windows[0].Page!.Navigation.PushModalAsync(page);
        
        // Only a SignatureData result triggers the upload, so a cancelled or empty page result
        // changes nothing.
        var result = await page.Result;
        if (result is SignatureData data)
        {
            // Upload
            ViewModel.ResultContent = ""; // Reset
            await ViewModel.UploadSignatureBytesAsync(fullName, data);
        }
    }
    
    #endregion

    private void OnOpenManagePeopleClicked(object? sender, EventArgs e)
    {
        ViewModel.LoadPeopleCommand.Execute(null);
    }
}
}
