using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Rushmore
{
    /// <summary>
    /// Eleven-byte ADC register record; the two LFSR seeds are 16-bit little-endian, the rest
    /// single bytes.
    /// </summary>
    [Serializable]
    public class AnyMeasADCConfig_Rushmore : AnyMeasType
    {
        #region Public Properties

        /// <summary>
        /// ADTestConfig register
        /// </summary>
        public byte ADTestConfig { get; set; } = 0;

        /// <summary>
        /// ADSpare register
        /// </summary>
        public byte ADSpare { get; set; } = 0;

        /// <summary>
        /// AWControl register
        /// </summary>
        public byte AWControl { get; set; } = 0;

        /// <summary>
        /// ETogControl register
        /// </summary>
        public byte ETogControl { get; set; } = 0;

        /// <summary>
        /// RC_LFSR_Seed register
        /// </summary>
        public UInt16 RC_LFSR_Seed { get; set; } = 0;

        /// <summary>
        /// EF_LFSR_Seed register
        /// </summary>
        public UInt16 EF_LFSR_Seed { get; set; } = 0;

        /// <summary>
        /// ADGain register
        /// </summary>
        public byte ADGain { get; set; } = 0;

        /// <summary>
        /// ADOffset register
        /// </summary>
        public byte ADOffset { get; set; } = 0;

        /// <summary>
        /// ADControl register
        /// </summary>
        public byte ADControl { get; set; } = 0;

        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Rushmore_ADCConfig; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public AnyMeasADCConfig_Rushmore()
            : base()
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="ADCConfig"></param>
        public AnyMeasADCConfig_Rushmore(AnyMeasADCConfig_Rushmore ADCConfig)
        {
            // Copies each register individually, so a new register needs a line here as well.
            ADTestConfig = ADCConfig.ADTestConfig;
            ADSpare = ADCConfig.ADSpare;
            AWControl = ADCConfig.AWControl;
            ETogControl = ADCConfig.ETogControl;
            RC_LFSR_Seed = ADCConfig.RC_LFSR_Seed;
            EF_LFSR_Seed = ADCConfig.EF_LFSR_Seed;
            ADGain = ADCConfig.ADGain;
            ADOffset = ADCConfig.ADOffset;
            ADControl = ADCConfig.ADControl;
        }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Byte order must match FromByteArray: four single bytes, two seeds, then gain, offset
            // and control.
            ByteArray = new byte[]
            {
                ADTestConfig,
                ADSpare,
                AWControl,
                ETogControl,
                (byte)(RC_LFSR_Seed & 0xff),
                (byte)((RC_LFSR_Seed >> 8) & 0xff),
                (byte)(EF_LFSR_Seed & 0xff),
                (byte)((EF_LFSR_Seed >> 8) & 0xff),
                ADGain,
                ADOffset,
                ADControl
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
            if (ByteArray.Length < 11) return false;

            // start an index
            int i = 0;

            // get the ADTestConfig value
            ADTestConfig = ByteArray[i++];

            // get the ADSpare value
            ADSpare = ByteArray[i++];

            // get the AWControl value
            AWControl = ByteArray[i++];

            // get the ETogControl value
            ETogControl = ByteArray[i++];

            // get the RC_LFSR_Seed value
            RC_LFSR_Seed = ByteArray[i++];
            // Seed bytes 4 and 5 combine low then high, so 0xCD, 0xAB gives 0xABCD.
            RC_LFSR_Seed |= (UInt16)((ByteArray[i++] << 8) & 0xff00);

            // get the EF_LFSR_Seed value
            EF_LFSR_Seed = ByteArray[i++];
            // EF seed comes from bytes 6 and 7, after the RC seed.
            EF_LFSR_Seed |= (UInt16)((ByteArray[i++] << 8) & 0xff00);

            // get the ADGain value
            ADGain = ByteArray[i++];

            // get the ADOffset value
            ADOffset = ByteArray[i++];

            // get the ADControl value
            ADControl = ByteArray[i++];

            // return success
            return true;
        }

        #endregion
    }
}
