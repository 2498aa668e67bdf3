/*
 * Byte enum for placement: None, Horizontal or Vertical, numbered 0 to 2.
 */
using UnityEngine;

public enum TreasurePlaceDirecton : byte
{
	None,
	Horizontal,
	Vertical,
}
