/*
 * Negates a bool in both binding directions, so ConvertBack undoes Convert.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// bool值转换器
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null or non-bool value throws, so the bound property must always hold a
            // bool.
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }
    }
}
