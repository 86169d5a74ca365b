using System;
using System.Globalization;
using System.Windows.Data;
using Lanrilin.Common.WPF.ViewModels;

namespace Lanrilin.Common.WPF.Views
{
    /// <summary>
    /// Turns the object that ObjectView shows into the list of its editable properties.
    /// </summary>
    public class ObjectPropertiesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ObjectPropertyViewModel.FromObject(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
