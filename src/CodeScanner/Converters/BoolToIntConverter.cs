/*
 * Binding converter between an int and a bool: Convert maps exactly 1 to true and any other int to
 * false, and ConvertBack maps true to 1 and false to 0.
 */
using Microsoft.Maui.Controls;
using System;
using System.Globalization;

namespace CodeScanner.Converters
{
    public class BoolToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1 : 0;
        }
    }
}
