/*
 * Popup that edits a package taken from Global.PopupDictionary and closes with its
 * EditPackageParam, flagging IsCanceled when dismissed.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml.Diagnostics;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PopupEditPackagePage : Popup<EditPackageParam>
{
	public EditPackageParam Parameter { get; private set; } = new EditPackageParam();

	public PopupEditPackagePage()
	{
		// Don't remove !!!
		BindingContext = this;

		// Expects a ViscosePackage under "Package" before construction; another type makes the
		// cast throw.
		Parameter.Package = (ViscosePackage)Global.PopupDictionary["Package"];
		// Raised by hand because Parameter's setter sends no change notice to bindings.
		OnPropertyChanged("Parameter");

		InitializeComponent();
	}

	private async void Cancel_Clicked(object sender, EventArgs e)
	{
		Parameter.IsCanceled = true;
		await CloseAsync(Parameter);
	}

	private async void OK_Clicked(object sender, EventArgs e)
	{
		// Returns the same Parameter with IsCanceled untouched, so the caller treats edits as
		// accepted.
		await CloseAsync(Parameter);
	}
}
