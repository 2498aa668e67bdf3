/*
 * Same shape as CollectChip1 for the second pair, with attribute names ending in 2 so both can sit
 * under Level.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="CollectChip2")]
    public class CollectChip2 {
        [OdinSerialize]
        [XmlAttribute(AttributeName="CollectChipColor2")]
        public int CollectChipColor2 { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="CollectChipCount2")]
        public int CollectChipCount2 { get; set; }
    }
}
