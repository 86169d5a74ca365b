using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Rushmore
{
    /// <summary>
    /// Electrode wiring for up to 32 electrodes, one bit per electrode in each of three 32-bit
    /// masks.
    /// </summary>
    [Serializable]
    public class AnyMeasElectrodeConfig_Rushmore : AnyMeasType
    {
        /// <summary>
        /// Written to the device in the order SenseEn, ESel1, ESel0, which is not the declaration
        /// order.
        /// </summary>
        public UInt32 SenseEn { get; set; } = 0;
        public UInt32 ESel1 { get; set; } = 0;
        public UInt32 ESel0 { get; set; } = 0;

        /// <summary>
        /// Bit positions run from 0 to MaxElectrodes minus 1 in every mask.
        /// </summary>
        [XmlIgnore]
        public const  uint MaxElectrodes = 32;

        [XmlIgnore]
        public const uint MaxSenses = 4;

        #region Electrode Mode Enumeration 
        /// <summary>
        /// Values map to bits as SenseEn*4 + ESel1*2 + ESel0, so Sense2 is SenseEn=1, ESel1=1,
        /// ESel0=0.
        /// </summary>
        public enum RushmoreElectrodeModes
        {
            Ground = 0,
            Tristate = 1,
            DriveP = 2,
            DriveN = 3,
            Sense0 = 4,
            Sense1 = 5,
            Sense2 = 6, 
            Sense3 = 7
        };
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Rushmore_ElectrodeConfig; } }

        /// <summary>
        /// Gets the electrode configuration as a string
        /// </summary>
        public string ElectrodeConfigString
        {
            // Gives the short per-electrode form, highest electrode first.
            get { return ToString(); }
            // The empty setter lets XML serialization include the property; assigned values are
            // discarded.
            set { } //readonly
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AnyMeasElectrodeConfig_Rushmore()
            : base()
        {
            SenseEn = ESel0 = ESel1 = 0;
        }

        /// <summary>
        /// Gets a human-readable version of the current settings
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // An empty format selects the short per-electrode form.
            return (ToString(""));
        }

        /// <summary>
        /// Gets a human-readable version of the current settings given the specified format
        /// </summary>
        /// <param name="format">"ToString specifier</param>
        /// <returns>the string representation of the parameter values</returns>
        public string ToString(string format)
        {
            // start our string
            StringBuilder sb = new StringBuilder();

            // what type of string?
            switch (format.Trim().ToUpperInvariant())
            {
                                // long form
                case "VALUES":
                    // Long form prints each mask as eight hex digits.
                    sb.AppendFormat(
                        "SenseEn: {0}  ESel0: {1}  ESel1: {2}", 
                        SenseEn.ToString("X8"),  
                        ESel0.ToString("X8"),  
                        ESel1.ToString("X8")
                        );
                                        break;

                // short form
                default:
                    // loop through all possible entries 
                    for (int i = (int)MaxElectrodes - 1; i >= 0; i--)
                    {
                        // convert it and add to string
                        if ((SenseEn & (1 << i)) != 0)
                        {
                            // Sensing electrodes print their sense number 0 to 3 from ESel1 and
                            // ESel0.
                            if ((ESel1 & (1 << i)) == 0)
                                sb.Append(((ESel0 & (1 << i)) == 0) ? "0" : "1");
                            else
                                sb.Append(((ESel0 & (1 << i)) == 0) ? "2" : "3");
                        }
                        else
                        {
                            // Other electrodes print '-' ground, 'T' tristate, 'P' DriveP, 'N'
                            // DriveN, matching the mode enumeration.
                            if ((ESel1 & (1 << i)) == 0)
                                sb.Append(((ESel0 & (1 << i)) == 0) ? "-" : "T");
                            else
                                sb.Append(((ESel0 & (1 << i)) == 0) ? "P" : "N");
                        }
                    }

                    // end switch
                    break;   
            }

            // return result
            return sb.ToString();
        }

        /// <summary>
        /// Serializes this class to a byte array used for writing to the device.
        /// </summary>
        /// <param name="ByteArray">Output byte array</param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Byte order is SenseEn, ESel1, ESel0, four bytes each little-endian; FromByteArray
            // reads the same order.
            ByteArray = new byte[]
            {
                (byte)(SenseEn & 0xff),
                (byte)((SenseEn >> 8) & 0xff),
                (byte)((SenseEn >> 16) & 0xff),
                (byte)((SenseEn >> 24) & 0xff),

                (byte)(ESel1 & 0xff),
                (byte)((ESel1 >> 8) & 0xff),
                (byte)((ESel1 >> 16) & 0xff),
                (byte)((ESel1 >> 24) & 0xff),

                (byte)(ESel0 & 0xff),
                (byte)((ESel0 >> 8) & 0xff),
                (byte)((ESel0 >> 16) & 0xff),
                (byte)((ESel0 >> 24) & 0xff),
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

            // get the SenseEn value
            SenseEn = ByteArray[i++];
            // Each byte is masked to its lane, so 0xFF, 0x00, 0x00, 0x00 gives SenseEn 0x000000FF.
            SenseEn |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            SenseEn |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            SenseEn |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the ESel1 value
            ESel1 = ByteArray[i++];
            // ESel1 is read from bytes 4 to 7, before ESel0.
            ESel1 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            ESel1 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            ESel1 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // get the ESel0 value
            ESel0 = ByteArray[i++];
            // ESel0 is read from bytes 8 to 11.
            ESel0 |= (UInt32)((ByteArray[i++] << 8) & 0xFF00);
            ESel0 |= (UInt32)((ByteArray[i++] << 16) & 0xFF0000);
            ESel0 |= (UInt32)((ByteArray[i++] << 24) & 0xFF000000);

            // return success
            return true;
        }
        #endregion
    }
}
