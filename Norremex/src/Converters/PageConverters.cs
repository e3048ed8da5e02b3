using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Norremex.Converters
{
    /// <summary>
    /// Picks an element of the array by the bound number: 1 or 1.0 picks the second.
    /// </summary>
    public class SwitchConverter : IValueConverter
    {
        private readonly object[] items;

        public SwitchConverter(object[] items)
        {
            this.items = items;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return items[System.Convert.ToInt32(value)];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Gives the first result when the bound value equals the given one, else the second; with only
    /// the value given, Visible and Collapsed. Numbers compare by value whatever their boxed type,
    /// so 9 equals 9.0.
    /// </summary>
    public class EqualConverter : IValueConverter
    {
        private readonly object compared;
        private readonly object equalResult;
        private readonly object otherResult;

        public EqualConverter(object compared)
            : this(compared, Visibility.Visible, Visibility.Collapsed)
        {
        }

        public EqualConverter(object compared, object equalResult, object otherResult)
        {
            this.compared = compared;
            this.equalResult = equalResult;
            this.otherResult = otherResult;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsEqual(value, compared) ? equalResult : otherResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public static bool IsEqual(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b))
                return System.Convert.ToDouble(a) == System.Convert.ToDouble(b);
            return Equals(a, b);
        }

        private static bool IsNumber(object o)
        {
            return o is byte || o is short || o is int || o is long || o is float || o is double || o is decimal;
        }
    }

    /// <summary>
    /// Where the given number stands among the arguments says the test: (min, a, b) gives a when
    /// value >= min, (a, b, max) gives a when value <= max, (min, a, b, max) gives a when
    /// min <= value <= max; otherwise b.
    /// </summary>
    public class ComparedConverter : IValueConverter
    {
        private readonly double min;
        private readonly double max;
        private readonly object trueResult;
        private readonly object falseResult;

        public ComparedConverter(double min, object trueResult, object falseResult)
            : this(min, trueResult, falseResult, double.PositiveInfinity)
        {
        }

        public ComparedConverter(object trueResult, object falseResult, double max)
            : this(double.NegativeInfinity, trueResult, falseResult, max)
        {
        }

        public ComparedConverter(double min, object trueResult, object falseResult, double max)
        {
            this.min = min;
            this.max = max;
            this.trueResult = trueResult;
            this.falseResult = falseResult;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double v = System.Convert.ToDouble(value);
            return (v >= min && v <= max) ? trueResult : falseResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// True only when every bound value is true.
    /// </summary>
    public class ANDConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (object value in values)
            {
                if (!(value is bool) || !(bool)value)
                    return false;
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes the serial number's bytes as hexadecimal text, e.g. {0x4A, 0x01} as "4A01".
    /// </summary>
    public class ToSNConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] bytes = value as byte[];
            return bytes == null ? "" : BitConverter.ToString(bytes).Replace("-", "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Direction -1 is checked and 1 unchecked, both ways.
    /// </summary>
    public class DirToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EqualConverter.IsEqual(value, -1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? -1d : 1d;
        }
    }
}
