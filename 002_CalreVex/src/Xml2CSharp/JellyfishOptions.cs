/*
 * Four integer jellyfish settings for a level, each read from a snake_case attribute.
 * Reborn_moves_count reads re_born_moves_count, and any missing attribute leaves its value 0.
 */
using System;
using System.Xml.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName="JellyfishOptions")]
    public class JellyfishOptions {
        [XmlAttribute(AttributeName="born_moves_count")]
        public int Born_moves_count { get; set; }
        
        [XmlAttribute(AttributeName="re_born_moves_count")]
        public int Reborn_moves_count { get; set; }
        
        [XmlAttribute(AttributeName="squid_level_target")]
        public int Squid_level_target { get; set; }
        
        [XmlAttribute(AttributeName="max_on_field")]
        public int Max_on_field { get; set; }
    }
}
