using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Flare
{
    /// <summary>
    /// High level general parameters of a single AnyMeas. This is used by
    /// both Polling and Streaming AMB.
    /// </summary>
    [Serializable()]
    public class AnyMeasInfo_Flare : AnyMeasType
    {
        /// <summary>
        /// Provides additional host information about the meas which is reflected
        /// back to the host for better decoding of things such as individual measurements
        /// event data.
        /// </summary> 
        public UInt16 ChannelID { get; set; }  // Total 2 bytes
        /// <summary>
        /// The signal from the touchfilm is INVERTED to the signal that really exists
        /// on the touchfilm itself. This normally occurs due to the Flare opamps,
        /// but sometimes we want to flip that inversion to fit our overall algorithm.
        /// Setting this bit will cause the Flare AMB to invert all results.
        /// </summary>
        public bool bInvertResults { get; set; }  
        /// <summary>
        /// The index offset of the pattern used for this channel; used for
        /// determining any geographic offset of the meas.
        /// </summary>
        public UInt16 PatternIndex { get; set; }  // Total 2 bytes
        /// <summary>
        /// The index into the ElectrodeState array to be fetched from
        /// flash. This is required so that electrodes may be Inited before
        /// polls or Inited at the top of a set of Streams.
        /// </summary>
        public UInt16 ElectrodeIndex { get; set; }  // Total 2 bytes
        /// <summary>
        /// The index into the ADCOffset array to be fetched from
        /// ram. This overhead is required to speed a measurements ability to
        /// update an offset. 
        /// </summary>
        public UInt16 OffsetIndex { get; set; }  // Total 2 bytes
        /// <summary>
        /// The Meas results are stored in a RAM array. An index is needed to track
        /// which memory location each measurement has access to.
        /// </summary>
        public UInt16 MeasResultIndex { get; set; }  // Total 2 bytes
        /// <summary>
        /// Flare Meas are usually limited to a single ADC channel.
        /// </summary>
        public UInt32 ADCChannelMask { get; set; }  // Total 4 bytes

        /// <summary>
        /// Used for Serializing and determining the type of context
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType
        {
            get { return AnyMeasArrayTypes.Flare_AnyMeasInfo; }
        }

        /// <summary>
        /// Concerts the member variables in this class to a byte array
        /// for communication to TM160.
        /// </summary>
        /// <param name="ByteArray"></param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Fixed 15-byte little-endian layout: ChannelID 0-1, invert flag 2, PatternIndex 3-4,
            // ElectrodeIndex 5-6, OffsetIndex 7-8, MeasResultIndex 9-10, ADCChannelMask 11-14.
            // FromByteArray reads the same offsets, so both methods must change together.
            ByteArray = new byte[15];

            ByteArray[0] = (byte)((ChannelID >> 0) & 0xFF);

            ByteArray[1] = (byte)((ChannelID >> 8) & 0xFF);

            ByteArray[2] = (byte)(bInvertResults ? 1 : 0);

            ByteArray[3] = (byte)((PatternIndex >> 0) & 0xFF);

            ByteArray[4] = (byte)((PatternIndex >> 8) & 0xFF);

            ByteArray[5] = (byte)((ElectrodeIndex >> 0) & 0xFF);

            ByteArray[6] = (byte)((ElectrodeIndex >> 8) & 0xFF);

            ByteArray[7] = (byte)((OffsetIndex >> 0) & 0xFF);

            ByteArray[8] = (byte)((OffsetIndex >> 8) & 0xFF);

            ByteArray[9] = (byte)((MeasResultIndex >> 0) & 0xFF);

            ByteArray[10] = (byte)((MeasResultIndex >> 8) & 0xFF);

            ByteArray[11] = (byte)((ADCChannelMask >> 0) & 0xFF);

            ByteArray[12] = (byte)((ADCChannelMask >> 8) & 0xFF);

            // Only the low nibble of the third mask byte is kept, so bits 20 and up never reach
            // the array. For example, 0x00FF1234 packs as 34 12 0F 00.
            ByteArray[13] = (byte)((ADCChannelMask >> 16) & 0x0F);

            // Masking with 0x00 makes the top mask byte always zero, whatever ADCChannelMask
            // holds.
            ByteArray[14] = (byte)((ADCChannelMask >> 24) & 0x00);
        }

        /// <summary>
        /// Loads from a byte array, used to update the member variables
        /// when this information is given by the TM160
        /// </summary>
        /// <param name="ByteArray"></param>
        /// <returns></returns>
        public override bool FromByteArray(byte[] ByteArray)
        {
            // Shorter input is rejected with no field changed. Longer input is accepted and its
            // extra bytes are ignored.
            if (ByteArray.Length < 15)
                return false;

            int Index = 0;

            // Low byte first. Assigning the byte clears any earlier high bits before the high byte
            // is ORed in.
            ChannelID = ByteArray[Index++];
            ChannelID |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            // Any nonzero byte counts as true, but ToByteArray only ever writes 1 or 0.
            bInvertResults = (ByteArray[Index++] == 0) ? false : true;

            PatternIndex = ByteArray[Index++];
            PatternIndex |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            ElectrodeIndex = ByteArray[Index++];
            ElectrodeIndex |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            OffsetIndex = ByteArray[Index++];
            OffsetIndex |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            MeasResultIndex = ByteArray[Index++];
            MeasResultIndex |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            ADCChannelMask = ByteArray[Index++];
            ADCChannelMask |= (UInt32)((ByteArray[Index++] << 8) & 0xFF00);
            // The read-back keeps the same bit range as ToByteArray, so a mask with bits above 19
            // set comes back with only bits 0-19.
            ADCChannelMask |= (UInt32)((ByteArray[Index++] << 16) & 0xF0000);
            ADCChannelMask |= (UInt32)((UInt32)(ByteArray[Index++] << 24) & 0x0);

            return true;
        }

    }
}
