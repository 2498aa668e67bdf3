/*
 * Sets the room's background sprite from the shared room data when the room starts.
 * ShowCompleteRoomEffect plays a sound, a firework above the room and a blink over every slot in
 * DecorSlotDict, then waits five seconds. DeltaPosition gives half the renderer's height as an
 * upward offset.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class DecorationRoom : SerializedMonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _renderer;
    [SerializeField]
    private BoxCollider2D _collider;
    [SerializeField]
    private AudioClip completedSound;

    [SerializeField, HideInInspector]
    public int posX;
    [SerializeField, HideInInspector]
    public int posY;
    [SerializeField, HideInInspector]
    public int id;
    public List<DecorationSlot> lockSlots;
    [SerializeField]
    private int roomIndex;

    [OdinSerialize]
    public Dictionary<int, DecorationSlot> DecorSlotDict { get; set; }

    private void Start()
    {
        // roomIndex counts from 1: a roomIndex of 1 reads roomInfos[0], so 0, or a value past the
        // list's length, throws.
        _renderer.sprite = GameManager.Instance.RoomData.roomInfos[roomIndex - 1].BackgroundImage;
    }

    public IEnumerator ShowCompleteRoomEffect()
    {
        Singleton<SoundController>.Instance.PlayOneShot(completedSound);
        GameObject decorEff = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.PaperFirework, transform.position + new Vector3(0f, 9f, 0f));
        // Euler(0, 0, -180) turns the firework upside down around the z axis.
        decorEff.transform.rotation = Quaternion.Euler(0f, 0f, -180f);

        foreach (KeyValuePair<int, DecorationSlot> item in DecorSlotDict)
        {
            GameObject completeEffect = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.DecorFinishBlink, item.Value.transform.position + new Vector3(0f, 3f, 0f));
            completeEffect.GetComponent<SmokeEffect>().SetSize(item.Value.SlotTypeInfo.Width, item.Value.SlotTypeInfo.Height, 1f);
        }
        // A caller that yields on this coroutine resumes only after this wait.
        yield return WaitUtils.Wait5Secs;

    }

    public Vector3 DeltaPosition { get { return new Vector3(0f, _renderer.size.y / 2f, 0f); } }
}
