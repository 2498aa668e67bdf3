/*
 * Per-level balance values such as move and time limits, rewards, difficulty flags and displayed
 * boosts, read from levelBalance attributes. Editing any of them in the Odin inspector calls
 * OnChangeValue, which raises a ValueChangeCallback through EventManager. The copy constructor
 * duplicates every property into an independent instance.
 */
using System;
using System.Xml.Serialization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace Xml2CSharp
{
    [XmlRoot(ElementName = "levelBalance")]
    public class LevelBalance
    {
        /// <summary>
        /// The XML name TO_LIGHTNING_ENOUGH fills ToLightingEnough, because the AttributeName
        /// string, not the property name, must match the file.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName="TO_LIGHTNING_ENOUGH")] 
        [OnValueChanged("OnChangeValue")]
        public int ToLightingEnough { get; set; }
        
        /// <summary>
        /// Every property repeats OnValueChanged("OnChangeValue"); the string must name the private
        /// method below, and a new property without it raises no change event.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName="cellColorSeed")] 
        [OnValueChanged("OnChangeValue")]
        public int CellColorSeed { get; set; }
        
        /// <summary>
        /// The three displayed boosts are strings, null when their attribute is absent.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName="displayedBoost1")]  
        [OnValueChanged("OnChangeValue")]
        public string DisplayedBoost1 { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="displayedBoost2")] 
        [OnValueChanged("OnChangeValue")]
        public string DisplayedBoost2 { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="displayedBoost3")] 
        [OnValueChanged("OnChangeValue")]
        public string DisplayedBoost3 { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="freeMovesOrTime_EndChance")] 
        [OnValueChanged("OnChangeValue")]
        public int FreeMovesOrTime_EndChance { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="freeMovesOrTime_ExtraSeconds")] 
        [OnValueChanged("OnChangeValue")]
        public int FreeMovesOrTime_ExtraSeconds { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="freeMovesOrTime_StartChance")] 
        [OnValueChanged("OnChangeValue")]
        public int FreeMovesOrTime_StartChance { get; set; }
        
        /// <summary>
        /// IsHard and IsSuperHard are separate flags, and nothing here stops both from being true.
        /// </summary>
        [OdinSerialize]
        [XmlAttribute(AttributeName="isHard")] 
        [OnValueChanged("OnChangeValue")]
        public bool IsHard { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="isSuperHard")] 
        [OnValueChanged("OnChangeValue")]
        public bool IsSuperHard { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="levelId")] 
        [OnValueChanged("OnChangeValue")]
        public string LevelId { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="levelReward")] 
        [OnValueChanged("OnChangeValue")]
        public int LevelReward { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="levelRewardDollar")] 
        [OnValueChanged("OnChangeValue")]
        public int LevelRewardDollar { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="movesLimit")] 
        [OnValueChanged("OnChangeValue")]
        public int MovesLimit { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="timeLimit")] 
        [OnValueChanged("OnChangeValue")]
        public int TimeLimit { get; set; }
        
        [OdinSerialize]
        [XmlAttribute(AttributeName="version")] 
        [OnValueChanged("OnChangeValue")]
        public string Version { get; set; }

        /// <summary>
        /// Invoked by Odin after an inspector edit; each call raises one new ValueChangeCallback,
        /// so EventManager.Instance must exist at that time.
        /// </summary>
        private void OnChangeValue()
        {
            EventManager.Instance.Raise(new ValueChangeCallback());
        }

        /// <summary>
        /// Needed because the copy constructor removes the implicit default one, and XmlSerializer
        /// requires a public parameterless constructor.
        /// </summary>
        public LevelBalance()
        {
        }

        /// <summary>
        /// Copies all sixteen properties one by one, so a property added to the class must also be
        /// added here or copies lose it. Passing null throws a NullReferenceException on the first
        /// read.
        /// </summary>
        public LevelBalance(LevelBalance other)
        {
            ToLightingEnough = other.ToLightingEnough;
            CellColorSeed = other.CellColorSeed;
            DisplayedBoost1 = other.DisplayedBoost1;
            DisplayedBoost2 = other.DisplayedBoost2;
            DisplayedBoost3 = other.DisplayedBoost3;
            FreeMovesOrTime_EndChance = other.FreeMovesOrTime_EndChance;
            FreeMovesOrTime_ExtraSeconds = other.FreeMovesOrTime_ExtraSeconds;
            FreeMovesOrTime_StartChance = other.FreeMovesOrTime_StartChance;
            IsHard = other.IsHard;
            IsSuperHard = other.IsSuperHard;
            LevelId = other.LevelId;
            LevelReward = other.LevelReward;
            LevelRewardDollar = other.LevelRewardDollar;
            MovesLimit = other.MovesLimit;
            TimeLimit = other.TimeLimit;
            Version = other.Version;
        }
    }
}
