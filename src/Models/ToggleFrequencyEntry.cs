/*
 * Holds one toggle-frequency option: two bytes and a frequency, all as XML attributes. Equals
 * compares all three.
 */
using System.Xml.Serialization;

namespace Models
{
    public class ToggleFrequencyEntry : System.IEquatable<ToggleFrequencyEntry>
    {
        public ToggleFrequencyEntry() { }
        /// <summary>
        /// The frequency is stored exactly as given and is not computed from eec or eem, so the
        /// caller keeps the three consistent.
        /// </summary>
        public ToggleFrequencyEntry(byte eec, byte eem, double frequency)
        {
            EEC = eec;
            EEM = eem;
            Value = frequency;
        }

        [XmlAttribute]
        public byte EEC { get; set; }

        [XmlAttribute]
        public byte EEM { get; set; }

        [XmlAttribute]
        public double Value { get; set; }

        /// <summary>
        /// Value is a double and is compared exactly, so a frequency computed a different way may
        /// not match.
        /// </summary>
        public bool Equals(ToggleFrequencyEntry other)
        {
            return this.EEC == other.EEC &&
                this.EEM == other.EEM &&
                this.Value == other.Value;
        }
    }
}
