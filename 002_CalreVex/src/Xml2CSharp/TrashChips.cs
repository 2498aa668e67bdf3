/*
 * Trash chip settings: chance, max and level integers read from lowercase attributes of the same
 * names, each 0 if missing.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="TrashChips")]
    public class TrashChips {
        [OdinSerialize]
        [XmlAttribute(AttributeName="chance")]
        public int Chance { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="max")]
        public int Max { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="level")]
        public int Level { get; set; }
    }
}
