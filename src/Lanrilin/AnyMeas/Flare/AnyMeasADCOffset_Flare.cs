using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Flare
{
    [Serializable()]
    public class AnyMeasADCOffset_Flare : AnyMeasType
    {
        /// <summary>
        /// Wire layout: this byte, the 4-byte little-endian ADCMask, the ADCCount byte, then
        /// ADCCount BCCAP bytes.
        /// </summary>
        public byte Calibrate_UpperByte { get; set; }   // Total 1 Byte, this erases CapOffset below it when written in halfs.
        public UInt32 ADCMask { get; set; }            // Total 4 bytes
        public byte ADCCount { get; set; }              // Total 1 Byte
        public byte[] BCCAP { get; set; }               // Total Unknown, 0-20

        /// <summary>
        /// Used for Serializing and determining the type of context
        /// </summary>
        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get { return AnyMeasArrayTypes.Flare_ADCOffset; }
        }

        public AnyMeasADCOffset_Flare()
        {
            // BCCAP is always allocated at 20 entries. The number in use is given by ADCCount, not
            // by the array length.
            BCCAP = new byte[20];          // Maximum amount for the Flare chip
        }

        public AnyMeasADCOffset_Flare(AnyMeasADCOffset_Flare ADCOffsets)
        {
            Calibrate_UpperByte = ADCOffsets.Calibrate_UpperByte;
            ADCMask = ADCOffsets.ADCMask;
            ADCCount = ADCOffsets.ADCCount;
            BCCAP = new byte[20];             // Maximum amount for the Flare chip
            // Only the first ADCCount entries are copied. The rest stay zero.
            Array.Copy(ADCOffsets.BCCAP, BCCAP, ADCOffsets.ADCCount);
        }

        public override void ToByteArray(out byte[] ByteArray)
        {
            int Index = 0;
            // The packed length varies with ADCCount. For example, ADCCount = 4 gives 10 bytes.
            ByteArray = new byte[(6 + ADCCount)];

            ByteArray[Index++] = Calibrate_UpperByte;
            ByteArray[Index++] = (byte)(0xFF & (ADCMask));
            ByteArray[Index++] = (byte)(0xFF & (ADCMask >> 8));
            ByteArray[Index++] = (byte)(0xFF & (ADCMask >> 16));
            ByteArray[Index++] = (byte)(0xFF & (ADCMask >> 24));
            ByteArray[Index++] = ADCCount;
            Array.Copy(BCCAP, 0, ByteArray, Index, ADCCount);
        }

        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray.Length < 6)
                return false;
            // Byte 5 is the count. The array must hold the 6 header bytes plus that many BCCAP
            // bytes, and any bytes beyond them are ignored.
            if (ByteArray.Length < ByteArray[5] + 6)               // Insure there is not a deluge of data
                return false;

            int Index = 0;
            Calibrate_UpperByte = ByteArray[Index++];
            ADCMask = ByteArray[Index++];
            ADCMask += (uint)(ByteArray[Index++] << 8);
            ADCMask += (uint)(ByteArray[Index++] << 16);
            ADCMask += (uint)(ByteArray[Index++] << 24);
            ADCCount = ByteArray[Index++];
            // This overwrites the existing BCCAP array in place. Entries past ADCCount keep their
            // old values.
            Array.Copy(ByteArray, Index, BCCAP, 0, ADCCount);
            return true;
        }
    }
}
