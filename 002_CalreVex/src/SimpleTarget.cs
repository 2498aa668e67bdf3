/*
 * Shows one level target in the UI: its icon, the count still needed and a tick that fades in on
 * completion. It keeps two counters. The target's own remainingCount is lowered by UpdateQuantity
 * as progress is tallied. A local display count is lowered by UpdateQuantityText, so the shown
 * number can lag behind, and IsAnimationFinish turns true once the two match.
 */
using CalreVex;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
public class SimpleTarget : MonoBehaviour
{
    [SerializeField] private Image chip;
    [SerializeField] private Transform chipPos;
    [SerializeField] private TextMeshProUGUI quantity;
    [SerializeField] private TextMeshProUGUI quantityTotal;
    [SerializeField] private Image completeTick;
    private Target targetInfo;
    private int remainingCount;
    public byte ItemType { get; private set; }
    public byte Type { get; private set; }
    
    /// <summary>
    /// Picks the icon by target Type: 1 and 3 use preview chip sprites, 2 uses block sprites and 4
    /// uses ground sprites, while any other Type keeps the current sprite. Both counters start at
    /// the target's remaining count.
    /// </summary>
    public void SetInfo(Target targetInfo, bool showQuantity = true)
    {
        this.targetInfo = targetInfo;
        if(this.targetInfo.targetInfo.Type == 1)
            chip.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.previewChipSprites[(ChipType)this.targetInfo.targetInfo.Chip];
        else if(this.targetInfo.targetInfo.Type == 2)
            chip.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.blockSprites[(BlockType)this.targetInfo.targetInfo.Chip];
        else if(this.targetInfo.targetInfo.Type == 4)
            chip.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.groundSprites[(GroundType)this.targetInfo.targetInfo.Chip];
        else  if(this.targetInfo.targetInfo.Type == 3)
            chip.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.previewChipSprites[(ChipType)this.targetInfo.targetInfo.Chip];
        this.ItemType = this.targetInfo.targetInfo.Chip;
        this.Type = this.targetInfo.targetInfo.Type;
        quantity.text = targetInfo.remainingCount.ToString();
        remainingCount =  targetInfo.remainingCount;
    }
    

    public Vector3 GetChipPosition()
    {
        return chipPos.position;
    }
    public void ShowQuantity()
    {
        quantity.gameObject.SetActive(true);
    }

    public void UpdateQuantity(int count)
    {
        if(IsFinished())
            return;
        // Clamped at zero, so remaining 2 with count 5 ends at 0, not -3.
        targetInfo.remainingCount -= count;
        targetInfo.remainingCount = targetInfo.remainingCount >= 0 ? targetInfo.remainingCount :  0;
    }

    public void UpdateQuantityText(int count)
    {
        // The display count is clamped the same way. The fade starts only from the call that
        // leaves both counters at zero, so the tick waits for the displayed count as well as the
        // real one.
        if(remainingCount <= 0)
            return;
        remainingCount -= count;
        remainingCount = remainingCount >= 0 ? remainingCount :  0;
        quantity.text = remainingCount.ToString();
        if(IsFinishCountAndAnimation())
        {
            // DOTween fades: after a 1 second delay the number fades out over 1 second while the
            // tick fades in.
            quantity.DOFade(0,1).SetDelay(1);
            completeTick.DOFade(1,1).SetDelay(1);
        }
            
    }
    
    public bool IsFinished()
    {
        return targetInfo.remainingCount <= 0;
    }
    public bool IsFinishCountAndAnimation()
    {
        return (targetInfo.remainingCount <= 0) && (remainingCount <= 0);
    }
    public bool IsAnimationFinish()
    {
        return remainingCount == targetInfo.remainingCount;
    }
    
    public int GetRemainingQuantity()
    {
        return targetInfo.remainingCount;
    }
}
