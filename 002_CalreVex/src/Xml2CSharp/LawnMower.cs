/*
 * One lawn mower entry: x and y, a color, an activation charge and an orientation in degrees, all
 * integer attributes. Several of these fill the LawnMowers list.
 */
using System;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="LawnMower")]
    public class LawnMower {
        [XmlAttribute(AttributeName="x")]
        public int X { get; set; }
        
        [XmlAttribute(AttributeName="y")]
        public int Y { get; set; }
        
        [XmlAttribute(AttributeName="color")]
        public int Color { get; set; }
        
        [XmlAttribute(AttributeName="activationCharge")]
        public int ActivationCharge { get; set; }
        
        [XmlAttribute(AttributeName="orientDegrees")]
        public int OrientDegrees { get; set; }
    }
}
