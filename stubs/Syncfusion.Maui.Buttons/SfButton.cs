// Stand-in for Syncfusion.Maui.Buttons' SfButton: a MAUI Button plus ShowIcon.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Buttons;

public class SfButton : Button
{
    public static readonly BindableProperty ShowIconProperty = BindableProperty.Create(
        nameof(ShowIcon), typeof(bool), typeof(SfButton), false,
        propertyChanged: (b, _, _) => ((SfButton)b).ApplyIcon());

    private ImageSource? icon;

    /// <summary>Whether the button shows its ImageSource; while false the icon is kept but not shown.</summary>
    public bool ShowIcon
    {
        get => (bool)GetValue(ShowIconProperty);
        set => SetValue(ShowIconProperty, value);
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == ImageSourceProperty.PropertyName && ImageSource is not null)
        {
            icon = ImageSource;
            ApplyIcon();
        }
    }

    private void ApplyIcon() => ImageSource = ShowIcon ? icon : null;
}
