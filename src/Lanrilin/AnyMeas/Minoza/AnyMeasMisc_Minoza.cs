/*
 * Holds ten small settings, each 1 to 6 bits wide, and packs them into 4 bytes or unpacks them
 * back. The setters mask each value to its width, so any value, however set, fits its slot.
 * ToByteArray and FromByteArray share one bit layout, so a round trip keeps all values.
 */
using System.Xml.Serialization;
namespace Lanrilin.AnyMeas.Minoza
{
    [System.Serializable]
    public class AnyMeasMisc_Minoza : AnyMeasType
    {
        private byte _WFStart = 0;
        private byte _Repeat_Num = 0;
        private byte _FrameTogExt_EN = 0;
        private byte _MaxTogsPerMeas = 0;
        private byte _MaxPhiPerQuantEn = 0;
        private byte _QuantUSR = 0;
        private byte _PhiB4Dec = 0;
        private byte _QuantEnB4Phi = 0;
        private byte _STRONG_HOLD_EN = 0;
        private byte _BUFSEL_G = 0;
        /// <summary>
        /// Widths: WFStart, MaxTogsPerMeas, MaxPhiPerQuantEn, QuantUSR, PhiB4Dec and BUFSEL_G have
        /// 2 bits (0 to 3). Repeat_Num has 6 bits (0 to 63). FrameTogExt_EN, QuantEnB4Phi and
        /// STRONG_HOLD_EN have 1 bit. Extra high bits are dropped without error.
        /// </summary>
        public byte WFStart
        {
            get { return _WFStart; }
            set { _WFStart = (byte)(value & 0x3); }
        }
        public byte Repeat_Num
        {
            get { return _Repeat_Num; }
            set { _Repeat_Num = (byte)(value & 0x3F); }
        }
        public byte FrameTogExt_EN
        {
            get { return _FrameTogExt_EN; }
            set { _FrameTogExt_EN = (byte)(value & 0x1); }
        }
        public byte MaxTogsPerMeas
        {
            get { return _MaxTogsPerMeas; }
            set { _MaxTogsPerMeas = (byte)(value & 0x3); }
        }
        public byte MaxPhiPerQuantEn
        {
            get { return _MaxPhiPerQuantEn; }
            set { _MaxPhiPerQuantEn = (byte)(value & 0x3); }
        }
        public byte QuantUSR
        {
            get { return _QuantUSR; }
            set { _QuantUSR = (byte)(value & 0x3); }
        }
        public byte PhiB4Dec
        {
            get { return _PhiB4Dec; }
            set { _PhiB4Dec = (byte)(value & 0x3); }
        }
        public byte QuantEnB4Phi
        {
            get { return _QuantEnB4Phi; }
            set { _QuantEnB4Phi = (byte)(value & 0x1); }
        }
        public byte STRONG_HOLD_EN
        {
            get { return _STRONG_HOLD_EN; }
            set { _STRONG_HOLD_EN = (byte)(value & 0x1); }
        }
        public byte BUFSEL_G
        {
            get { return _BUFSEL_G; }
            set { _BUFSEL_G = (byte)(value & 0x3); }
        }

        [XmlIgnore()]
        public override AnyMeasArrayTypes ArrayType
        {
            get
            {
                return AnyMeasArrayTypes.Minoza_Misc;
            }
        }

        public AnyMeasMisc_Minoza()
        { }

        /// <summary>
        /// Copies through the setters; a null argument throws on the first read.
        /// </summary>
        public AnyMeasMisc_Minoza(AnyMeasMisc_Minoza MiscConfig)
        {
            this.WFStart = MiscConfig.WFStart;
            this.Repeat_Num = MiscConfig.Repeat_Num;
            this.FrameTogExt_EN = MiscConfig.FrameTogExt_EN;
            this.MaxTogsPerMeas = MiscConfig.MaxTogsPerMeas;
            this.MaxPhiPerQuantEn = MiscConfig.MaxPhiPerQuantEn;
            this.QuantUSR = MiscConfig.QuantUSR;
            this.PhiB4Dec = MiscConfig.PhiB4Dec;
            this.QuantEnB4Phi = MiscConfig.QuantEnB4Phi;
            this.STRONG_HOLD_EN = MiscConfig.STRONG_HOLD_EN;
            this.BUFSEL_G = MiscConfig.BUFSEL_G;
        }

        /// <summary>
        /// Bits not assigned here are written as 0: bits 2-3 and 6-7 of byte 0, bits 2-5 of byte 1,
        /// and bits 5-7 of byte 2.
        /// </summary>
        public override void ToByteArray(out byte[] ByteArray)
        {
            ByteArray = new byte[4];
            // Example: BUFSEL_G=2, STRONG_HOLD_EN=1 and QuantEnB4Phi=1 give 0x02 | 0x10 | 0x20 =
            // 0x32.
            ByteArray[0] = (byte)((BUFSEL_G & 0x3) | ((STRONG_HOLD_EN << 4) & 0x10) | ((QuantEnB4Phi << 5) & 0x20));
            ByteArray[1] = (byte)((PhiB4Dec & 0x3) | ((QuantUSR << 6) & 0xC0));
            ByteArray[2] = (byte)((MaxPhiPerQuantEn & 0x3) | ((MaxTogsPerMeas << 2) & 0xC) | ((FrameTogExt_EN << 4) & 0x10));
            // Example: Repeat_Num=10 and WFStart=3 give 0x0A | 0xC0 = 0xCA.
            ByteArray[3] = (byte)((Repeat_Num & 0x3F) | ((WFStart << 6) & 0xC0));
        }

        /// <summary>
        /// Fewer than 4 bytes returns false with nothing changed. Unassigned bits and bytes after
        /// index 3 are ignored.
        /// </summary>
        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray.Length < 4)
                return false;
            int i = 0;
            // i advances on the last field read from each byte, so fields sharing a byte all read
            // the same byte.
            BUFSEL_G = (byte)(ByteArray[i] & 0x3);
            STRONG_HOLD_EN = (byte)((ByteArray[i] >> 4) & 0x1);
            QuantEnB4Phi = (byte)((ByteArray[i++] >> 5) & 0x1);
            PhiB4Dec = (byte)(ByteArray[i] & 0x3);
            QuantUSR = (byte)((ByteArray[i++] >> 6) & 0x3);
            MaxPhiPerQuantEn = (byte)(ByteArray[i] & 0x3);
            MaxTogsPerMeas = (byte)((ByteArray[i] >> 2) & 0x3);
            FrameTogExt_EN = (byte)((ByteArray[i++] >> 4) & 0x1);
            Repeat_Num = (byte)(ByteArray[i] & 0x3F);
            WFStart = (byte)((ByteArray[i++] >> 6) & 0x3);
            return true;
        }
    }
}
