/*
 * Holds a single string XML attribute named TBD and nothing else.
 */
using System.Xml.Serialization;

namespace Models
{
    public class RampAndDriveEntry
    {
        [XmlAttribute]
        public string TBD { get; set; }
    }
}
