/*
 * Multiplies two bound values for a WPF MultiBinding; Global uses it to scale a radio reading by a
 * direction parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Norremex.Converters
{
    /// <summary>
    /// Values are read by position: index 0 is the value and index 1 the multiplier. Only short,
    /// int and double are recognised; anything else, including null or an unset value, counts as 0,
    /// so the product becomes 0 instead of throwing. For example 30 (short) and -1.0 give -30.0.
    /// </summary>
    public class MULConverter : IMultiValueConverter
    {
        /// <summary>
        /// Valus[] {value, base}
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double x;
            if (values[0] is short)
                x = (short)values[0];
            else if (values[0] is int)
                x = (int)values[0];
            else if (values[0] is double)
                x = (double)values[0];
            else
                x = 0;

            double Base;
            if (values[1] is short)
                Base = (short)values[1];
            else if (values[1] is int)
                Base = (int)values[1];
            else if (values[1] is double)
                Base = (double)values[1];
            else
                Base = 0;

            return x * Base;
        }

        /// <summary>
        /// Returns the same fixed array whatever the input, so this converter carries nothing back
        /// to its sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { false, 0, 0 };
        }
    }
}
