using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Sirius
{
    /// <summary>
    /// Nine-byte device record: ChannelID, invert flag, ControlIndex, ElectrodeConfigIndex and
    /// MeasResultIndex, all 16-bit values little-endian.
    /// </summary>
    [Serializable]
    public class AnyMeasInfo_Sirius : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        /// <summary>
        /// ChannelID is the channel ID that represents the data streamed for this measurement
        /// </summary>
        public UInt16 ChannelID { get; set; } = 0;

        /// <summary>
        /// Is the resulting data is inverted?
        /// </summary>
        public bool bInvertResults { get; set; } = false;

        /// <summary>
        /// ControlIndex is the index into the sensor's Control setting arrays to use for this measurement
        /// </summary>
        public UInt16 ControlIndex { get; set; } = 0;

        /// <summary>
        /// ElectrodeConfigIndex is the index into the sensor's Electrode Configuration arrays to use for this measurement
        /// </summary>
        public UInt16 ElectrodeConfigIndex { get; set; } = 0;

        /// <summary>
        /// MeasResultIndex is the DSP result index to be used for this measurement.
        /// </summary>
        public UInt16 MeasResultIndex { get; set; } = 0;

        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Sirius_AnyMeasInfo; } }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Field order here must match FromByteArray exactly; reordering shifts every later
            // field on the device.
            ByteArray = new byte[]
            {
                (byte)(ChannelID & 0xff),
                (byte)((ChannelID >> 8) & 0xff),
                (byte)(bInvertResults ? 1 : 0),
                (byte)(ControlIndex & 0xff),
                (byte)((ControlIndex >> 8) & 0xff),
                (byte)(ElectrodeConfigIndex & 0xff),
                (byte)((ElectrodeConfigIndex >> 8) & 0xff),
                (byte)(MeasResultIndex & 0xff),
                (byte)((MeasResultIndex >> 8) & 0xff)
            };
        }

        /// <summary>
        /// De-serializes results from a byte array read from the device into the class.
        /// </summary>
        /// <param name="ByteArray">byte array to read from</param>
        /// <returns>true if successful</returns>
        public override bool FromByteArray(byte[] ByteArray)
        {
            // make sure we have enough data
            if (ByteArray.Length < 9) return false;

            // start an index
            int i = 0;

            // get the ChannelID value
            ChannelID = ByteArray[i++];
            // The mask keeps only the high byte, so 0x34, 0x12 reads back as ChannelID 0x1234.
            ChannelID |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the bInvertResults value
            bInvertResults = (ByteArray[i++] == 0) ? false : true;

            // get the ControlIndex value
            ControlIndex = ByteArray[i++];
            // The high byte is ORed over the low byte read just before, so the two reads must stay
            // in this order.
            ControlIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the ElectrodeConfigIndex value
            ElectrodeConfigIndex = ByteArray[i++];
            // The same low-then-high pairing as ChannelID; bytes 5 and 6 of the record.
            ElectrodeConfigIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the MeasResultIndex value
            MeasResultIndex = ByteArray[i++];
            // The last two bytes, 7 and 8; bytes past index 8 are ignored, so longer arrays still
            // succeed.
            MeasResultIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // return success
            return true;
        }

        #endregion
    }
}
