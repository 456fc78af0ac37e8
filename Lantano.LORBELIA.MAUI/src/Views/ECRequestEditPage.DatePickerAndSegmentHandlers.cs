/*
 * Code-behind for the request edit page that wires named controls to the view model after the XAML
 * content is built. The constructor finds date pickers and segmented controls in the root layout
 * and registers message handlers. Each date picker is seeded from a string date on the current
 * item, and later picks are written back as strings. Segmented controls either jump to a fixed tab
 * or toggle a view-model flag, and each resets its own selection.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using CommunityToolkit.Mvvm.Messaging;
using Maui.NullableDateTimePicker;
using Syncfusion.Maui.Buttons;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Messages;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ECRequestEditPage : BasePage<ECRequestEditViewModel>
    {
        /// <summary>
        /// Static, so one template is shared by all uses, but the factory lambda runs per item and
        /// builds fresh views each time. Each label and image binds by property name against the
        /// item's binding context.
        /// </summary>
        private static readonly DataTemplate AuthorizingPersonTemplate = new DataTemplate(() =>
        {
            var statusImage = new Image();
            // Path goes through the status object to its image, for example
            // "AuthStatusState.ImageSource".
            statusImage.SetBinding(Image.SourceProperty, $"{nameof(ECAuthorizingPerson.AuthStatusState)}.{nameof(DAAuthStatus.ImageSource)}");

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, nameof(ECAuthorizingPerson.PersonName));

            var descLabel = new Label();
            descLabel.SetBinding(Label.TextProperty, nameof(ECAuthorizingPerson.AuthDesc));

            var detailDescLabel = new Label();
            detailDescLabel.SetBinding(Label.TextProperty, nameof(ECAuthorizingPerson.AuthDesc));

            return new VerticalStackLayout
            {
                Children = { statusImage, nameLabel, descLabel, detailDescLabel }
            };
        });

        public ECRequestEditPage()
        {
            // Must run first: it sets Content and creates tabView, which the lookups and handlers
            // below use.
            InitializeComponent();

            // Handlers are wired only when the root content is a Layout, since the lookups search
            // from that layout.
            if (Content is Layout layout)
            {
                SetupParticularsTabHandlers(layout);
                SetupShipmentTabHandlers(layout);
                SetupAuthorizingPersonHandlers(layout);
            }

            // The weak messenger does not keep the page alive. File actions go to the view model
            // asynchronously.
            WeakReferenceMessenger.Default.Register<FileActionMessage>(this, async (r, m) => await ViewModel.HandleFileActionMessage(m));
            // Another part of the app can switch tabs by sending the target index.
            WeakReferenceMessenger.Default.Register<TabIndexMessage>(this, (r, m) => tabView.SelectedIndex = m.Index);
        }

        private void SetupParticularsTabHandlers(Layout layout)
        {
            if (layout.FindByName("ECDate") is NullableDateTimePicker ecDatePicker)
            {
                // A null or blank stored date shows today; otherwise the string is parsed with the
                // invariant culture. This is assigned before the handler below is attached, so the
                // default does not get written back into the item.
                ecDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.ECDateStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.ECDateStr!, System.Globalization.CultureInfo.InvariantCulture);
                // Reacts only to changes of the date value, and does nothing while there is no
                // current item.
                ecDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.ECDateStr = ecDatePicker.NullableDateTime?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                };
            }

            if (layout.FindByName("AttachmentsSegmentedControl") is SfSegmentedControl attachmentsSegmentedControl)
            {
                // Selection is pinned to index 1. Every change jumps to tab 3 and then restores
                // index 1, so the control acts as a shortcut button.
                attachmentsSegmentedControl.SelectedIndex = 1;
                attachmentsSegmentedControl.SelectionChanged += (s, e) =>
                {
                    tabView.SelectedIndex = 3;
                    attachmentsSegmentedControl.SelectedIndex = 1;
                };
            }
        }

        private void SetupShipmentTabHandlers(Layout layout)
        {
            if (layout.FindByName("ETDDate") is NullableDateTimePicker etdDatePicker)
            {
                etdDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.ETDStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.ETDStr!, System.Globalization.CultureInfo.InvariantCulture);
                etdDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.ETDStr = etdDatePicker.NullableDateTime?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                };
            }

            if (layout.FindByName("ETADate") is NullableDateTimePicker etaDatePicker)
            {
                etaDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.ETAStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.ETAStr!, System.Globalization.CultureInfo.InvariantCulture);
                etaDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.ETAStr = etaDatePicker.NullableDateTime?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                };

                // Handlers run in the order they were attached, so the one above has already
                // stored ETAStr before this one reads and parses it. If the picker was cleared,
                // ETAStr is empty and this handler is skipped.
                etaDatePicker.PropertyChanged += async (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null && !ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem.ETAStr))
                        await ViewModel.ETADateChanged(DateTime.Parse(ViewModel.CurrentItem.ETAStr!, System.Globalization.CultureInfo.InvariantCulture), ViewModel.CurrentItem.ETAStr);
                };
            }

            if (layout.FindByName("LOADSegmentedControl") is SfSegmentedControl loadSegmentedControl)
            {
                // Pinned to index 0. Any change jumps to the first tab and restores index 0.
                loadSegmentedControl.SelectedIndex = 0;
                loadSegmentedControl.SelectionChanged += (s, e) =>
                {
                    tabView.SelectedIndex = 0;
                    loadSegmentedControl.SelectedIndex = 0;
                };
            }
        }

        /// <summary>
        /// Handles four approval-stage dates and the split toggle. The controls are looked up by
        /// names that contain spaces, so these exact strings must match the XAML names.
        /// </summary>
        private void SetupAuthorizingPersonHandlers(Layout layout)
        {
            // App Status
            if (layout.FindByName("datePicker App Status") is NullableDateTimePicker appStatusDatePicker)
            {
                appStatusDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.AppByAuthStatusDateStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.AppByAuthStatusDateStr!, System.Globalization.CultureInfo.InvariantCulture);
                appStatusDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.AppByAuthStatusDateStr = appStatusDatePicker.NullableDateTime.ToString();
                };
            }

            // Noted Status
            if (layout.FindByName("datePicker Noted Status") is NullableDateTimePicker notedDatePicker)
            {
                notedDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.NotedStatusDateStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.NotedStatusDateStr!, System.Globalization.CultureInfo.InvariantCulture);
                notedDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.NotedStatusDateStr = notedDatePicker.NullableDateTime.ToString();
                };
            }

            // Reviewed by Mgr
            if (layout.FindByName("datePicker Reviewed By Mgr") is NullableDateTimePicker reviewedDatePicker)
            {
                reviewedDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.ReviewedStatusDateStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.ReviewedStatusDateStr!, System.Globalization.CultureInfo.InvariantCulture);
                reviewedDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.ReviewedStatusDateStr = reviewedDatePicker.NullableDateTime.ToString();
                };
            }

            // Certified Reviewed
            if (layout.FindByName("datePicker Certified Reviewed") is NullableDateTimePicker certifiedDatePicker)
            {
                certifiedDatePicker.NullableDateTime = ViewModel.IsNullOrBlankDateTime(ViewModel.CurrentItem?.CertifiedReviewedStatusDateStr)
                    ? DateTime.Now : DateTime.Parse(ViewModel.CurrentItem!.CertifiedReviewedStatusDateStr!, System.Globalization.CultureInfo.InvariantCulture);
                certifiedDatePicker.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(NullableDateTimePicker.NullableDateTime) && ViewModel.CurrentItem != null)
                        ViewModel.CurrentItem.CertifiedReviewedStatusDateStr = certifiedDatePicker.NullableDateTime.ToString();
                };
            }

            // Split applied person
            if (layout.FindByName("SplitAtAuthorizeSegmentedControl") is SfSegmentedControl splitSegmentedControl)
            {
                // Starts at index 0, whatever value the flag holds at that point.
                splitSegmentedControl.SelectedIndex = 0;
                splitSegmentedControl.SelectionChanged += (s, e) =>
                {
                    // Each selection change flips the flag, and the index then follows it. For
                    // example, if the flag was false, a tap makes it true and the index is set to
                    // 0; the next tap makes it false and sets the index to 1.
                    ViewModel.IsSplitAtAuthorizePerson = !ViewModel.IsSplitAtAuthorizePerson;
                    splitSegmentedControl.SelectedIndex = ViewModel.IsSplitAtAuthorizePerson ? 0 : 1;
                };
            }
        }
    }
}
