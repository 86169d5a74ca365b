/*
 * Turns a hex color string into an opaque WPF brush for bindings, and falls back to the built-in
 * red brush for anything it cannot read. Characters 1 to 6 are parsed as red, green and blue
 * pairs, so the first character is skipped and any characters after them are ignored.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Lanrilin.Common.Converters
{
	public class ColorToSolidColorBrushConverter : IValueConverter
	{
		#region Variables

		/// <summary>Array of pre-defined colors to use as brushes in Color Keyframes.</summary>
		private static readonly SolidColorBrush[] _brushes = new[]
		{
			Brushes.LightGray,
			Brushes.WhiteSmoke,
			Brushes.LightBlue,
			Brushes.LightPink,
			Brushes.LightGreen,
			Brushes.LightYellow
		};

		#endregion Variables

		#region Methods

		#region Convert

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var hexColorString = value as string;
			if (hexColorString != null && !String.IsNullOrEmpty(hexColorString))
			{
				var brush = new SolidColorBrush();
				// Alpha is fixed at fully opaque; the string never supplies it.
				Byte transparency = 255;
				Byte red;
				Byte green;
				Byte blue;

				try
				{
					// For "#FF8000" this gives red 255, green 128 and blue 0.
					red =		(Byte)System.Convert.ToUInt32(hexColorString.Substring(1, 2), 16);
					green =		(Byte)System.Convert.ToUInt32(hexColorString.Substring(3, 2), 16);
					blue =	(Byte)System.Convert.ToUInt32(hexColorString.Substring(5, 2), 16);

					brush.Color = Color.FromArgb(transparency, red, green, blue);
				}
				catch (Exception) // Used to alter color to RED if invalid hex code string was passed through
				{
					// Strings shorter than seven characters make Substring throw, and pairs that
					// are not hex make the parse throw; both cases end here.
					return Brushes.Red;
				}
				return brush;
			}

			return Brushes.Red;
		}

		#endregion Convert

		#region ConvertBack

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion ConvertBack

		#endregion Methods
	}
}
