/*
 * Ivy settings of a level: one destroy flag, false when the attribute is absent.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="Ivy")]
    public class Ivy {
        [OdinSerialize]
        [XmlAttribute(AttributeName="destroy")]
        public bool Destroy { get; set; }
    }
}
