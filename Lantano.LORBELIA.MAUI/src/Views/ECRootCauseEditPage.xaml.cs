/*
 * Code-behind for an edit page that takes its view model through the base page. The clear buttons
 * reset the type selection and the root cause text directly on the controls, while cancel and save
 * hand off to the view model's async handlers.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECRootCauseEditPage : BasePage<ECRootCauseEditViewModel>
{
    public ECRootCauseEditPage(ECRootCauseEditViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    void TypeClearBtn_Clicked(System.Object sender, System.EventArgs e)
    {
        // An index of -1 leaves nothing selected.
        TypeCbo.SelectedIndex = -1;
    }

    void RootCauseClearBtn_Clicked(System.Object sender, System.EventArgs e)
    {
        RootCauseEditor.Text = "";
    }

    /// <summary>
    /// Async void fits the event signature; BindingContext exposes the view model's handlers.
    /// </summary>
    async void CancelButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await BindingContext.CancelButtonClicked();
    }

    /// <summary>
    /// Clears both fields at once, doing the same two steps as the two single-field handlers.
    /// </summary>
    void ClearButton_Clicked(System.Object sender, System.EventArgs e)
    {
        TypeCbo.SelectedIndex = -1;
        RootCauseEditor.Text = "";
    }

    async void SaveButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}
