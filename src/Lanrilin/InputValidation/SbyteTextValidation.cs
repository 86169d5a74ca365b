using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for -128 to 127. No value is set to zero
    /// </summary>
    public class SByteTextValidation : LimitValidationBase<sbyte>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out sbyte result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Parsing in range -128 to 127; larger magnitudes fail rather than wrap.
                return SByte.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
        // Minimum -128
        public override sbyte Minimum { set; get; } = -128;

        // Maximum 127
        public override sbyte Maximum { set; get; } = 127;
    }
}
