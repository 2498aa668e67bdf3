/*
 * Wraps the Treasures element; each treasure child, lowercase in the XML, becomes one Treasure in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="Treasures")]
    public class Treasures {
        [OdinSerialize]
        [XmlElement(ElementName="treasure")]
        public List<Treasure> Treasure { get; set; }
    }
}
