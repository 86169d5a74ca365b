using System;

namespace Lanrilin.Checksums
{
    /// <summary>
    /// 16-bit words are read little-endian, low byte first.
    /// </summary>
    public class Fletcher32
    {
        #region Generate Checksum

        /// <summary>
        /// Applies the fletcher32 checksum to the data
        /// </summary>
        /// <param name="DataBuffer"></param>
        /// <param name="Offset"></param>
        /// <param name="NumBytes"></param>
        /// <returns></returns>
        public static UInt32 GenChecksum(byte[] DataBuffer, UInt32 Offset, UInt32 NumBytes)
        {
            byte[] data;

            // pad zeroes to data length to the next 16-bit boundary
            if ((NumBytes & 1) != 0)
            {
                // An odd byte count gets one zero byte added so the last word is complete.
                data = new byte[NumBytes + 1];
            }
            else 
            {
                data = new byte[NumBytes];
            }

            // Copy the data into the data-array
            Array.Copy(DataBuffer, Offset, data, 0, NumBytes);

            // Convert to 16-bit array
            int byteIndex = 0;
            int wordIndex = 0;
            // Example: bytes 01 02 become word 0x0201.
            ushort[] data16 = new ushort[data.Length / 2];

            while (byteIndex < data.Length)
            {
                data16[wordIndex] = data[byteIndex];
                data16[wordIndex] |= (ushort)(data[byteIndex + 1] << 8);
                byteIndex += 2;
                wordIndex++;
            }

            UInt32 lsb = 0xFFFF;
            UInt32 msb = 0xffff;

            int tlen;
            int index = 0;
            
            // Reduces every 360 bytes, which is 180 words, so the sums stay within 32 bits between
            // reductions.
            while (NumBytes > 0)
            {
                tlen = NumBytes > 360 ? 360 : (int)NumBytes;
                NumBytes -= (ushort)tlen;
                
                do 
                {
                    // An odd count adds the padded word and takes tlen to -1, ending the loop.
                    lsb += data16[index++];
                    msb += lsb;
                    tlen  -= 2;

                } while (tlen > 0);

                // Folds the carry back in, an end-around addition modulo 65535.
                lsb = (lsb & 0xffff) + (lsb >> 16);
                msb = (msb & 0xffff) + (msb >> 16);
            }

            /* Second reduction step to reduce sums to 16 bits */
            lsb = (lsb & 0xffff) + (lsb >> 16);
            msb = (msb & 0xffff) + (msb >> 16);

            // Second sum in the high 16 bits, first sum in the low 16.
            return msb << 16 | lsb;
        }
        #endregion
    }
}
