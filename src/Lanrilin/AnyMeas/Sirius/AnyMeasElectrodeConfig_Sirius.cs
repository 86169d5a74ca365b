using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Sirius
{
    /// <summary>
    /// Sixteen-byte device record of four 32-bit registers in the order Dcr, Ecr0, Ecr1, Gcr, each
    /// little-endian.
    /// </summary>
    [Serializable]
    public class AnyMeasElectrodeConfig_Sirius : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        /// <summary>
        /// Dcr register
        /// </summary>
        public UInt32 Dcr { get; set; } = 0;

        /// <summary>
        /// Ecr0 register
        /// </summary>
        public UInt32 Ecr0 { get; set; } = 0;

        /// <summary>
        /// Ecr1 register
        /// </summary>
        public UInt32 Ecr1 { get; set; } = 0;

        /// <summary>
        /// Gcr register
        /// </summary>
        public UInt32 Gcr { get; set; } = 0;
        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Sirius_ElectrodeConfig; } }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // This byte order must stay in step with FromByteArray; a swap would load one
            // register's value into another.
            ByteArray = new byte[]
            {
                (byte)(Dcr & 0xff),
                (byte)((Dcr >> 8) & 0xff),
                (byte)((Dcr >> 16) & 0xff),
                (byte)((Dcr >> 24) & 0xff),

                (byte)(Ecr0 & 0xff),
                (byte)((Ecr0 >> 8) & 0xff),
                (byte)((Ecr0 >> 16) & 0xff),
                (byte)((Ecr0 >> 24) & 0xff),

                (byte)(Ecr1 & 0xff),
                (byte)((Ecr1 >> 8) & 0xff),
                (byte)((Ecr1 >> 16) & 0xff),
                (byte)((Ecr1 >> 24) & 0xff),

                (byte)(Gcr & 0xff),
                (byte)((Gcr >> 8) & 0xff),
                (byte)((Gcr >> 16) & 0xff),
                (byte)((Gcr >> 24) & 0xff)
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
            if (ByteArray.Length < 16) return false;

            // start an index
            int i = 0;

            // get the Dcr val
            Dcr = ByteArray[i++];
            // Bytes are ORed into the low byte already read, so 0x01, 0x00, 0x00, 0x80 gives
            // 0x80000001.
            Dcr |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            Dcr |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            // The top byte lands in bits 24 to 31; the UInt32 cast keeps the result unsigned.
            Dcr |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the Ecr0 val
            Ecr0 = ByteArray[i++];
            // Ecr0 comes from bytes 4 to 7.
            Ecr0 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            Ecr0 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            Ecr0 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the Ecr1 val
            Ecr1 = ByteArray[i++];
            // Ecr1 comes from bytes 8 to 11.
            Ecr1 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            Ecr1 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            Ecr1 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the Gcr val
            Gcr = ByteArray[i++];
            // Gcr comes from bytes 12 to 15; longer input is accepted and its tail is ignored.
            Gcr |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            Gcr |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            Gcr |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // return success
            return true;
        }

        #endregion
    }
}
