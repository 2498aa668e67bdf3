/*
 * Maps one Cell element of the level grid XML onto properties, each bound to the XML attribute
 * named in its XmlAttribute. XmlSerializer builds the object with the parameterless constructor
 * and then sets only the attributes present. A constructor default therefore survives for any
 * attribute the file omits; other ints read 0 and bools false. Cells sit in the Cell list of each
 * Line.
 */
using System;
using System.Xml.Serialization;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [Serializable]
    [XmlRoot(ElementName = "Cell")]
    public class Cell
    {
        /// <summary>
        /// Attribute names are matched exactly and case-sensitively, so exists in the file fills
        /// Exists, but Exists would not.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName = "exists")]
        public bool Exists { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "passable")]
        public bool Passable { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "isBornPoint")]
        public bool IsBornPoint { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "tunerGround")]
        public int TunerGround { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "conveyer_idx")]
        public int Conveyer_idx { get; set; }

        [OdinSerialize]
        [XmlAttribute(AttributeName = "conveyer_step")]
        public int Conveyer_step { get; set; }

        /// <summary>
        /// Bound to conveer_is_tile exactly as written; any other spelling in the file leaves this
        /// false.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName = "conveer_is_tile")]
        public bool Conveer_is_tile { get; set; }

        [XmlAttribute(AttributeName = "ice")] 
        public int Ice { get; set; }
        
        /// <summary>
        /// DefaultValue(-1) makes XmlSerializer omit color when writing a value of -1, and the
        /// constructor sets -1 so reading a cell without color also gives -1. For example, color 3
        /// is written and read back as 3, while -1 is dropped and still returns as -1.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName = "color")]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int Color { get; set; }

        [XmlAttribute(AttributeName = "exploidType")]
        public int ExploidType { get; set; }

        /// <summary>
        /// Box, Ground and Stone stay raw strings, null for a cell that lacks the attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "box")]
        public string Box { get; set; }

        [XmlAttribute(AttributeName = "box_level")]
        public int Box_level { get; set; }

        [XmlAttribute(AttributeName = "box_color")]
        public int Box_Color { get; set; }

        [XmlAttribute(AttributeName = "isExitPoint")]
        public bool IsExitPoint { get; set; }

        [XmlAttribute(AttributeName = "locks")]
        public int Locks { get; set; }

        [XmlAttribute(AttributeName = "isWater")]
        public bool IsWater { get; set; }

        [XmlAttribute(AttributeName = "isChipsFountain")]
        public bool isChipsFountain { get; set; }

        [XmlAttribute(AttributeName = "wall_left")]
        public bool WallLeft { get; set; }

        [XmlAttribute(AttributeName = "wall_right")]
        public bool WallRight { get; set; }

        [XmlAttribute(AttributeName = "wall_top")]
        public bool WallTop { get; set; }

        [XmlAttribute(AttributeName = "wall_bottom")]
        public bool WallBottom { get; set; }

        [XmlAttribute(AttributeName = "portal_idx")]
        public int PortalIdx { get; set; }

        [XmlAttribute(AttributeName = "count_fm")]
        public int CountFm { get; set; }

        [XmlAttribute(AttributeName = "ground")]
        public string Ground { get; set; }

        [XmlAttribute(AttributeName = "stone")]
        public string Stone { get; set; }

        [XmlAttribute(AttributeName = "coral")]
        public int Coral { get; set; }

        [XmlAttribute(AttributeName = "isCow")]
        public int IsCow { get; set; }
        
        [XmlAttribute(AttributeName = "climber_color")]
        public int Climber_color { get; set; }
        
        [XmlAttribute(AttributeName = "climber_born_point")]
        public bool Climber_born_point { get; set; }
        
        [XmlAttribute(AttributeName = "climber_plus")]
        public bool Climber_plus { get; set; }

        /// <summary>
        /// An absent help_bonus_color yields -2, a value distinct from an explicit -1 in the file.
        /// </summary>
        [XmlAttribute(AttributeName = "help_bonus_color")]
        public int Help_bonus_color { get; set; }

        [XmlAttribute(AttributeName = "isMole")]
        public bool IsMole { get; set; }

        [XmlAttribute(AttributeName = "moleType")]
        public int MoleType { get; set; }

        /// <summary>
        /// IsHoneyJar reads the XML attribute isBoxWithPlague; it is an int that stays -1 when that
        /// attribute is missing.
        /// </summary>
        [XmlAttribute(AttributeName = "isBoxWithPlague")]
        public int IsHoneyJar { get; set; }

        [XmlAttribute(AttributeName = "ivy")]
        public int Ivy { get; set; }

        [XmlAttribute(AttributeName = "candle_state")]
        public int CandleState { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; these five values are the
        /// fallbacks when their attributes are absent.
        /// </summary>
        public Cell()
        {
            Color = -1;
            IsCow = -1;
            Box_Color = -1;
            Help_bonus_color = -2;
            IsHoneyJar = -1;
        }
    }
}
