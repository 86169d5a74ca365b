using System;

namespace Lanrilin.Checksums
{
    public class Fletcher16
    {
        #region Generate Checksum

        /// <summary>
        /// Applies the fletcher16 checksum to the data
        /// </summary>
        /// <param name="DataBuffer"></param>
        /// <param name="Offset"></param>
        /// <param name="NumBytes"></param>
        /// <returns></returns>
        public static UInt16 GenChecksum(byte[] DataBuffer, UInt32 Offset, UInt32 NumBytes)
        {
            // Copy data into its own array
            byte[] data = new byte[NumBytes];
            // The copy throws if Offset plus NumBytes runs past the buffer.
            Array.Copy(DataBuffer, Offset, data, 0, NumBytes);

            UInt16 lsb = 0xFF;
            UInt16 msb = 0xFF;

            UInt32 index = 0;

            // A NumBytes of zero skips the loop and returns 0xFFFF from the seeds.
            while (NumBytes > 0)
            {
                // Reduces every 20 bytes so the 16-bit sums cannot overflow before folding.
                UInt32 tlen = NumBytes > 20 ? 20 : NumBytes;
                NumBytes -= tlen;

                do
                {
                    lsb += data[index];
                    msb += lsb;
                    ++index; 

                } while (--tlen > 0);

                // Folds the high byte back in, an end-around addition modulo 255.
                lsb = (UInt16)((lsb & 0xff) + (lsb>>8));
                msb = (UInt16)((msb & 0xff) + (msb>>8));
            }

            /* Second reduction step to reduce sums to 8 bits */
            lsb = (UInt16)((lsb & 0xff) + (lsb >> 8));
            msb = (UInt16)((msb & 0xff) + (msb >> 8));

            // Second sum in the high byte, first sum in the low byte.
            return (UInt16)(msb << 8 | lsb);
        }

        #endregion
    }
}
