// Stand-in for Syncfusion.Maui.Buttons' SfSwitch: a MAUI Switch whose state is IsOn.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Buttons;

public class SfSwitch : Switch
{
    /// <summary>
    /// Null shows as off; Syncfusion's switch can show null as indeterminate.
    /// </summary>
    public static readonly BindableProperty IsOnProperty = BindableProperty.Create(
        nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
        propertyChanged: (b, _, value) => ((SfSwitch)b).IsToggled = value is true);

    public SfSwitch() => Toggled += (_, e) => IsOn = e.Value;

    public bool? IsOn
    {
        get => (bool?)GetValue(IsOnProperty);
        set => SetValue(IsOnProperty, value);
    }
}
