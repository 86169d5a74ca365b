using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToIntConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Unboxing needs an exact boxed int; a long or a byte shows "0".
				int convertedValue = (int)value;
				return convertedValue.ToString();
			}
			catch
			{
				return "0";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int convertedValue;
			// Text outside the int range, or not a number, gives 0.
			int.TryParse(value as string, out convertedValue);

			// return the value even if the parse failed so that we can reject the user's value during validation.
			// if we return DependencyProperty.UnsetValue here, we will lose the customers typed but failed to parse value
			return convertedValue;
		}
	}
}
