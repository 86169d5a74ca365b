/*
 * Offers Console-style WriteLine overloads, taking a format string with either a params array or
 * one to three arguments, alongside a helper that builds a time prefix for a line.
 */
using System;

namespace IxmeDor
{
    public static class DebugTimestamp
    {
        /////////////////////////////////////////////////

        #region WriteLine

        /////////////////////////////////////////////////
        public static void WriteLine(string format, params object[] arg)
        {
        }

        /////////////////////////////////////////////////
        public static void WriteLine(string format, object arg0)
        {
        }

        /////////////////////////////////////////////////

        public static void WriteLine(string format, object arg0, object arg1)
        {
        }

        /////////////////////////////////////////////////
        public static void WriteLine(string format, object arg0, object arg1, object arg2)
        {
        }

        /////////////////////////////////////////////////
        private static string GetTimeStamp()
        {
            // Gives minutes, seconds and up to three fraction digits, such as 07:42.35 followed by
            // " - ". FFF drops trailing zeros, and hours are left out, so the value repeats each
            // hour.
            return DateTime.Now.ToString("mm:ss.FFF") + " - ";
        }
        #endregion
    }
}
