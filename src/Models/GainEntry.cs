/*
 * Holds one gain option as four register bytes, the resulting ratio and an impedance name, all as
 * XML attributes. ToString gives a short label for display, and Equals compares every property.
 */
using System.Xml.Serialization;

namespace Models
{
    public class GainEntry : System.IEquatable<GainEntry>
    {
        public GainEntry() { }
        /// <summary>
        /// Dividing mult by div, then by csx_sel, then by sdm_range gives the ratio. For example,
        /// 8, 2, 2, 1 give 2.0. The float cast makes every step floating point, so 3 / 2 gives 1.5
        /// rather than 1.
        /// </summary>
        public GainEntry(byte mult, byte div, byte csx_sel, byte sdm_range)
        {
            CC2_GR_MULT = mult;
            CC2_GR_DIV = div;
            CSx_SEL_G = csx_sel;
            SDM_RANGE = sdm_range;
            // Any zero divisor gives infinity or NaN.
            Value = (float)mult / div / csx_sel / sdm_range;
        }

        [XmlAttribute]
        public byte CC2_GR_MULT { get; set; }

        [XmlAttribute]
        public byte CC2_GR_DIV { get; set; }

        [XmlAttribute]
        public byte CSx_SEL_G { get; set; }

        [XmlAttribute]
        public byte SDM_RANGE { get; set; }

        [XmlAttribute]
        public float Value { get; set; }

        [XmlAttribute]
        public string Impedance { get; set; }

        /// <summary>
        /// Only "Low", "Medium" and "High" map to a letter. Any other Impedance, including null,
        /// leaves the letter empty.
        /// </summary>
        public override string ToString()
        {
            var abbreviation = "";
            switch (Impedance)
            {
                case "Low":
                    abbreviation = "L";
                    break;
                case "Medium":
                    abbreviation = "M";
                    break;
                case "High":
                    abbreviation = "H";
                    break;
            }

            // The format 0.## keeps at most two decimals and drops trailing zeros. A value of 1.5
            // with "High" gives "~1.5, H", and 2.0 with "Low" gives "~2, L".
            return $"~{Value:0.##}, {abbreviation}";
        }

        /// <summary>
        /// Value is a float and is compared exactly.
        /// </summary>
        public bool Equals(GainEntry other)
        {
            return this.CC2_GR_MULT == other.CC2_GR_MULT && 
                this.CC2_GR_DIV == other.CC2_GR_DIV && 
                this.CSx_SEL_G == other.CSx_SEL_G &&
                this.SDM_RANGE == other.SDM_RANGE && 
                this.Value == other.Value && 
                this.Impedance == other.Impedance;
        } 
    }
}
