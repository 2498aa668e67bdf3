/*
 * Content of one level: child elements for ivy, the chip set, collect pairs, jellyfish, bonus and
 * trash chips, treasures and mowers. It also holds the grid as a list of Line rows, plus
 * attributes for coin falling times and the background. An element missing from the XML leaves its
 * property null, so readers check before use.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "Level")]
    public class Level
    {
        [OdinSerialize]
        [XmlElement(ElementName = "Ivy")]
        public Ivy Ivy { get; set; }

        [XmlElement(ElementName = "ChipSet")] 
        public ChipSet ChipSet { get; set; }

        [XmlElement(ElementName = "CarryChips")] 
        public CarryChips CarryChips { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "CollectChip1")]
        public CollectChip1 CollectChip1 { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "Plague")]
        public Plague Plague { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "CollectChip2")]
        public CollectChip2 CollectChip2 { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "JellyfishOptions")]
        public JellyfishOptions JellyfishOptions { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "HelpBonusChips")]
        public HelpBonusChips HelpBonusChips { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "Treasures")]
        public Treasures Treasures { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "LawnMowers")]
        public LawnMowers LawnMowers { get; set; }

        [OdinSerialize]
        [XmlElement(ElementName = "TrashChips")]
        public TrashChips TrashChips { get; set; }

        /// <summary>
        /// Repeated Line elements are collected in document order into this list, and each holds
        /// its own Cell list.
        /// </summary>
        [OdinSerialize]
        [XmlElement(ElementName = "Line")] 
        public List<Line> Line { get; set; }

        /// <summary>
        /// Coin falling times are float attributes; an absent one reads as 0.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName = "silverCoinFallingTime")]
        public float SilverCoinFallingTime { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName = "goldCoinFallingTime")]
        public float GoldCoinFallingTime { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "background")]
        public string Background { get; set; }
    }
}
