using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Lanrilin.Common.Converters
{
	/// <summary>
	/// Maps a value in the range -max to +max onto 256 brushes going from red through to cyan.
	/// </summary>
	public class DoubleValueToSolidColorBrushConverter : IMultiValueConverter
	{
		private readonly List<SolidColorBrush> SolidColorLUT = new List<SolidColorBrush>();

		public DoubleValueToSolidColorBrushConverter()
		{
			for (int i = 0; i < 256; i++)
			{
				// Index 0 is pure red (255,0,0) and index 255 is (0,255,255).
				SolidColorLUT.Add(new SolidColorBrush(Color.FromRgb((byte)(255 - i), (byte)i, (byte)i)));
			}
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null)
			// Value is defined as well as Maxvalue
			{
				// Expects at least two values; a shorter array throws on the index.
				if (values[0] is double && values[1] is double)
				// the values passed in are doubles
				{
					double value = (double)values[0];        // what do we color?
					double maxValue = (double)values[1];     // where is the limit for this color

					if (maxValue != 0)
					{
						double delta = maxValue * 2;
						// Example: with max 10, value 0 gives 256*10/20 = 128, and -10 gives 0.
						// Values outside the range are clamped below.
						int index = (int)((SolidColorLUT.Count * ((value + (maxValue))) / (delta)));
						if (index >= SolidColorLUT.Count)
						{
							index = SolidColorLUT.Count - 1;
						}

						if (index < 0)
						{
							index = 0;
						}
						return SolidColorLUT[index];
					}
					else
					{
						// A zero max would divide by zero, so it throws instead of returning a
						// colour.
						throw new ArgumentException("maxValuecannot be 0");
					}
				}
			}

			// this is the default - our binding didn't work for whatever reason so we have to default to something so return transparency
			return Brushes.Transparent;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
