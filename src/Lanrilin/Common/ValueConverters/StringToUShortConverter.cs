using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToUShortConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Unboxing needs an exact boxed ushort; other numeric types show "0".
				ushort convertedValue = (ushort)value;
				return convertedValue.ToString();
			}
			catch
			{
				return "0";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ushort convertedValue;
			// When parsing fails, or a number is out of range, the result is 0.
			ushort.TryParse(value as string, out convertedValue);

			// return the value even if the parse failed so that we can reject the user's value during validation.
			// if we return DependencyProperty.UnsetValue here, we will lose the customers typed but failed to parse value
			return convertedValue;
		}
	}
}
