/*
 * Shows a uint as an eight-digit hex string with a 0x prefix, and parses edited text back to a
 * uint. Both directions give zero when input cannot be used.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	/// <summary>
	/// Allows values to be formatted as hex in a UI element's bound TextBox
	/// </summary>
	public class HexToUIntConverter : ConverterBase, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Only an exact boxed uint unboxes; 4096 gives "0x00001000".
				uint convertedValue = (uint)value;
				return string.Format("0x{0:X8}", convertedValue);
			}
			catch
			{
				return "0x00000000";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string convertedValue = value as string;
			convertedValue = Remove0xFromString(convertedValue);

			uint result;
			try
			{
				// More than eight significant hex digits overflow, so the result is 0.
				result = uint.Parse(convertedValue, NumberStyles.HexNumber);
			}
			catch
			{
				result = 0;
			}
			return result;
		}
	}
}
