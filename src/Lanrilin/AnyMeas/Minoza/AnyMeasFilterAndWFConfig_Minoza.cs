/*
 * Holds filter and waveform settings and converts them to and from a 17-byte little-endian form.
 * The three 16-bit values and two 32-bit values are stored at full width. The three start
 * addresses are masked to 6 bits by their setters, including when FromByteArray writes them. Both
 * conversions use the same field order, so a round trip keeps every value.
 */
using System;
using System.Xml.Serialization;
namespace Lanrilin.AnyMeas.Minoza
{
    [System.Serializable]
    public class AnyMeasFilterAndWFConfig_Minoza : AnyMeasType
    {
        /// <summary>
        /// Start address backing fields, kept to 0 to 63 by their setters.
        /// </summary>
        private byte _MeasWFStartAddress1 = 0;
        private byte _MeasWFStartAddress2 = 0;
        private byte _MeasWFStartAddress3 = 0;
        /// <summary>
        /// These auto-properties apply no masking; every bit is kept and packed.
        /// </summary>
        public UInt16 DecimationFilterConfig { get; set; }
        public UInt16 ACCStart { get; set; }
        public UInt16 DecFilterStart { get; set; }
        public UInt32 ADCMeasConfig { get; set; }
        public UInt32 WFConfig { get; set; }
        /// <summary>
        /// The mask drops the top two bits; for example, 0xC5 stores 0x05.
        /// </summary>
        public byte MeasWFStartAddress1
        {
            get { return _MeasWFStartAddress1; }
            set { _MeasWFStartAddress1 = (byte)(value & 0x3F); }
        }
        public byte MeasWFStartAddress2
        {
            get { return _MeasWFStartAddress2; }
            set { _MeasWFStartAddress2 = (byte)(value & 0x3F); }
        }
        public byte MeasWFStartAddress3
        {
            get { return _MeasWFStartAddress3; }
            set { _MeasWFStartAddress3 = (byte)(value & 0x3F); }
        }

        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get
            {
                return AnyMeasArrayTypes.Minoza_FilterWFConfig;
            }
        }

        public AnyMeasFilterAndWFConfig_Minoza()
        { }

        public AnyMeasFilterAndWFConfig_Minoza(AnyMeasFilterAndWFConfig_Minoza Config)
        {
            this.DecimationFilterConfig = Config.DecimationFilterConfig;
            this.ACCStart = Config.ACCStart;
            this.DecFilterStart = Config.DecFilterStart;
            this.ADCMeasConfig = Config.ADCMeasConfig;
            this.WFConfig = Config.WFConfig;
            this.MeasWFStartAddress1 = Config.MeasWFStartAddress1;
            this.MeasWFStartAddress2 = Config.MeasWFStartAddress2;
            this.MeasWFStartAddress3 = Config.MeasWFStartAddress3;
        }

        /// <summary>
        /// Field order is Decimation, ACCStart, DecFilterStart (two bytes each), then ADCMeasConfig
        /// and WFConfig (four bytes each), then one byte per address. Every multi-byte value is
        /// written low byte first.
        /// </summary>
        public override void ToByteArray(out byte[] ByteArray)
        {
            ByteArray = new byte[17];
            // Example: 0x1234 is written as 0x34 then 0x12.
            ByteArray[0] = (byte)(DecimationFilterConfig & 0xFF);
            ByteArray[1] = (byte)((DecimationFilterConfig >> 8) & 0xFF);

            ByteArray[2] = (byte)(ACCStart & 0xFF);
            ByteArray[3] = (byte)((ACCStart >> 8) & 0xFF);

            ByteArray[4] = (byte)(DecFilterStart & 0xFF);
            ByteArray[5] = (byte)((DecFilterStart >> 8) & 0xFF);

            ByteArray[6] = (byte)(ADCMeasConfig & 0xFF);
            ByteArray[7] = (byte)((ADCMeasConfig >> 8) & 0xFF);
            ByteArray[8] = (byte)((ADCMeasConfig >> 16) & 0xFF);
            ByteArray[9] = (byte)((ADCMeasConfig >> 24) & 0xFF);

            ByteArray[10] = (byte)(WFConfig & 0xFF);
            ByteArray[11] = (byte)((WFConfig >> 8) & 0xFF);
            ByteArray[12] = (byte)((WFConfig >> 16) & 0xFF);
            ByteArray[13] = (byte)((WFConfig >> 24) & 0xFF);

            ByteArray[14] = MeasWFStartAddress1;
            ByteArray[15] = MeasWFStartAddress2;
            ByteArray[16] = MeasWFStartAddress3;
        }

        public override bool FromByteArray(byte[] ByteArray)
        {
            // Fewer than 17 bytes returns false with nothing changed; extra bytes are ignored.
            if (ByteArray.Length < 17)
                return false;
            int i = 0;
            // C# evaluates operands left to right, so the first i++ reads the low byte and the
            // second reads the high byte, matching ToByteArray.
            DecimationFilterConfig = (UInt16)(ByteArray[i++] + (ByteArray[i++] << 8));
            ACCStart = (UInt16)(ByteArray[i++] + (ByteArray[i++] << 8));
            DecFilterStart = (UInt16)(ByteArray[i++] + (ByteArray[i++] << 8));
            // The top byte is cast to UInt32 before shifting, so a byte of 0x80 or more shifts
            // into bit 31 as an unsigned value rather than a negative int.
            ADCMeasConfig = (UInt32)(ByteArray[i++] + (ByteArray[i++] << 8) + (ByteArray[i++] << 16)) + ((UInt32)ByteArray[i++] << 24);
            WFConfig = (UInt32)(ByteArray[i++] + (ByteArray[i++] << 8) + (ByteArray[i++] << 16)) + ((UInt32)ByteArray[i++] << 24);
            // These go through the masking setters, so a stored byte such as 0xC5 is read back as
            // 0x05.
            MeasWFStartAddress1 = ByteArray[i++];
            MeasWFStartAddress2 = ByteArray[i++];
            MeasWFStartAddress3 = ByteArray[i++];
            return true;
        }
    }
}
