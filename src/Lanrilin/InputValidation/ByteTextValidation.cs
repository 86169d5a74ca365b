using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for zero to 255. No value is set to zero
    /// </summary>
    public class ByteTextValidation : LimitValidationBase<byte>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        // Minimum 0
        public override byte Minimum { get; set; }

        // Maximum
        public override byte Maximum { get; set; } = 255;

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out byte result)
        {
            // No Value gives zero and returns true
            if(input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // TryParse uses the current culture, so digit grouping and a leading sign may be
                // accepted; out-of-range text fails.
                return Byte.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }
}
