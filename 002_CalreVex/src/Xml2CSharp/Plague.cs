/*
 * Memberless class: a Plague element only makes Level.Plague non-null.
 */
using System;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "Plague")]
    public class Plague
    {
        
    }
}
