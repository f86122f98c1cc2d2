/*
 * Reverses EnumToVisibilityConverter: a value whose ToString() equals the string parameter gives
 * Collapsed and any other value gives Visible. The parameter must be the exact enum name, and
 * converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Forguncy.CustomMenu
{
    public class EnumToVisibilityInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return object.Equals(value.ToString(), parameter) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
