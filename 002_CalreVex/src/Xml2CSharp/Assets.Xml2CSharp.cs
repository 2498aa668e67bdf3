/*
 * Classes that XmlSerializer maps onto a balance document: a root element holding LevelData, an
 * areal element with integer x and y attributes, and CarryChips with four integer attributes.
 * ConveyorStepData carries no XML mapping and sorts by id.
 */
using System.Xml.Serialization;
using Sirenix.Serialization;
using UnityEngine;

namespace Xml2CSharp
{
    [XmlRoot(ElementName = "root")]
    public class BalanceRoot
    {
        [XmlElement(ElementName = "LevelData")]
        public LevelData LevelData { get; set; }
    }

    [System.Serializable]
    [XmlRoot(ElementName = "areal")]
    public class Areal
    {
        /// <summary>
        /// Marked for both Odin serialization and XML, so X and Y persist through either path.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName = "x")]
        public int X { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName = "y")]
        public int Y { get; set; }
    }

    [XmlRoot(ElementName = "CarryChips")]
    public class CarryChips
    {
        [XmlAttribute(AttributeName = "chance")]
        public int Chance { get; set; }
        
        [XmlAttribute(AttributeName = "max")]
        public int Max { get; set; }
        
        [XmlAttribute(AttributeName = "total")]
        public int Total { get; set; }
        
        [XmlAttribute(AttributeName = "maxnotspawn")]
        public int Maxnotspawn { get; set; }
    }

    public class ConveyorStepData : System.IComparable<ConveyorStepData>
    {
        public int id;
        public Vector2Int pos;

        /// <summary>
        /// Orders by id only and ignores pos. A null other counts as smaller, so nulls come first
        /// in an ascending sort.
        /// </summary>
        public int CompareTo(ConveyorStepData other)
        {
            if (other == null)
            {
                return 1;
            }
            else
            {
                return this.id.CompareTo(other.id);
            }
        }
    }
}
