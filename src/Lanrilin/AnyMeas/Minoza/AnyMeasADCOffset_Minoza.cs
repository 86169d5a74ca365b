/*
 * Holds per-channel offset settings for sixteen channels, each a 1-bit P value and a 3-bit TD
 * value, plus two 4-bit CM values. It converts them to and from a 9-byte packed form. Every write,
 * whether from code, the copy constructor, XML deserialization or FromByteArray, goes through a
 * property setter that masks the value to its field width. ToByteArray and FromByteArray use the
 * same bit layout, so packing and then unpacking gives back the same values. ArrayType reports
 * which packed layout an instance carries.
 */
using System.Xml.Serialization;
namespace Lanrilin.AnyMeas.Minoza
{
    [System.Serializable]
    public class AnyMeasADCOffset_Minoza : AnyMeasType
    {
        /// <summary>
        /// Backing stores for the thirty-two channel values and the two CM values. They start at 0
        /// and are written only through the setters below, so each always holds no more than its
        /// masked width.
        /// </summary>
        private byte _CH_OS_P0 = 0;
        private byte _CH_OS_TD0 = 0;
        private byte _CH_OS_P1 = 0;
        private byte _CH_OS_TD1 = 0;
        private byte _CH_OS_P2 = 0;
        private byte _CH_OS_TD2 = 0;
        private byte _CH_OS_P3 = 0;
        private byte _CH_OS_TD3 = 0;
        private byte _CH_OS_P4 = 0;
        private byte _CH_OS_TD4 = 0;
        private byte _CH_OS_P5 = 0;
        private byte _CH_OS_TD5 = 0;
        private byte _CH_OS_P6 = 0;
        private byte _CH_OS_TD6 = 0;
        private byte _CH_OS_P7 = 0;
        private byte _CH_OS_TD7 = 0;
        private byte _CH_OS_P8 = 0;
        private byte _CH_OS_TD8 = 0;
        private byte _CH_OS_P9 = 0;
        private byte _CH_OS_TD9 = 0;
        private byte _CH_OS_P10 = 0;
        private byte _CH_OS_TD10 = 0;
        private byte _CH_OS_P11 = 0;
        private byte _CH_OS_TD11 = 0;
        private byte _CH_OS_P12 = 0;
        private byte _CH_OS_TD12 = 0;
        private byte _CH_OS_P13 = 0;
        private byte _CH_OS_TD13 = 0;
        private byte _CH_OS_P14 = 0;
        private byte _CH_OS_TD14 = 0;
        private byte _CH_OS_P15 = 0;
        private byte _CH_OS_TD15 = 0;
        private byte _G_OS_CM = 0;
        private byte _CH_OS_CM = 0;
        /// <summary>
        /// Each P setter keeps only bit 0, so the stored value is 0 or 1. Setting 3 stores 1, and
        /// setting 2 stores 0, with no error raised.
        /// </summary>
        public byte CH_OS_P0
        {
            get { return _CH_OS_P0; }
            set { _CH_OS_P0 = (byte)(value & 0x1); }
        }
        /// <summary>
        /// Each TD setter keeps the low three bits, giving a range of 0 to 7. For example, setting
        /// 9 stores 1 (9 &amp; 0x7), so values that are too large wrap instead of being rejected.
        /// </summary>
        public byte CH_OS_TD0
        {
            get { return _CH_OS_TD0; }
            set { _CH_OS_TD0 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P1
        {
            get { return _CH_OS_P1; }
            set { _CH_OS_P1 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD1
        {
            get { return _CH_OS_TD1; }
            set { _CH_OS_TD1 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P2
        {
            get { return _CH_OS_P2; }
            set { _CH_OS_P2 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD2
        {
            get { return _CH_OS_TD2; }
            set { _CH_OS_TD2 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P3
        {
            get { return _CH_OS_P3; }
            set { _CH_OS_P3 = (byte)(value & 0x1);}
        }
        public byte CH_OS_TD3
        {
            get { return _CH_OS_TD3; }
            set { _CH_OS_TD3 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P4
        {
            get { return _CH_OS_P4; }
            set { _CH_OS_P4 = (byte)(value & 0x1);}
        }
        public byte CH_OS_TD4
        {
            get { return _CH_OS_TD4; }
            set { _CH_OS_TD4 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P5
        {
            get { return _CH_OS_P5; }
            set { _CH_OS_P5 = (byte)(value & 0x1);}
        }
        public byte CH_OS_TD5
        {
            get { return _CH_OS_TD5; }
            set { _CH_OS_TD5 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P6
        {
            get { return _CH_OS_P6; }
            set { _CH_OS_P6 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD6
        {
            get { return _CH_OS_TD6; }
            set { _CH_OS_TD6 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P7
        {
            get { return _CH_OS_P7; }
            set { _CH_OS_P7 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD7
        {
            get { return _CH_OS_TD7; }
            set { _CH_OS_TD7 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P8
        {
            get { return _CH_OS_P8; }
            set { _CH_OS_P8 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD8
        {
            get { return _CH_OS_TD8; }
            set { _CH_OS_TD8 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P9
        {
            get { return _CH_OS_P9; }
            set { _CH_OS_P9 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD9
        {
            get { return _CH_OS_TD9; }
            set { _CH_OS_TD9 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P10
        {
            get { return _CH_OS_P10; }
            set { _CH_OS_P10 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD10
        {
            get { return _CH_OS_TD10; }
            set { _CH_OS_TD10 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P11
        {
            get { return _CH_OS_P11; }
            set { _CH_OS_P11 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD11
        {
            get { return _CH_OS_TD11; }
            set { _CH_OS_TD11 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P12
        {
            get { return _CH_OS_P12; }
            set { _CH_OS_P12 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD12
        {
            get { return _CH_OS_TD12; }
            set { _CH_OS_TD12 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P13
        {
            get { return _CH_OS_P13; }
            set { _CH_OS_P13 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD13
        {
            get { return _CH_OS_TD13; }
            set { _CH_OS_TD13 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P14
        {
            get { return _CH_OS_P14; }
            set { _CH_OS_P14 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD14
        {
            get { return _CH_OS_TD14; }
            set { _CH_OS_TD14 = (byte)(value & 0x7); }
        }
        public byte CH_OS_P15
        {
            get { return _CH_OS_P15; }
            set { _CH_OS_P15 = (byte)(value & 0x1); }
        }
        public byte CH_OS_TD15
        {
            get { return _CH_OS_TD15; }
            set { _CH_OS_TD15 = (byte)(value & 0x7); }
        }
        /// <summary>
        /// Both CM values keep the low four bits, giving a range of 0 to 15; for example, 0x1F
        /// stores 0xF. In the packed form they share byte 8, G_OS_CM in the high nibble and
        /// CH_OS_CM in the low nibble.
        /// </summary>
        public byte G_OS_CM
        {
            get { return _G_OS_CM; }
            set { _G_OS_CM = (byte)(value & 0xF); }
        }
        public byte CH_OS_CM
        {
            get { return _CH_OS_CM; }
            set { _CH_OS_CM = (byte)(value & 0xF); }
        }
        /// <summary>
        /// A fixed tag naming this packed layout. XmlIgnore keeps it out of XML output, so only the
        /// channel and CM values are serialized.
        /// </summary>
        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get
            {
                return AnyMeasArrayTypes.Minoza_ADCOffset;
            }
        }

        /// <summary>
        /// Leaves every value at 0. XmlSerializer also needs this public parameterless constructor
        /// to rebuild instances.
        /// </summary>
        public AnyMeasADCOffset_Minoza()
        { }

        /// <summary>
        /// Copies each value through its setter, so the copy keeps the source's masked values. A
        /// null argument throws on the first property read.
        /// </summary>
        public AnyMeasADCOffset_Minoza(AnyMeasADCOffset_Minoza ADCOffsets)
        {
            this.CH_OS_P0 = ADCOffsets.CH_OS_P0;
            this.CH_OS_TD0 = ADCOffsets.CH_OS_TD0;
            this.CH_OS_P1 = ADCOffsets.CH_OS_P1;
            this.CH_OS_TD1 = ADCOffsets.CH_OS_TD1;
            this.CH_OS_P2 = ADCOffsets.CH_OS_P2;
            this.CH_OS_TD2 = ADCOffsets.CH_OS_TD2;
            this.CH_OS_P3 = ADCOffsets.CH_OS_P3;
            this.CH_OS_TD3 = ADCOffsets.CH_OS_TD3;
            this.CH_OS_P4 = ADCOffsets.CH_OS_P4;
            this.CH_OS_TD4 = ADCOffsets.CH_OS_TD4;
            this.CH_OS_P5 = ADCOffsets.CH_OS_P5;
            this.CH_OS_TD5 = ADCOffsets.CH_OS_TD5;
            this.CH_OS_P6 = ADCOffsets.CH_OS_P6;
            this.CH_OS_TD6 = ADCOffsets.CH_OS_TD6;
            this.CH_OS_P7 = ADCOffsets.CH_OS_P7;
            this.CH_OS_TD7 = ADCOffsets.CH_OS_TD7;
            this.CH_OS_P8 = ADCOffsets.CH_OS_P8;
            this.CH_OS_TD8 = ADCOffsets.CH_OS_TD8;
            this.CH_OS_P9 = ADCOffsets.CH_OS_P9;
            this.CH_OS_TD9 = ADCOffsets.CH_OS_TD9;
            this.CH_OS_P10 = ADCOffsets.CH_OS_P10;
            this.CH_OS_TD10 = ADCOffsets.CH_OS_TD10;
            this.CH_OS_P11 = ADCOffsets.CH_OS_P11;
            this.CH_OS_TD11 = ADCOffsets.CH_OS_TD11;
            this.CH_OS_P12 = ADCOffsets.CH_OS_P12;
            this.CH_OS_TD12 = ADCOffsets.CH_OS_TD12;
            this.CH_OS_P13 = ADCOffsets.CH_OS_P13;
            this.CH_OS_TD13 = ADCOffsets.CH_OS_TD13;
            this.CH_OS_P14 = ADCOffsets.CH_OS_P14;
            this.CH_OS_TD14 = ADCOffsets.CH_OS_TD14;
            this.CH_OS_P15 = ADCOffsets.CH_OS_P15;
            this.CH_OS_TD15 = ADCOffsets.CH_OS_TD15;
            this.G_OS_CM = ADCOffsets.G_OS_CM;
            this.CH_OS_CM = ADCOffsets.CH_OS_CM;
        }

        /// <summary>
        /// Each of bytes 0 to 7 holds two channels: the odd channel's TD in bits 0-2 and P in bit
        /// 3, and the even channel's TD in bits 4-6 and P in bit 7. Channels run downward, 7/6 to
        /// 1/0 in bytes 0-3 and 15/14 to 9/8 in bytes 4-7. The per-field masks keep each value
        /// inside its own slot.
        /// </summary>
        public override void ToByteArray(out byte[] ByteArray)
        {
            ByteArray = new byte[9];
            // Example: TD7=5 and P7=1 give 0x05 | 0x08, and TD6=2 and P6=0 add 0x20, so the byte
            // is 0x2D.
            ByteArray[0] = (byte)((CH_OS_TD7 & 0x7) | ((CH_OS_P7 << 3) & 0x08) | ((CH_OS_TD6 << 4) & 0x70) | ((CH_OS_P6 << 7) & 0x80));
            ByteArray[1] = (byte)((CH_OS_TD5 & 0x7) | ((CH_OS_P5 << 3) & 0x08) | ((CH_OS_TD4 << 4) & 0x70) | ((CH_OS_P4 << 7) & 0x80));
            ByteArray[2] = (byte)((CH_OS_TD3 & 0x7) | ((CH_OS_P3 << 3) & 0x08) | ((CH_OS_TD2 << 4) & 0x70) | ((CH_OS_P2 << 7) & 0x80));
            ByteArray[3] = (byte)((CH_OS_TD1 & 0x7) | ((CH_OS_P1 << 3) & 0x08) | ((CH_OS_TD0 << 4) & 0x70) | ((CH_OS_P0 << 7) & 0x80));
            // The second half starts again with the highest channel: byte 4 holds 15/14 and byte 7
            // holds 9/8, mirroring bytes 0-3.
            ByteArray[4] = (byte)((CH_OS_TD15 & 0x7) | ((CH_OS_P15 << 3) & 0x08) | ((CH_OS_TD14 << 4) & 0x70) | ((CH_OS_P14 << 7) & 0x80));
            ByteArray[5] = (byte)((CH_OS_TD13 & 0x7) | ((CH_OS_P13 << 3) & 0x08) | ((CH_OS_TD12 << 4) & 0x70) | ((CH_OS_P12 << 7) & 0x80));
            ByteArray[6] = (byte)((CH_OS_TD11 & 0x7) | ((CH_OS_P11 << 3) & 0x08) | ((CH_OS_TD10 << 4) & 0x70) | ((CH_OS_P10 << 7) & 0x80));
            ByteArray[7] = (byte)((CH_OS_TD9 & 0x7) | ((CH_OS_P9 << 3) & 0x08) | ((CH_OS_TD8 << 4) & 0x70) | ((CH_OS_P8 << 7) & 0x80));
            // For example, G_OS_CM=3 and CH_OS_CM=0xA pack to 0x3A.
            ByteArray[8] = (byte)(((G_OS_CM << 4) & 0xF0) | (CH_OS_CM & 0xF));
        }

        /// <summary>
        /// Reverses ToByteArray with the same shifts and masks. It returns false and leaves every
        /// value unchanged when fewer than 9 bytes are given; bytes after index 8 are ignored. A
        /// null array throws when Length is read.
        /// </summary>
        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray.Length < 9)
                return false;
            // i advances only on the fourth read of each byte (the i++ in the P6, P4, ... lines),
            // so all four fields of a pair come from the same byte.
            int i = 0;
            CH_OS_TD7 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P7 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD6 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P6 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD5 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P5 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD4 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P4 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD3 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P3 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD2 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P2 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD1 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P1 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD0 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P0 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD15 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P15 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD14 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P14 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD13 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P13 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD12 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P12 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD11 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P11 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD10 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P10 = (byte)((ByteArray[i++] >> 7) & 0x01);
            CH_OS_TD9 = (byte)(ByteArray[i] & 0x7);
            CH_OS_P9 = (byte)((ByteArray[i] >> 3) & 0x01);
            CH_OS_TD8 = (byte)((ByteArray[i] >> 4) & 0x7);
            CH_OS_P8 = (byte)((ByteArray[i++] >> 7) & 0x01);
            // The last byte splits into nibbles. For example, 0x3A gives G_OS_CM=3 and
            // CH_OS_CM=0xA, the reverse of byte 8 in ToByteArray.
            G_OS_CM = (byte)((ByteArray[i] >> 4) & 0xF);
            CH_OS_CM = (byte)(ByteArray[i++] & 0xF);
            return true;
        }
    }
}
