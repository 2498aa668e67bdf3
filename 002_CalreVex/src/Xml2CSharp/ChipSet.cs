/*
 * Lists a level's chip entries; each repeated chip child element becomes one item in the Chip
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "ChipSet")]
    public class ChipSet
    {
        [OdinSerialize]
        [XmlElement(ElementName = "chip")]
        public List<Chip> Chip { get; set; }
    }
}
