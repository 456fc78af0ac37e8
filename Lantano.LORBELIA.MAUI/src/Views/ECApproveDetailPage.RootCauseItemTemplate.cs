/*
 * Builds the visual for one root-cause entry: a vertical stack of two labels whose text is bound
 * to Type and RootCause, each styled by a named resource looked up first on root, then on the
 * application.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ECApproveDetailPage : BasePage<ECApproveDetailViewModel>
    {
        private sealed partial class RootCauseItemTemplate
        {
            /// <summary>
            /// Each call builds a new layout, and the bindings are relative paths, so the labels
            /// show whatever binding context the item receives.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new VerticalStackLayout();

                var typeLabel = new Label
                {
                    Style = FindStyle("LorbeliaBlueTextLabelStyle")
                };
                typeLabel.SetBinding(Label.TextProperty, new Binding(nameof(ECRootCause.Type)));
                layout.Children.Add(typeLabel);

                var rootCauseLabel = new Label
                {
                    Style = FindStyle("LorbeliaSubTextLabelStyle")
                };
                rootCauseLabel.SetBinding(Label.TextProperty, new Binding(nameof(ECRootCause.RootCause)));
                layout.Children.Add(rootCauseLabel);

                return layout;
            }

            private Style FindStyle(string key)
            {
                // A key found on root wins over an application resource with the same key, even
                // when its value is not a Style and null is returned.
                if (root is VisualElement element && element.Resources.TryGetValue(key, out var pageValue))
                    return pageValue as Style;

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue as Style;

                // With a null style the label keeps its default look.
                return null;
            }
        }
    }
}
