/*
 * Empty GameEvent subclass; ItemInfo and LevelSetting each create one instance.
 */
using UnityEngine;


public class ValueChangeCallback : GameEvent { }
