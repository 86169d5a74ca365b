using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanrilin.Common.ValueConverters
{
	/// <summary>
	/// Allows a bool values to be formatted as a string in a UI element's bound TextBox
	/// </summary>
	public class StringToBooleanConverter : IValueConverter
	{
		#region Methods

		#region Convert

		/// <summary>
		/// Converts a bool value into a string
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <param name="targetType">A type to convert the value to</param>
		/// <param name="parameter">Additional information to aid with the conversion</param>
		/// <param name="culture">A CultureInfo to direct language information</param>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{

			try
			{
				// Only a boxed bool true or a boxed int 1 count as true; a null value throws and
				// shows "False".
				bool convertedValue = (value.Equals(true) || value.Equals(1));
				return convertedValue.ToString();
			}
			catch
			{
				return false.ToString();
			}
		}

		#endregion Convert

		#region ConvertBack

		/// <summary>
		/// Converts a string value back into a bool value
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <param name="targetType">A type to convert the value back to</param>
		/// <param name="parameter">Additional information to aid with the conversion</param>
		/// <param name="culture">A CultureInfo to direct language information</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string convertedValue = value as string;
			// Only these four exact spellings are true; any other text, including null, is false.
			if (convertedValue == "true" || convertedValue == "True" || convertedValue == "TRUE" || convertedValue == "1")
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion ConvertBack

		#endregion Methods
	}
}
