/*
 * One row of the level grid, whose repeated Cell child elements are read in order into the Cell
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        [OdinSerialize]
        [XmlElement(ElementName = "Cell")] public List<Cell> Cell { get; set; }

        public Line()
        {
        }
    }
}
