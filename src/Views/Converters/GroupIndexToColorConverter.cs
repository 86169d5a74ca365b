/*
 * A WPF value converter colours items by a group index: indexes 0 to 4 pick from a fixed set of
 * five light brushes, and anything else shows red.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Views.Converters
{
    public class GroupIndexToColorConverter : IValueConverter
    {
        #region Data Members

        private static SolidColorBrush[] _brushes = new SolidColorBrush[] { Brushes.LightBlue, Brushes.LightYellow,
                                                                            Brushes.LightPink, Brushes.LightGreen,
                                                                            Brushes.SandyBrown};


        #endregion Data Members

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte groupIndex;
            // Only a boxed byte matches; an int or other numeric type, null, or an index of 5 or
            // more falls through to red.
            if (value is byte)
            {
                groupIndex = (byte)value;

                if (groupIndex < _brushes.Length)
                {
                    return _brushes[groupIndex];
                }
            }

            return Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so bindings that write back get an exception.
            throw new NotSupportedException();
        }

        #endregion
    }
}
