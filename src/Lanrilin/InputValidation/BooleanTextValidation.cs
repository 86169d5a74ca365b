using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for bool
    /// </summary>
    public class BooleanTextValidation : LimitValidationBase<bool>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns false.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out bool result)
        {
            // No Value gives false and returns true
            if (input == null || input == "" || input == String.Empty)
                result = false;
            else // handle exception here
            {
                // Only "true" or "false" in any case, with surrounding spaces, are accepted; "1"
                // or "yes" fail.
                return Boolean.TryParse(input, out result);
            }

            // Empty or null text counts as a valid false.
            return true;
        }

        // Minimum false
        public override bool Minimum { get; set; }

        // Maximum
        public override bool Maximum { get; set; } = true;

        #endregion
    }
}
