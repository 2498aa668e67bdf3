/*
 * Index of all levels: each levelBalance child becomes one LevelBalance in order, alongside the
 * levels version string and the maxBetaLevel and maxLevel integers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [XmlRoot(ElementName = "LevelData")]
    public class LevelData
    {
        [XmlElement(ElementName = "levelBalance")]
        public List<LevelBalance> LevelBalance { get; set; }

        [XmlAttribute(AttributeName = "levels_version")]
        public string Levels_version { get; set; }
        
        [XmlAttribute(AttributeName = "maxBetaLevel")]
        public int MaxBetaLevel { get; set; }
        
        [XmlAttribute(AttributeName = "maxLevel")]
        public int MaxLevel { get; set; }
    }
}
