using System;
using System.Xml.Serialization;

namespace Models
{
    /// <summary>
    /// One channel offset row in sign-magnitude form, built from a signed value.
    /// </summary>
    public class ChannelOffsetEntry : IEquatable<ChannelOffsetEntry>
    {
        public ChannelOffsetEntry() { }
        public ChannelOffsetEntry(sbyte value)
        {
            // P stays 0 for zero and positive values.
            if (value < 0) P = 1;
            TD = (byte) Math.Abs((int)value);
            Value = value;
        }

        // D_SIGN - The sign bit in Q2B1.1's sign-magnitude format.
        // Calling this 'P' to match the AnyMeasDesc.xml INI
        [XmlAttribute]
        public byte P { get; set; }

        // D_MAG - The magnitude bit in Q2B1.1's sign-magnitude format.
        // Calling this 'TD' to match the AnyMeasDesc.xml INI
        [XmlAttribute]
        public byte TD { get; set; }

        [XmlAttribute]
        public sbyte Value { get; set; }

        public bool Equals(ChannelOffsetEntry other)
        {
            return this.P == other.P &&
                this.TD == other.TD &&
                this.Value == other.Value;
        }
    }
}
