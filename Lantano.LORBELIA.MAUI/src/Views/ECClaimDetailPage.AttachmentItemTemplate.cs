/*
 * Defines in code the layout for each DMSFile item: a tappable preview icon beside a stack of
 * three labels. The template is created once as a static property, and every control it builds
 * takes its values from bindings on the item's binding context. Tapping the icon hands that item
 * to its DMS preview command.
 */
using Lantano.LORBELIA.MAUI.Helper;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    public ECClaimDetailPage()
	{
		InitializeComponent();
    }

    /// <summary>
    /// The factory delegate runs for each item the template is applied to, so rows never share
    /// controls.
    /// </summary>
    public static DataTemplate AttachmentItemTemplate { get; } = new DataTemplate(CreateAttachmentItem);

    private static View CreateAttachmentItem()
    {
        var previewIcon = new Image();
        previewIcon.SetBinding(Image.SourceProperty, static (DMSFile file) => file.PreviewIcon);

        var previewTap = new TapGestureRecognizer();
        previewTap.SetBinding(TapGestureRecognizer.CommandProperty, static (DMSFile file) => file.DMS.PreviewAttachmentCommand);
        // SelfPath passes the bound DMSFile itself as the parameter, so the command knows which
        // attachment to preview.
        previewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, Binding.SelfPath);
        previewIcon.GestureRecognizers.Add(previewTap);

        var parentLabel = new Label();
        // All three labels bind to the same TextStyle, so one value per file styles every line of
        // its text.
        parentLabel.SetBinding(VisualElement.StyleProperty, static (DMSFile file) => file.TextStyle);
        parentLabel.SetBinding(Label.TextProperty, static (DMSFile file) => file.Parent);

        var groupLabel = new Label();
        groupLabel.SetBinding(VisualElement.StyleProperty, static (DMSFile file) => file.TextStyle);
        groupLabel.SetBinding(Label.TextProperty, static (DMSFile file) => file.Group);

        var fileNameLabel = new Label();
        fileNameLabel.SetBinding(VisualElement.StyleProperty, static (DMSFile file) => file.TextStyle);
        fileNameLabel.SetBinding(Label.TextProperty, static (DMSFile file) => file.FileNameExt);

        return new HorizontalStackLayout
        {
            Children =
            {
                previewIcon,
                new VerticalStackLayout
                {
                    Children = { parentLabel, groupLabel, fileNameLabel }
                }
            }
        };
    }
}
