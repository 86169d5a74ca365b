using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Comet
{
    [Serializable()]
    public class AnyMeasInfo_Comet : AnyMeasType
    {
        public UInt16 ChannelID { get; set; }              // Total 2 bytes
        public bool bInvertResults { get; set; }            // Total 1 byte
        public byte ElectrodeConfigIndex { get; set; }      // 1 byte
        public byte ADCConfigIndex { get; set; }
        public byte MeasResultIndex { get; set; }
        public UInt16 ADCChannelMask { get; set; }



        /// <summary>
        /// Used for Serializing and determining the type of context
        /// </summary>
        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get { return AnyMeasArrayTypes.Comet_AnyMeasInfo; }
        }

        /// <summary>
        /// Concerts the member variables in this class to a byte array
        /// for communication to TM160.
        /// </summary>
        /// <param name="ByteArray"></param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Fixed 8-byte layout: ChannelID LE 0-1, invert flag 2, ElectrodeConfigIndex 3,
            // ADCConfigIndex 4, MeasResultIndex 5, ADCChannelMask LE 6-7.
            ByteArray = new byte[8];    // 8 bytes are required to represent every byte in this
            // structure.  If that changes, this should also.


            ByteArray[0] = (byte)((ChannelID >> 0) & 0xFF);

            ByteArray[1] = (byte)((ChannelID >> 8) & 0xFF);

            ByteArray[2] = (byte)(bInvertResults ? 1 : 0);

            ByteArray[3] = ElectrodeConfigIndex;

            ByteArray[4] = ADCConfigIndex;

            ByteArray[5] = MeasResultIndex;

            ByteArray[6] = (byte)((ADCChannelMask >> 0) & 0xFF);

            ByteArray[7] = (byte)((ADCChannelMask >> 8) & 0xFF);
        }

        /// <summary>
        /// Loads from a byte array, used to update the member variables
        /// when this information is given by the TM160
        /// </summary>
        /// <param name="ByteArray"></param>
        /// <returns></returns>
        public override bool FromByteArray(byte[] ByteArray)
        {
            // Shorter input is rejected with no field changed. Extra bytes are ignored.
            if (ByteArray.Length < 8)
                return false;

            int Index = 0;

            ChannelID = ByteArray[Index++];
            ChannelID |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            // Any nonzero byte reads as true.
            bInvertResults = (ByteArray[Index++] == 0) ? false : true;

            ElectrodeConfigIndex = ByteArray[Index++];
            ADCConfigIndex = ByteArray[Index++];
            MeasResultIndex = ByteArray[Index++];

            // Low byte first. Assigning it clears the old high byte before the OR.
            ADCChannelMask = ByteArray[Index++];
            ADCChannelMask |= (UInt16)((ByteArray[Index++] << 8) & 0xFF00);

            return true;
        }
    }
}
