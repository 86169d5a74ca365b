using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToDoubleConverter : IValueConverter
	{
		/// <summary>
		/// This method is used by the TWO-WAY bindings. It is used to
		/// convert the value back if the value is changed in the UI.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double convertedValue;
			// Parses with the current thread culture; the culture argument is ignored.
			double.TryParse(value as string, out convertedValue);

			// return the value even if the parse failed so that we can reject the user's value during validation.
			// if we return DependencyProperty.UnsetValue here, we will lose the customers typed but failed to parse value
			return convertedValue;
		}

		/// <summary>    
		/// Converts Failed null value to a string.    
		/// </summary>    
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				double convertedValue = System.Convert.ToDouble(value);
				return convertedValue.ToString();
			}
			catch
			{
				return 0D.ToString();
			}
		}
	}
}
