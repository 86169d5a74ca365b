using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Sirius
{
    /// <summary>
    /// Twelve-byte device record holding three 32-bit control registers, each written least
    /// significant byte first.
    /// </summary>
    [Serializable]
    public class AnyMeasControlSettings_Sirius : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        /// <summary>
        /// Ctrl0 register
        /// </summary>
        public UInt32 ctrl0 { get; set; } = 0;

        /// <summary>
        /// Ctrl1 register
        /// </summary>
        public UInt32 ctrl1 { get; set; } = 0;

        /// <summary>
        /// Ctrl2 register
        /// </summary>
        public UInt32 ctrl2 { get; set; } = 0;

        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Sirius_ControlSettings; } }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Register order ctrl0, ctrl1, ctrl2 must match FromByteArray; each register takes
            // four consecutive bytes.
            ByteArray = new byte[]
            {
                (byte)(ctrl0 & 0xff),
                (byte)((ctrl0 >> 8) & 0xff),
                (byte)((ctrl0 >> 16) & 0xff),
                (byte)((ctrl0 >> 24) & 0xff),
                
                (byte)(ctrl1 & 0xff),
                (byte)((ctrl1 >> 8) & 0xff),
                (byte)((ctrl1 >> 16) & 0xff),
                (byte)((ctrl1 >> 24) & 0xff),

                (byte)(ctrl2 & 0xff),
                (byte)((ctrl2 >> 8) & 0xff),
                (byte)((ctrl2 >> 16) & 0xff),
                (byte)((ctrl2 >> 24) & 0xff),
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
            if (ByteArray.Length < 12) return false;

            // start an index
            int i = 0;

            // get the ctrl0 value
            ctrl0 = ByteArray[i++];
            // Each shifted byte is masked into its own lane before ORing, so bytes 0x78, 0x56,
            // 0x34, 0x12 give 0x12345678.
            ctrl0 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            ctrl0 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            // The mask keeps the top byte after the int shift; the cast to UInt32 then restores a
            // value above 0x7FFFFFFF.
            ctrl0 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the ctrl1 value
            ctrl1 = ByteArray[i++];
            // ctrl1 occupies bytes 4 to 7 with the same little-endian assembly.
            ctrl1 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            ctrl1 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            ctrl1 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the ctrl2 value
            ctrl2 = ByteArray[i++];
            // ctrl2 occupies bytes 8 to 11; anything beyond byte 11 is ignored.
            ctrl2 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            ctrl2 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            ctrl2 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // return success
            return true;
        }

        #endregion
    }
}
