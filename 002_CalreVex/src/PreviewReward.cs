/*
 * Pairs a display string with a sprite for previewing one reward.
 */
using UnityEngine;

public class PreviewReward
{
    public string valueOrName;
    public Sprite sprite;
}
