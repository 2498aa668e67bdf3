/*
 * One chip entry of a ChipSet: a chip number and its probability, both read as integer XML
 * attributes.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "chip")]
    public class Chip
    {
        [OdinSerialize]
        [XmlAttribute(AttributeName = "number")]
        public int Number { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "probability")]
        public int Probability { get; set; }
    }
}
