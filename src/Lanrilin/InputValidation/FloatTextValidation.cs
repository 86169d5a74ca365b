using System;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Validation for float
    /// </summary>
    public class FloatTextValidation : LimitValidationBase<float>
    {
        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out Single result)
        {
            // No Value gives zero and returns true
            if (input == null || input == "" || input == String.Empty)
                result = 0;
            else // handle exception here
            {
                // Culture-dependent like the double version; values beyond float range fail.
                return Single.TryParse(input, out result);
            }

            // Empty or null text counts as a valid zero.
            return true;
        }

        // Minimum  
        public override float Minimum { set; get; } = Single.MinValue;

        // Maximum  
        public override float Maximum { set; get; } = Single.MaxValue;
    }
}
