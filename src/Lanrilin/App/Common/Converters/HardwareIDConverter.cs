/*
 * Bound converter that maps a one-byte hardware ID to a board name from a fixed table and appends
 * the ID as two hex digits; ConvertBack is not supported.
 */
using System;
using System.Windows.Data;

namespace Lanrilin.App.Common.Converters
{
    class HardwareIDConverter : IValueConverter
    {
        /// <summary>
        /// Each string's position in the array is its hardware ID, so new names must be appended in
        /// ID order.
        /// </summary>
        string[] HardwareIdStrings = {
            "Unknown",              //index: 0x00
            "Pinnacle-Arduino",     //index: 0x01
            "Rushmore-STM32",       //index: 0x02
            "Rushmore-Kinetis K2x", //index: 0x03
            "Rushmore-Arduino",     //index: 0x04
            "Flare 2",              //index: 0x05
            "Comet-Arduino",        //index: 0x06
            "Minoza 0.x",          //index: 0x07
            "Minoza 1.x",          //index: 0x08
            "Sirius"                //index: 0x09
                                   };
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if ( value is byte )
            {
                byte boardIndex = (byte)value;
                // An ID past the end of the table gives text such as "Invalid ID (0A)" for 0x0A;
                // input that is not a byte returns null.
                if ( boardIndex >= HardwareIdStrings.Length )
                {
                    return string.Format( "Invalid ID ({0})", boardIndex.ToString( "X2" ) );
                }

                // The format arguments are swapped so the name comes first: ID 0x00 gives "Unknown
                // (00)".
                return string.Format( "{1} ({0})", boardIndex.ToString( "X2" ), HardwareIdStrings[boardIndex] );
            }

            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
