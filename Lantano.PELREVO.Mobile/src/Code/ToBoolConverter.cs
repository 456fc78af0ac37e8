using System.Globalization;

namespace Lantano.PELREVO.Mobile.Code;

/// <summary>
/// Turns a value into a bool for IsVisible: a text is true when it is not empty ("NotEmpty"), any
/// other value when it is not null.
/// </summary>
public class ToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is string text ? text.Length > 0 : value != null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
