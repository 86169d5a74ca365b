/*
 * Describes one electrode option for XML serialization: a selector byte, a colour string, a label,
 * a description and two flags. It has no constructor, so it relies on the implicit parameterless
 * one.
 */
using System.Xml.Serialization;

namespace Models
{
    public class ElectrodeTableEntry : System.IEquatable<ElectrodeTableEntry>
    {
        [XmlAttribute]
        public byte ESel3210 { get; set; }

        [XmlAttribute]
        public string RGB { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public bool IsSupported { get; set; }

        [XmlAttribute]
        public bool IsSense { get; set; }

        /// <summary>
        /// The strings are compared with ==, which compares their contents. Two null labels or
        /// descriptions count as equal.
        /// </summary>
        public bool Equals(ElectrodeTableEntry other)
        {
            return this.ESel3210 == other.ESel3210 &&
                this.RGB == other.RGB &&
                this.Label == other.Label &&
                this.Description == other.Description &&
                this.IsSupported == other.IsSupported;
        }
    }
}
