using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToSByteConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Unboxing needs an exact boxed sbyte; any other type shows "0".
				sbyte convertedValue = (sbyte)value;
				return convertedValue.ToString();
			}
			catch
			{
				return "0";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			sbyte convertedValue;
			// Text outside -128 to 127, or not a number, gives 0.
			sbyte.TryParse(value as string, out convertedValue);

			// return the value even if the parse failed so that we can reject the user's value during validation.
			// if we return DependencyProperty.UnsetValue here, we will lose the customers typed but failed to parse value
			return convertedValue;
		}
	}
}
