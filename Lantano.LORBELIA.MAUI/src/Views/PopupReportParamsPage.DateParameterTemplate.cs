/*
 * Builds the visual tree for one date report parameter: a styled grid holding a label bound to the
 * parameter's Name and a nullable date picker bound to its ID and DateValue. Each style is looked
 * up by key through FindStaticResource, which searches the elements in parentValues and then the
 * application resources.
 */
#pragma warning disable

using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Lantano.LORBELIA.MAUI.Models;
using NullablePicker = global::Maui.NullableDateTimePicker.NullableDateTimePicker;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class PopupReportParamsPage : global::CommunityToolkit.Maui.Views.Popup<global::Lantano.LORBELIA.MAUI.Models.ReportParameters>
    {
        private sealed partial class DateParameterTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                grid.SetValue(VisualElement.StyleProperty, FindStaticResource("ReportParamsGridStyle"));

                var label = new Label();
                label.SetValue(VisualElement.StyleProperty, FindStaticResource("ReportParamsLabelStyle"));
                // When no parameter is bound, the getter returns a default pair whose flag is
                // false, so the label gets no value instead of failing; the handler entry watches
                // Name on the parameter.
                label.SetBinding(Label.TextProperty, new TypedBinding<ReportParameter, string>(
                    parameter => parameter is null ? default((string, bool)) : (parameter.Name, true),
                    (parameter, value) => { if (parameter is not null) parameter.Name = value; },
                    new[] { new Tuple<Func<ReportParameter, object>, string>(parameter => parameter, "Name") }));
                grid.Children.Add(label);

                var datePicker = new NullablePicker();
                // ClassId carries the parameter's ID; the setter writes any change back to the
                // parameter's ID.
                datePicker.SetBinding(Element.ClassIdProperty, new TypedBinding<ReportParameter, Guid>(
                    parameter => parameter is null ? default((Guid, bool)) : (parameter.ID, true),
                    (parameter, value) => { if (parameter is not null) parameter.ID = value; },
                    new[] { new Tuple<Func<ReportParameter, object>, string>(parameter => parameter, "ID") }));
                // The setter writes the picked date back to DateValue, including null when the
                // picker is cleared.
                datePicker.SetBinding(NullablePicker.SelectedDateTimeProperty, new TypedBinding<ReportParameter, DateTime?>(
                    parameter => parameter is null ? default((DateTime?, bool)) : (parameter.DateValue, true),
                    (parameter, value) => { if (parameter is not null) parameter.DateValue = value; },
                    new[] { new Tuple<Func<ReportParameter, object>, string>(parameter => parameter, "DateValue") }));
                datePicker.SetValue(VisualElement.StyleProperty, FindStaticResource("NullableDateTimePickerStyle"));
                grid.Children.Add(datePicker);

                return grid;
            }

            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        // Only VisualElement entries are searched, and the first whose own
                        // Resources hold the key wins, so earlier entries shadow later ones and
                        // the application.
                        if (value is VisualElement element && element.Resources.TryGetValue(key, out var resource))
                            return resource;
                    }
                }

                var application = Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out var applicationResource))
                    return applicationResource;

                // When no scope holds the key, the caller sets its style to null.
                return null;
            }
        }
    }
}
