/*
 * Bound converter that turns a packed 32-bit firmware revision into text: the top bit flags a
 * dirty working copy, the next bit flags a branch build, and the remaining 30 bits are the
 * revision number.
 */
using System;
using System.Windows.Data;

namespace Lanrilin.App.Common.Converters
{
    public class FirmwareRevisionConverter : IValueConverter
    {
        const UInt32 SVN_WORKING_COPY_IS_DIRTY = 0x80000000;
        const UInt32 SVN_BRANCH = 0x40000000;

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if ( value is UInt32 )
            {
                UInt32 firmwareRevision = (UInt32)value;

                // Example: 0xC0000123 gives "291, Dirty, Branch (C0000123)". A zero revision
                // returns the boxed int 0 instead of text, and input that is not a UInt32 returns
                // null.
                return ( firmwareRevision == 0 ) ? (object)0 : string.Format( "{0}, {1}, {2} ({3})",
                    ( firmwareRevision & ~(SVN_WORKING_COPY_IS_DIRTY | SVN_BRANCH) ).ToString(),
                    ( ( firmwareRevision & SVN_WORKING_COPY_IS_DIRTY ) != 0 ) ? "Dirty" : "Clean",
                    ( ( firmwareRevision & SVN_BRANCH ) != 0 ) ? "Branch" : "Trunk",
                    firmwareRevision.ToString( "X8" ) );
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
