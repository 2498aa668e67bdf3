/*
 * Chance and max integers for help bonus chips, read from the chance and max attributes.
 */
using System;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "HelpBonusChips")]
    public class HelpBonusChips
    {
        [XmlAttribute(AttributeName = "chance")]
        public int Chance { get; set; }
        
        [XmlAttribute(AttributeName = "max")]
        public int Max { get; set; }
    }
}
