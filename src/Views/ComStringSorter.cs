/*
 * Sorts strings by the integer that starts at their first digit, so "COM3" comes before "COM10",
 * unlike plain text order.
 */
using System.Collections;

namespace Views
{
    class ComStringSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            if (x is string && y is string)
            {
                string port1 = (string)x;
                string port2 = (string)y;

                int port1number = GetNumber(port1);
                int port2number = GetNumber(port2);

                return port1number - port2number;
            }

            // Any pair that is not two strings counts as equal.
            return 0;
        }

        private int GetNumber(string str)
        {
            int index = 0;
            var chars = str.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (char.IsNumber(chars[i]))
                {
                    index = i;
                    break;
                }
            }

            // For "COM10" the first digit is at index 3, so "10" is parsed. With no digit, index
            // stays 0 and the whole string is parsed.
            return int.Parse(str.Substring(index));
        }
    }
}
