/*
 * Converts a bool binding value to a WPF Visibility, with true giving Visible and false giving
 * Collapsed; a parameter of "reverse" swaps the mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace NovelUserLogin
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or non-bool values collapse the element rather than throwing.
            if (!(value is bool)) return Visibility.Collapsed;

            // 如果参数是 "reverse"，则反向转换
            if (parameter != null && parameter.ToString().ToLower() == "reverse")
            {
                // The parameter check ignores case, so "Reverse" also inverts.
                return (bool)value ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return (bool)value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: binding back from Visibility to bool is not supported.
            throw new NotSupportedException();
        }
    }
}
