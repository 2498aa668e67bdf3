/*
 * Holds the first collect-chip pair of a level, a color and a count, read from CollectChipColor1
 * and CollectChipCount1 attributes.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "CollectChip1")]
    public class CollectChip1
    {
        [OdinSerialize]
        [XmlAttribute(AttributeName = "CollectChipColor1")] 
        public int CollectChipColor1 { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "CollectChipCount1")] 
        public int CollectChipCount1 { get; set; }
    }
}
