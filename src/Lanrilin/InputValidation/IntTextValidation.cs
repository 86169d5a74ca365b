using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for -2147483648 to 2147483647. No value is set to zero
    /// </summary>
    public class IntTextValidation : LimitValidationBase<Int32>
    {

        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out Int32 result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Text outside the int range fails conversion.
                return Int32.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion

        // Minimum  -2147483648
        public override int Minimum { set; get; } = -2147483648;

        // Maximum 2147483647
        public override int Maximum { set; get; } = 2147483647;
    }
}
