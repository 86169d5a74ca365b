/*
 * WPF calls Validate with the bound text. A derived class supplies the parse in CanConvert and the
 * two bounds. Both bounds are inclusive, and they are compared through Comparer<T>.Default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace Lanrilin.Common
{
    /// <summary>
    /// Validation rule for text boxes: the text must convert to T and lie in Minimum..Maximum.
    /// </summary>
    public abstract class LimitValidationBase<T> : ValidationRule
    {
        public abstract T Minimum { get; set; }
        public abstract T Maximum { get; set; }

        protected abstract bool CanConvert(string input, out T result);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Input that is not a string arrives as null, so CanConvert must accept null.
            if (!CanConvert(value as string, out T result))
                return new ValidationResult(false, "Illegal characters or value");

            // Example: with Minimum 1 and Maximum 10, "10" passes and "11" fails with "Please
            // enter a value in the range: 1 - 10.".
            if (Comparer<T>.Default.Compare(result, Minimum) < 0 || Comparer<T>.Default.Compare(result, Maximum) > 0)
                return new ValidationResult(false, "Please enter a value in the range: " + Minimum + " - " + Maximum + ".");

            return ValidationResult.ValidResult;
        }
    }
}
