using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Rushmore
{
    /// <summary>
    /// Ten-byte device record: four 16-bit little-endian values around an invert flag, closed by a
    /// four-bit channel mask.
    /// </summary>
    [Serializable]
    public class AnyMeasInfo_Rushmore : AnyMeasType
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
        /// ElectrodeConfigIndex is the index into the sensor's Electrode Configuration arrays to use for this measurement
        /// </summary>
        public UInt16 ElectrodeConfigIndex { get; set; } = 0;

        /// <summary>
        /// ADCConfigIndex is the index into the sensor's ADC Configuration arrays to use for this measurement
        /// </summary>
        public UInt16 ADCConfigIndex { get; set; } = 0;


        /// <summary>
        /// MeasResultIndex is the DSP result index to be used for this measurement.
        /// </summary>
        public UInt16 MeasResultIndex { get; set; } = 0;


        /// <summary>
        /// Which channels to convert for this measurement.
        /// </summary>
        public byte ADCChannelMask { get; set; } = 0;

        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Rushmore_AnyMeasInfo; } }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // The trailing mask byte keeps only the low four bits, so a mask of 0xFF is written as
            // 0x0F.
            ByteArray = new byte[]
            {
                (byte)(ChannelID & 0xff),
                (byte)((ChannelID >> 8) & 0xff),
                (byte)(bInvertResults ? 1 : 0),
                (byte)(ElectrodeConfigIndex & 0xff),
                (byte)((ElectrodeConfigIndex >> 8) & 0xff),
                (byte)(ADCConfigIndex & 0xff),
                (byte)((ADCConfigIndex >> 8) & 0xff),
                (byte)(MeasResultIndex & 0xff),
                (byte)((MeasResultIndex >> 8) & 0xff),
                (byte)(ADCChannelMask & 0x0f)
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
            if (ByteArray.Length < 10) return false;

            // start an index
            int i = 0;

            // get the ChannelID value
            ChannelID = ByteArray[i++];
            // High byte masked to bits 8 to 15 and ORed over the low byte just read.
            ChannelID |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the bInvertResults value
            bInvertResults = (ByteArray[i++] == 0) ? false : true;

            // get the ElectrodeConfigIndex value
            ElectrodeConfigIndex = ByteArray[i++];
            // ElectrodeConfigIndex sits in bytes 3 and 4, before ADCConfigIndex, unlike the field
            // order on other chips.
            ElectrodeConfigIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the ADCConfigIndex value
            ADCConfigIndex = ByteArray[i++];
            // ADCConfigIndex comes from bytes 5 and 6.
            ADCConfigIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the MeasResultIndex value
            MeasResultIndex = ByteArray[i++];
            // MeasResultIndex comes from bytes 7 and 8.
            MeasResultIndex |= (UInt16)((ByteArray[i++] << 8) & 0xFF00);

            // get the ADCChannelMask value
            ADCChannelMask = (byte)(ByteArray[i++] & 0x0f);

            // return success
            return true;
        }

        #endregion
    }
}
