/*
 * Converts between nullable and plain booleans so that null and false both read as false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
    /// <summary>
    /// Converts the null value as bool False.
    /// </summary>
    public class NullableBoolToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {           
            // Null, false and any value that is not a bool all give false.
            return value is bool && ((bool)value) == true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes an empty bool?, which compares unequal to true.
            Nullable<bool> nullableValue = (Nullable<bool>)value;
            return nullableValue == true;
        }
    }
}
