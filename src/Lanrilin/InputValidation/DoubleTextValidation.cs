using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for double
    /// </summary>
    public class DoubleTextValidation : LimitValidationBase<Double>
    {
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out double result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Culture-dependent: the decimal separator follows the current culture.
                return Double.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        // Minimum 
        public override double Minimum { set; get; } = double.MinValue;

        // Maximum 
        public override double Maximum { set; get; } = double.MaxValue;
    }
}
