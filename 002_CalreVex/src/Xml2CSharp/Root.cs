/*
 * Document element named root, holding a single Level child.
 */
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [XmlRoot(ElementName = "root")]
    public class Root
    {
        [XmlElement(ElementName = "Level")]
        public Level Level { get; set; }
    }
}
