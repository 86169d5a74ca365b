using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToByteConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Unboxing needs an exact boxed byte; an int or other type throws and shows "0".
				byte convertedValue = (byte)value;
				return convertedValue.ToString();
			}
			catch
			{
				return @"0";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			byte convertedValue;
			// When parsing fails TryParse leaves 0, so bad text binds as 0 instead of staying
			// unset.
			byte.TryParse(value as string, out convertedValue);

			// return the value even if the parse failed so that we can reject the user's value during validation.
			// if we return DependencyProperty.UnsetValue here, we will lose the customers typed but failed to parse value
			return convertedValue;
		}
	}
}
