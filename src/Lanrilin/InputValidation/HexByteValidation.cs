using System;
using System.Collections.Generic;
using Lanrilin.Common;

namespace Lanrilin.InputValidation
{
    /// <summary>
    /// Parses hex text into a byte, with an optional lowercase 0x prefix.
    /// </summary>
    public class HexByteValidation : LimitValidationBase<byte>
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
            result = 0;
            if (input != null && input != "")
            {
                // Only the lowercase prefix is stripped; "0X1F" is passed on as is and fails.
                if (input.StartsWith("0x")) input = input.Remove(0, 2);

                try
                {
                    // HexNumber allows no sign or prefix; anything above FF overflows and is
                    // reported as failure.
                    result = byte.Parse(input, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                result = 0;

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Same hex rules as HexByteValidation, for values 0 to FFFF.
    /// </summary>
    public class HexUShortValidation : LimitValidationBase<ushort>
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
            result = 0;
            if (input != null && input != "")
            {
                if (input.StartsWith("0x")) input = input.Remove(0, 2);

                try
                {
                    // More than FFFF overflows and is caught below as invalid.
                    result = UInt16.Parse(input, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                result = 0;

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Same hex rules as HexByteValidation, for values 0 to FFFFFFFF.
    /// </summary>
    public class HexUIntValidation : LimitValidationBase<uint>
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
            result = 0;
            if (input != null && input != "")
            {
                if (input.StartsWith("0x")) input = input.Remove(0, 2);

                try
                {
                    // More than FFFFFFFF overflows and is caught below as invalid.
                    result = UInt32.Parse(input, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                result = 0;

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Validation
    /// </summary>
    public class HexULongValidation : LimitValidationBase<ulong>
    {
        ////////////////////////////////////////////////
        //Overrides
        ////////////////////////////////////////////////
        #region Overrides

        // Minimum 0
        public override ulong Minimum { get; set; }

        // Maximum
        public override ulong Maximum { get; set; } = 18446744073709551615;

        /////////////////////////////////////////////////
        /// <summary>
        /// Converts failed return false
        /// Empty and null returns zero.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool CanConvert(string input, out ulong result)
        {
            // No Value gives zero and returns true
            result = 0;
            // Empty or null skips parsing and keeps the zero set above.
            if (input != null && input != "")
            {
                if (input.StartsWith("0x")) input = input.Remove(0, 2);

                try
                {
                    // Up to 16 hex digits fit; more overflow and are caught below as invalid.
                    result = UInt64.Parse(input, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                result = 0;

            // Empty or null text counts as a valid zero.
            return true;
        }

        #endregion
    }
}
