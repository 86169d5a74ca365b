/*
 * Holds one channel-offset multiplier as three XML-attribute bytes and their product. The
 * constructor computes the product, and Equals compares all four properties.
 */
using System.Xml.Serialization;

namespace Models
{
    public class ChannelOffsetMultiplierEntry : System.IEquatable<ChannelOffsetMultiplierEntry>
    {
        public ChannelOffsetMultiplierEntry() { }
        public ChannelOffsetMultiplierEntry(byte td_2x, byte cm_2x, byte cm)
        {
            TD_2X = td_2x;
            CM_2X = cm_2x;
            CM = cm;
            // The byte arguments are promoted to int, so the product does not wrap at 255. Each
            // _2X byte adds one to its factor: td_2x 1, cm_2x 0 and cm 5 give 2 * 1 * 5 = 10.
            Value = (td_2x + 1) * (cm_2x + 1) * cm;
        }

        [XmlAttribute]
        public byte TD_2X { get; set; }

        [XmlAttribute]
        public byte CM_2X { get; set; }

        [XmlAttribute]
        public byte CM { get; set; }

        [XmlAttribute]
        public int Value { get; set; }

        public bool Equals(ChannelOffsetMultiplierEntry other)
        {
            return this.TD_2X == other.TD_2X &&
                this.CM_2X == other.CM_2X &&
                this.CM == other.CM && 
                this.Value == other.Value;
        }
    }
}
