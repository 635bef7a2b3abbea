/*
 * Compares the value and the parameter through ToString, giving Visible when they are equal and
 * Collapsed otherwise, including when either one is null. For example, the value 3 with the
 * parameter "3" gives Visible. The conversion only goes one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TVShow
{
    /// <summary>Visible when the value, as a string, equals the converter parameter; otherwise Collapsed.</summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && value.ToString() == parameter.ToString()
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
