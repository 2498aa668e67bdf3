/*
 * Wraps the LawnMowers element; each LawnMower child becomes one entry in the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="LawnMowers")]
    public class LawnMowers {
        [XmlElement(ElementName="LawnMower")]
        public List<LawnMower> LawnMower { get; set; }
    }
}
