using System;

namespace Flagstone.Math
{
    public static class HexString
    {
        /// <summary>
        /// Converts the string form of a hex number to a byte array.  Requires no unnecessary '0x' prefix.
        /// Okay to have leading '0's
        /// </summary>
        /// <param name="hexStr"></param>
        /// <returns></returns>
        public static byte[] HexStringToByteArray(string hexStr)
        {
            //convert the hexstr to bytes
            if ((hexStr.Length % 2) == 1)
            {
                // hex digit count must be divisible by 2
                throw new Exception("The HexString cannot have an odd number of digits");
            }
            // Two hex characters per byte; "0A1F" gives { 0x0A, 0x1F }.
            byte[] retVal = new byte[hexStr.Length / 2];

            for (int x = 0; x < hexStr.Length / 2; x++)
            {
                // The even-index character is the high nibble and the following one the low
                // nibble.
                retVal[x] = (byte)((HexCharToNibble(hexStr[x << 1]) << 4) +
                                            (HexCharToNibble(hexStr[(x << 1) + 1])));
            }
            return retVal;
        }

        /// <summary>
        /// static helper method to convert a hex char to a nibble
        /// </summary>
        /// <param name="hexChar"></param>
        /// <returns></returns>
        public static int HexCharToNibble(char hexChar)
        {
            int c = (int)hexChar;
            // ASCII offsets: '0'-'9' minus 48, 'A'-'F' minus 55 ('A' is 65, giving 10), 'a'-'f'
            // minus 87 ('a' is 97, giving 10).
            return c - (c < 58 ? 48 : c < 97 ? 55 : 87);
        }
    }
}
