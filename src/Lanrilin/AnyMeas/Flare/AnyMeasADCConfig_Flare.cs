using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Flare
{
    [Serializable()]
    public class AnyMeasADCConfig_Flare : AnyMeasType
    {
        /// <summary>
        /// Each field is one byte on the wire, at array index 0-5 in declaration order.
        /// </summary>
        public byte ResetTime { get; set; }         // Total 1 Byte
        public byte ReadTime { get; set; }          // Total 1 Byte
        public byte LatchTime { get; set; }         // Total 1 Byte
        public byte RoundBits { get; set; }         // Total 1 Byte
        public bool SecondOrder { get; set; }       // Total 1 Byte
        public byte TapHalf { get; set; }           // Total 1 Byte

        /// <summary>
        /// Used for Serializing and determining the type of context
        /// </summary>
        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get { return AnyMeasArrayTypes.Flare_ADCConfig; }
        }

        public AnyMeasADCConfig_Flare()
        {

        }

        /// <summary>
        /// Copies the settings field by field, so a new setting must be added here as well as to
        /// both byte methods.
        /// </summary>
        public AnyMeasADCConfig_Flare(AnyMeasADCConfig_Flare ADCConfig)
        {
            ResetTime = ADCConfig.ResetTime;
            ReadTime = ADCConfig.ReadTime;
            LatchTime = ADCConfig.LatchTime;
            RoundBits = ADCConfig.RoundBits;
            SecondOrder = ADCConfig.SecondOrder;
            TapHalf = ADCConfig.TapHalf;
        }

        /// <summary>
        /// Concerts the member variables in this class to a byte array
        /// for communication to TM160.
        /// </summary>
        /// <param name="ByteArray"></param>
        public override void ToByteArray(out byte[] ByteArray)
        {
            // Fixed 6-byte layout: ResetTime, ReadTime, LatchTime, RoundBits, SecondOrder as 0/1,
            // TapHalf.
            ByteArray = new byte[6];

            ByteArray[0] = ResetTime;

            ByteArray[1] = ReadTime;

            ByteArray[2] = LatchTime;

            ByteArray[3] = RoundBits;

            ByteArray[4] = SecondOrder ? (byte)1 : (byte)0;

            ByteArray[5] = TapHalf;
        }

        /// <summary>
        /// Loads from a byte array, used to update the member variables
        /// when this information is given by the TM160
        /// </summary>
        /// <param name="ByteArray"></param>
        /// <returns></returns>
        public override bool FromByteArray(byte[] ByteArray)
        {
            // Shorter input is rejected before any field changes. Extra trailing bytes are
            // ignored.
            if (ByteArray.Length < 6)
                return false;

            int Index = 0;

            ResetTime = ByteArray[Index++];

            ReadTime = ByteArray[Index++];

            LatchTime = ByteArray[Index++];

            RoundBits = ByteArray[Index++];

            // Any nonzero byte reads as true.
            SecondOrder = (ByteArray[Index++] == 0) ? false : true;

            TapHalf = ByteArray[Index++];

            return true;
        }
    }
}
