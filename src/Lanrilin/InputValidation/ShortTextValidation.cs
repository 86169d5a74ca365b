using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for -32768 to 32767. No value is set to zero
    /// </summary>
    public class ShortTextValidation : LimitValidationBase<short>
    {
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out short result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Text outside -32768 to 32767 fails conversion.
                return Int16.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        // Minimum  -32768
        public override short Minimum { set; get; } = -32768;

        // Maximum 32767
        public override short Maximum { set; get; } = 32767;
    }
}
