/*
 * Shows a byte as a two-digit hex string with a 0x prefix, and parses edited text back to a byte.
 * Both directions give zero when input cannot be used.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	/// <summary>
	/// Allows values to be formatted as hex in a UI element's bound TextBox
	/// </summary>
	public class HexToByteConverter : ConverterBase, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Unboxing needs an exact boxed byte, so a boxed int fails here and yields "0x00";
				// 10 gives "0x0A".
				byte convertedValue = (byte)value;
				return string.Format("0x{0:X2}", convertedValue);
			}
			catch
			{
				return "0x00";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string convertedValue = value as string;
			convertedValue = Remove0xFromString(convertedValue);

			byte result;

			try
			{
				// Text above FF, such as "1FF", overflows, so the result is 0.
				result = byte.Parse(convertedValue, NumberStyles.HexNumber);
			}
			catch
			{
				result = 0;
			}
			return result;
		}
	}
}
