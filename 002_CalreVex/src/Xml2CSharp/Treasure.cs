/*
 * One treasure entry: x, y and type come from integer attributes, while repeated areal child
 * elements fill the Areal list in document order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="treasure")]
    public class Treasure {
        [OdinSerialize]
        [XmlElement(ElementName="areal")]
        public List<Areal> Areal { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="x")]
        public int X { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="y")]
        public int Y { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="type")]
        public int Type { get; set; }
    }
}
