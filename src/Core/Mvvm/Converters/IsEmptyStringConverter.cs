using System;
using System.Globalization;
using System.Windows.Data;

namespace Ralleza.Windows.Core.Mvvm.Converters
{
    /// <summary>
    /// Returns true for null, for an empty string and for any value that is not a string.
    /// </summary>
    public class IsEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return string.IsNullOrEmpty(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported. Bindings using this converter must be OneWay.
            throw new InvalidOperationException($"{nameof(IsEmptyStringConverter)} can only be used OneWay.");
        }
    }
}
