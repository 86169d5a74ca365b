/*
 * Shows a ushort as a four-digit hex string with a 0x prefix, and parses edited text back to a
 * ushort. Both directions give zero when input cannot be used.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	/// <summary>
	/// Allows values to be formatted as hex in a UI element's bound TextBox
	/// </summary>
	public class HexToUShortConverter : ConverterBase, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Only an exact boxed ushort unboxes; 4660 gives "0x1234".
				ushort convertedValue = (ushort)value;
				return string.Format("0x{0:X4}", convertedValue);
			}
			catch
			{
				return "0x0000";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string convertedValue = value as string;
			convertedValue = Remove0xFromString(convertedValue);

			ushort result;
			try
			{
				// Text above FFFF, such as "10000", overflows, so the result is 0.
				result = ushort.Parse(convertedValue, NumberStyles.HexNumber);
			}
			catch
			{
				result = 0;
			}
			return result;
		}
	}
}
