using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for zero to 65535. No value is set to zero
    /// </summary>
    public class UShortTextValidation : LimitValidationBase<ushort>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        // Minimum 0
        public override ushort Minimum { get; set; }

        // Maximum
        public override ushort Maximum { get; set; } = 65535;

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out ushort result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Text outside 0 to 65535 fails conversion instead of wrapping.
                return UInt16.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }
}
