/*
 * Describes one waveform option for XML serialization: a start byte, a multiplier, an offset, a
 * name and a support flag. Equals compares all five.
 */
using System.Xml.Serialization;

namespace Models
{
    /// <summary>
    /// No constructor is declared, so the implicit parameterless one serves XmlSerializer.
    /// </summary>
    public class WaveformEntry : System.IEquatable<WaveformEntry>
    {
        [XmlAttribute]
        public byte WFStart { get; set; }

        [XmlAttribute]
        public int Multiplier { get; set; }

        [XmlAttribute]
        public int Offset { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool IsSupported { get; set; }

        public bool Equals(WaveformEntry other)
        {
            return this.WFStart == other.WFStart && 
                this.Multiplier == other.Multiplier && 
                this.Offset == other.Offset && 
                this.Name == other.Name &&
                this.IsSupported == other.IsSupported;
        }
    }

}
