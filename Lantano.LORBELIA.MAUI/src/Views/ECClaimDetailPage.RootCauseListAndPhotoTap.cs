using System.Collections.Concurrent;
using System.Reflection;
using Syncfusion.Maui.Buttons;
using Lantano.LORBELIA.MAUI.Data;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Helpers;
using Microsoft.Maui.Layouts;
using Lantano.LORBELIA.MAUI.Controls;
using Syncfusion.Maui.ListView;
using Microsoft.Maui.Devices;
using Camera.MAUI;
using System;
#if IOS
using UIKit;
#elif ANDROID
using Android.App;
using AndroidX.Core.Content;
#endif

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
	Syncfusion.Maui.ListView.SelectionController? _selController;
	public ECClaimDetailPage()
	{
        InitializeComponent();
        Title = "Expense Claim Detail";

		relcauseList.ItemTemplate = CreateRootCauseTemplate();
		relcauseList.SelectionChanged += (s, a) =>
		{
			try
			{
				if (relcauseList.SelectionMode == Syncfusion.Maui.ListView.SelectionMode.None)
					relcauseList.SelectedItem = null;
				else if (relcauseList.SelectedItem != null)
				{
					var item = relcauseList.SelectedItem;
					item.GetType().GetProperty("IsSelected")?.SetValue(item, true);
					foreach (var r in BindingContext.RootCauses)
						if (r != item)
							r.GetType().GetProperty("IsSelected")?.SetValue(r, false);
				}
			}
			catch { }
		};
		if (DeviceInfo.Platform == DevicePlatform.WinUI) photoDoubleTapBar.HeightRequest = -1;
		else photoDoubleTapBar.CascadeInputTransparent = true;

		for (int i = 0; i < 50; i++)
		{
			attachmentsCollection.Children.Add(new Label() { Text = "Attachment " + (i + 1), Padding = new Thickness(5, 0), TextDecorations = TextDecorations.Underline });
		}

		// Added reset filter button
		resetFilter.Clicked += (s, a) =>
		{
			try
			{
				// reset filter
				grouping.ResetIndex();
				adminFilterTextMenu.Text = "";
				globalFilterEntry.Clear();
				listView.DataSource.Filter = null;
				listView.DataSource.RefreshFilter();
			}
			catch { }
		};

		// When not admin turn off group by buttons
		try
		{
			if (BindingContext.Appl.AuthenticatedUser == null || BindingContext.Appl.AuthenticatedUser.IsAdministrator == false)
			{
				layoutGrouping.IsVisible = false;
				// Also disable reset filter button
				resetFilter.IsVisible = false;
			}
		}
		catch { }

		listView.DataSource.GroupDescriptors.Clear();
		grouping.ResetIndex();
	}

	private static DataTemplate CreateRootCauseTemplate()
	{
		return new DataTemplate(() =>
		{
			var typeEntry = new Entry();
			typeEntry.SetBinding(Entry.TextProperty, static (ECRootCause r) => r.Type, BindingMode.TwoWay);

			var rootCauseEntry = new Entry();
			rootCauseEntry.SetBinding(Entry.TextProperty, static (ECRootCause r) => r.RootCause, BindingMode.TwoWay);

			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star)
				}
			};
			grid.Add(typeEntry, 0, 0);
			grid.Add(rootCauseEntry, 1, 0);
			return grid;
		});
	}
	 
	/* Gesture capability StackLayout.ClickGestureRecognizer.NumberOfClicksRequired=1 has been deprecated, instead use TapGestureRecognizer.
		https://stackoverflow.com/questions/51781984/handle-double-tap-on-xamarin-forms-gesture-recognizer-not-firing*/
	private void PhotoTapped(object sender, TappedEventArgs e)
	{
		try
		{
			switch (e.Parameter)
			{
				case 2:
					BindingContext.VerticalPosition = ECClaimDetailViewModel.VerticalPositionType.Middle;
					break;
				case 3:
					BindingContext.VerticalPosition = ECClaimDetailViewModel.VerticalPositionType.Top;
					break;
				default:
					BindingContext.VerticalPosition = ECClaimDetailViewModel.VerticalPositionType.Bottom;
					break;
			}
		}
		catch
		{
			return;
		}
	}
}
