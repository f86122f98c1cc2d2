/*
 * Turns an enum value into Visible when its name equals the string binding parameter (FixLevelMode
 * with parameter "FixLevelMode" gives Visible) and into Collapsed otherwise; converting back
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Forguncy.CustomMenu
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return object.Equals(value.ToString(), parameter) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
