/*
 * Bundles six register selection bytes that describe one mode, together with a descriptive string,
 * as XML attributes. Unlike the neighbouring entry types it does not implement IEquatable.
 */
using System.Xml.Serialization;

namespace Models
{
    public class ModeEntry
    {
        public ModeEntry() { }
        /// <summary>
        /// Each argument is stored unchanged and nothing is derived from the bytes. The caller must
        /// pass Value text that matches the six selections.
        /// </summary>
        public ModeEntry(byte v_com, byte ds_mode, byte vref_high, byte vref_mid, byte vref_low, byte vref_ramp, string value)
        {
            CC2_VCOM_SEL = v_com;
            DS_MODE_SEL = ds_mode;
            CC2_VREF_HIGH_SEL = vref_high;
            CC2_VREF_MID_SEL = vref_mid;
            CC2_VREF_LOW_SEL = vref_low;
            CC2_VREF_RAMP_CNT = vref_ramp;
            Value = value;
        }

        [XmlAttribute]
        public byte CC2_VCOM_SEL { get; set; }

        [XmlAttribute]
        public byte DS_MODE_SEL { get; set; }

        [XmlAttribute]
        public byte CC2_VREF_HIGH_SEL { get; set; }

        [XmlAttribute]
        public byte CC2_VREF_MID_SEL { get; set; }

        [XmlAttribute]
        public byte CC2_VREF_LOW_SEL { get; set; }

        [XmlAttribute]
        public byte CC2_VREF_RAMP_CNT { get; set; }

        [XmlAttribute]  // Note that this is just a helper field to describe the mode
        public string Value { get; set; }
    }
}
