using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lanrilin.MVVM;

namespace Lanrilin.Common.WPF.ViewModels
{
    /// <summary>
    /// One public read/write property of an object, edited as text: the text is converted to the
    /// property's type and written to the object. Text that does not convert throws, which the
    /// view shows as a validation error.
    /// </summary>
    public class ObjectPropertyViewModel : ViewModelBase
    {
        private readonly object _source;
        private readonly PropertyDescriptor _property;

        private ObjectPropertyViewModel(object source, PropertyDescriptor property)
        {
            _source = source;
            _property = property;
        }

        /// <summary>
        /// The editable properties of an object, in declaration order; none for null.
        /// </summary>
        public static List<ObjectPropertyViewModel> FromObject(object source)
        {
            if (source == null) return new List<ObjectPropertyViewModel>();
            return TypeDescriptor.GetProperties(source).Cast<PropertyDescriptor>()
                .Where(property => !property.IsReadOnly)
                .Select(property => new ObjectPropertyViewModel(source, property))
                .ToList();
        }

        public string Name { get { return _property.Name; } }

        public string Value
        {
            get { return _property.Converter.ConvertToInvariantString(_property.GetValue(_source)); }
            set
            {
                _property.SetValue(_source, _property.Converter.ConvertFromInvariantString(value));
                OnPropertyChanged("Value");
            }
        }
    }
}
