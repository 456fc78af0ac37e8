/*
 * Collects a code in a popup with a switch between numeric and plain keyboards, then closes with
 * the shared Parameter, marked canceled or holding a non-empty code.
 */
using CommunityToolkit.Maui.Views;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupEnterCodePage : Popup<EnterCodeParam>
{
    public EnterCodeParam Parameter { get; set; } = new EnterCodeParam();

    public PopupEnterCodePage()
    {
        // Binding to itself lets the markup's bindings resolve against this popup's properties.
        BindingContext = this;
        InitializeComponent();
    }

    private void ChangeKeyboardType_Pressed(object sender, EventArgs e)
    {
        // The icon is always set to the opposite of the keyboard now active.
        if(CodeEntry.Keyboard == Keyboard.Numeric)
        {
            CodeEntry.Keyboard = Keyboard.Plain;
            KeyboardType.Source = "keyboard_num.svg";
        }
        else
        {
            CodeEntry.Keyboard = Keyboard.Numeric;
            KeyboardType.Source = "keyboard_txt.svg";
        }
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        // Cancel still returns Parameter, so callers must check IsCanceled rather than Code.
        Parameter.IsCanceled = true;
        await CloseAsync(Parameter);
    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        // A null or empty code keeps the popup open, with a message and a beep.
        if(string.IsNullOrEmpty(Parameter.Code))
        {
            await Global.ShowMessage(AppRes.CodeMustNotBeEmpty);
            await Global.ErrorBeep();
        }
        else
            await CloseAsync(Parameter);         
    }
}
