/*
 * Holds one global offset option as five register bytes and the signed offset they produce. The
 * constructor derives that offset, and Equals compares the stored fields.
 */
using System.Xml.Serialization;

namespace Models
{
    public class GlobalOffsetEntry : System.IEquatable<GlobalOffsetEntry>
    {
        public GlobalOffsetEntry() {}
        public GlobalOffsetEntry(byte p, byte cm, byte td, byte td_x2, byte cm_x2)
        {
            G_OS_P = p;
            G_OS_CM = cm;
            G_OS_TD = td;
            G_OS_TD_2X = td_x2;
            OS_2X_G = cm_x2;
            // A zero p gives a positive sign and any other p a negative one. A nonzero td_x2 or
            // cm_x2 each doubles the result. For example, p 1, td_x2 1, cm_x2 0, cm 3 and td 5
            // give -1 * 2 * 1 * 3 * 5 = -30.
            Value = (short) ((p == 0 ? 1 : -1) *
                              (td_x2 == 0 ? 1 : 2) *
                              (cm_x2 == 0 ? 1 : 2) *
                              cm * 
                              td);
        }

        [XmlAttribute]
        public byte G_OS_P { get; set; }

        [XmlAttribute]
        public byte G_OS_CM { get; set; }

        [XmlAttribute]
        public byte G_OS_TD { get; set; }

        [XmlAttribute]
        public byte G_OS_TD_2X { get; set; }

        [XmlAttribute]
        public byte OS_2X_G { get; set; }

        [XmlAttribute]
        public short Value { get; set; }

        public bool Equals(GlobalOffsetEntry other)
        {
            return this.G_OS_P == other.G_OS_P &&
                this.G_OS_CM == other.G_OS_CM &&
                this.G_OS_TD == other.G_OS_TD &&
                this.OS_2X_G == other.OS_2X_G &&
                this.Value == other.Value;
        }
    }
}
