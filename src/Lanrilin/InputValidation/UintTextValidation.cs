using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for zero to 4294967295. No value is set to zero
    /// </summary>
    public class UintTextValidation : LimitValidationBase<uint>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        // Minimum 0
        public override uint Minimum { get; set; }

        // Maximum
        public override uint Maximum { get; set; } = 4294967295;

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out uint result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Negative text or values above 4294967295 fail conversion.
                return UInt32.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }
}
