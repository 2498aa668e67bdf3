/*
 * Describes talk quest lines with sentence text, type, speaking character, left and right
 * character objects with animation names, and a background sprite. ClassifiedTalkQuestInfoData
 * groups these by TalkQuestId.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TalkQuestInfo
{
    public int TalkQuestId;
    public string SentenceText;
    public int Type;
    public int TalkingCharacter;
    public GameObject LeftCharacter;
    public string LeftAnim;
    public GameObject RightCharacter;
    public string RightAnim;
    public Sprite BackgroundImg;
}

public class TalkQuestInfoData : ScriptableObject
{
    public List<TalkQuestInfo> talkQuestInfos = new List<TalkQuestInfo>();
}
