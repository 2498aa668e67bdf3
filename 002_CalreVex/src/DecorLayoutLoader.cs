/*
 * Holds the scene references and prefabs for laying out rooms and slots, and runs in edit mode
 * too.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class DecorLayoutLoader : MonoBehaviour
{
    /// <summary>
    /// These data fields are private and lack SerializeField, so Unity neither serializes them nor
    /// shows this header.
    /// </summary>
    [Header("Data")]
    RoomInfoData roomData;
    DecorSlotInfoData decorSlotData;
    RoomDecorSlotInfoData roomDecorSlotData;
    ClassifiedDecorItemInfoData decorItemData;

    [Header("Game Object")]
    [SerializeField]
    private DecorationController decorationController;
    [SerializeField]
    private Transform grid;
    [SerializeField]
    private DecorationRoom roomPrefab;
    [SerializeField]
    private DecorationSlot slotPrefab;
    [SerializeField]
    private DecorationStairSlot stairSlotPrefab;
    [SerializeField]
    private Sprite roomSpriteMaskBG;
}
