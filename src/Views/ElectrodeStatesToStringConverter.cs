/*
 * Displays a byte array in a binding as one string of hexadecimal digits, and shows "error" for
 * null or any other value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Views
{
    public class ElectrodeStatesToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] states;
            if ((states = (value as byte[])) != null)
            {
                string text = "";
                foreach (byte b in states)
                {
                    // X1 means at least one hex digit, so the bytes {1, 10, 255} give 1AFF.
                    text += string.Format("{0:X1}", b);
                }
                return text;
            }

            return "error";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
