/*
 * Value converters for bool and Visibility bindings. Any value that is not a bool is treated as
 * false. Only Visibility.Visible counts as visible, so Hidden is handled like Collapsed. Three of
 * the converters work one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZalveLor.Converters
{
    /// <summary>
    /// true 转为 Collapsed，false 转为 Visible。
    /// </summary>
    public class BoolToCollapsedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-bool values, such as the string "true", give Visible.
            return value is bool b && b ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both Hidden and Collapsed give true; a non-Visibility value gives false.
            return value is Visibility v && v != Visibility.Visible;
        }
    }

    /// <summary>
    /// true 与 false 互换。
    /// </summary>
    public class TrueToFalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-bool values give true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so converting back applies the same mapping.
            return Convert(value, targetType, parameter, culture);
        }
    }

    /// <summary>
    /// null 或空字符串转为 Collapsed，其余转为 Visible。
    /// </summary>
    public class NullOrEmptyToCollapsedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check uses ToString, so 0 becomes "0" and gives Visible. Only null or an object
            // whose text is empty gives Collapsed.
            return string.IsNullOrEmpty(value?.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a TwoWay binding that writes back throws here.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// null 转为 Collapsed，其余转为 Visible。
    /// </summary>
    public class NullToCollapsedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null collapses; an empty string gives Visible.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// null 转为 Visible，其余转为 Collapsed。
    /// </summary>
    public class NullToVisibleValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null is shown; an empty string gives Collapsed.
            return value == null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Visible 转为 Collapsed，其余转为 Visible。
    /// </summary>
    public class VisibleToCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and non-Visibility values give Visible.
            return value is Visibility v && v == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back reuses Convert. For example, Collapsed maps back to Visible and
            // Visible maps back to Collapsed.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
