/*
 * WPF value converter that collapses an element when the bound value's text equals the converter
 * parameter and shows it otherwise; converting back always yields null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Forguncy.CustomMenu.Controls
{
    public class EnumToVisibilityInverseConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // string.Equals(object) matches only a string parameter with the same characters; for
            // example, a value of FixLevelMode with parameter "FixLevelMode" gives Collapsed.
            if (value.ToString()!.Equals(parameter))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
