using System;
using System.Globalization;
using System.Windows.Data;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Shows a ColorViewModel as its text, and turns edited text into a new ColorViewModel so the
    /// colour is replaced through the property setter; empty text means no colour.
    /// </summary>
    public class ColorTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as ColorViewModel)?.Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return new ColorViewModel(string.IsNullOrEmpty(text) ? null : text);
        }
    }
}
