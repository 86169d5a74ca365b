using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	public class StringToFloatConverter : IValueConverter
	{
		/// <summary>
		/// This method is used by the TWO-WAY bindings. It is used to
		/// convert the value back if the value is changed in the UI.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			float convertedValue;
			// Parses with the current thread culture, not the culture argument, so the decimal
			// separator follows the machine settings.
			float.TryParse(value as string, out convertedValue);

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
				// Unlike the integer converters, Convert.ToSingle accepts any IConvertible number;
				// a null value gives 0 without throwing.
				float convertedValue = System.Convert.ToSingle(value);
				return convertedValue.ToString();
			}
			catch
			{
				return 0F.ToString();
			}
		}
	}
}
