using System.Collections;
using System.Globalization;

namespace Lantano.LORBELIA.MAUI.Code
{
    /// <summary>
    /// Turns a value into a bool: a bool as it is, a number when it is not 0, a text when it is not
    /// empty, anything else when it is not null. "NormalNegated" negates the result.
    /// </summary>
    public class ToBoolConverter : IValueConverter
    {
        internal static bool ToBool(object value) => value switch
        {
            null => false,
            bool b => b,
            string s => !string.IsNullOrEmpty(s),
            ICollection c => c.Count > 0,
            IConvertible n when value.GetType().IsPrimitive || value is decimal => System.Convert.ToDouble(n, CultureInfo.InvariantCulture) != 0,
            _ => true
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = ToBool(value);
            return parameter as string == "NormalNegated" ? !result : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>The negation of ToBoolConverter.</summary>
    public class ToInvBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => !ToBoolConverter.ToBool(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>A row or column that takes its size when the value holds something, else none.</summary>
    public class ToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => ToBoolConverter.ToBool(value) ? GridLength.Auto : new GridLength(0);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
