using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanrilin.Common.Converters
{
    /// <summary>
    /// Converts a GridLength to a double value and back.
    /// </summary>
    /// <example>
    /// The <see cref="GridLength"/> behind a ListView column width
    /// is bound to a double. This way changing the column width by dragging
    /// the column header's edge will write back to the view model
    /// using the conversion implemented in <see cref="ConvertBack"/>.
    /// </example>
    /// <example>
    /// If the view model is implemented using <see cref="System.ComponentModel.INotifyPropertyChanged"/>,
    /// the UI will be updated when the column width is changed in code.
    /// </example>
    public class GridLengthConverter : IValueConverter
    {
        #region Methods

        #region Convert

        /// <summary>
        /// Only a boxed double is accepted; int or other numbers throw, and the result is always a
        /// pixel-sized GridLength.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Double)
            {
                double doubleValue = (double)value;
                return new GridLength(doubleValue);
            }

            throw new ArgumentException("value was not of type 'double'");
        }

        #endregion Convert

        #region ConvertBack

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is GridLength)
            {
                GridLength gridLength = (GridLength)value;
                // Star and Auto lengths lose their unit here; only the number is returned.
                return gridLength.Value;
            }

            throw new ArgumentException("value was not of type 'GridLength'");
        }

        #endregion ConvertBack

        #endregion Methods
    }
}
