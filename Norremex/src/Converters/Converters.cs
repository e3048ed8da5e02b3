/*
 * Provides WPF binding converters. One picks one of several bound values by a selector, one
 * formats an int array as a dotted version string, and one reports whether a bound value is null.
 * None of their ConvertBack methods rebuilds the original source values.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Norremex.Converters
{
    public class StringSwitchConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the selector and values[1] onward are the choices. False picks values[1]
        /// and true picks values[2]. An int 2 picks values[3], and a float or double is truncated,
        /// so 1.7 picks values[2].
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int index = 0;

            if (values[0] is bool)
            {
                index = (bool)values[0] ? 1 : 0;
            }
            else if (values[0] is int)
            {
                index = (int)values[0];
            }
            else if (values[0] is float)
            {
                index = (int)(float)values[0];
            }
            else if (values[0] is double)
            {
                index = (int)(double)values[0];
            }
            else
            {
                // Any other selector type, including null, is logged and gives the literal text
                // NULL.
                Log.ToConsole(LogMsgType.Error, "Norremex.Converters.StringSwitchConverter: Error values type");
                return "NULL";
            }

            // Skips past the selector itself. A negative selector, such as -1 for no selection, or
            // one pointing past the last value yields an empty string instead of throwing.
            index += 1;
            if (index > 0 && index < values.Length)
            {
                return values[index];
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns the same fixed array whatever value comes back from the target.
            return new object[] { false, "", "" };
        }
    }

    public class ToVersionConverter : IValueConverter
    {
        public ToVersionConverter()
            : this("")
        {
        }

        public ToVersionConverter(string preText)
            : this(preText, 2)
        {
        }
        /// <summary>
        /// preText is put before the version, and n sets how many parts are shown; only 3 adds the
        /// third part.
        /// </summary>
        private string preText = "";
        private int n = 2;

        public ToVersionConverter(string preText, int n)
        {
            this.preText = preText;
            this.n = n;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int[]))
            {
                Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.ToVersionConverter: Error values type");
                return "N/A";
            }

            int[] v = (int[])value;
            // At least two elements are read, three when n is 3. For example, {1, 5, 16} with
            // preText "v" gives "v1.5", or "v1.5.16" when n is 3.
            string version = preText + v[0] + "." + v[1];
            if (n == 3)
            {
                version += "." + v[2];
            }
            return version;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns 0 for a non-string and 1 for any string, without parsing the version.
            if (!(value is string))
            {
                return 0;
            }
            return 1;
        }
    }

    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True when the bound value is null, which suits bindings that enable or show
            // something only when no value is set.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
