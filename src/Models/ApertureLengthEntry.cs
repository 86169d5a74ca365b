/*
 * Holds one aperture-length option as two byte fields plus display text, all written as XML
 * attributes. The constructor derives the text from the bytes, and Equals compares all three
 * properties.
 */
using System.Xml.Serialization;

namespace Models
{
    public class ApertureLengthEntry : System.IEquatable<ApertureLengthEntry>
    {
        public ApertureLengthEntry() { }

        public ApertureLengthEntry(byte awm, byte awc)
        {
            AWM = awm;
            AWC = awc;

            if ((AWM == 0) && (AWC == 0))
                Value = "Open";
            else
                Value = ((awc << awm)).ToString();
        }

        [XmlAttribute]
        public byte AWM { get; set; }

        [XmlAttribute]
        public byte AWC { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        public bool Equals(ApertureLengthEntry other)
        {
            return this.AWM == other.AWM &&
                this.AWC == other.AWC &&
                this.Value == other.Value;
        }
    }
}
