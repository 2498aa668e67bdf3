/*
 * Implements a lawn mower block that fills up with chips and then clears a line in the direction
 * it faces. ReceiveChip counts each chip at once. When the charge runs out, it queues the mower in
 * ReadyActivateLawnMoverList and drops it from its colour's entry in LawnMoverDict.
 * FinishReceiveChip, called later once per chip, raises the water sprite, and
 * IsReceivingChipFinished tells when both counts agree. DoCleanTotalLine clears the mower's own
 * slot, waits a second and clears the line. Update then drives the mower off before it returns to
 * the pool.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class LawnMover : Block, System.IComparable<LawnMover>
{
    /// <summary>
    /// Full size of the water sprite; its height grows from 0 to 0.69 in equal steps.
    /// </summary>
    private Vector2 sodaWaterFulllSize = new Vector2(0.68f, 0.69f);
    private Vector2 sodaWaterCurSize;
    
    /// <summary>
    /// sodaWaterFulllSize.y / totalBreakTime
    /// </summary>
    private float perChipWaterY;
    
    [SerializeField] private Animator animator;
    [SerializeField] private SpriteRenderer sodaWater;
    [SerializeField] private SpriteRenderer tires;
    [SerializeField] private SpriteRenderer nap;
    [SerializeField] private Transform waterTrans;
    
    public int CurBreakTime => curBreakTime;

    //Lawmover vẫn đang trong giai đoạn finish reicve chip trả qua finish cho phép controller tiến hành lawn mover
    private int realBreakTime;

    [SerializeField] private AudioClip fullWaterSound;
    [SerializeField] private AudioClip runSound;

    //Lawnmover's direction
    private SwipeDirection direction;


    /// <summary>
    /// Set by DoCleanTotalLine; Update moves the mower only while this is true.
    /// </summary>
    private bool isMoving = false;
    private float movingTime;

    private void Update()
    {
        if (!isMoving) return;
        
        // Moves 15 units per second along transform.up; after more than 2 s of travel the mower
        // stops and returns to the pool.
        transform.position += transform.up * 15f * Time.deltaTime;
        movingTime += Time.deltaTime;
        if (movingTime > 2f)
        {
            isMoving = false;
            Destroy();
        }
    }

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        totalBreakTime = Info.lawnMoverData.ActivationCharge;          
        // Example: an ActivationCharge of 3 gives steps of 0.23.
        perChipWaterY = sodaWaterFulllSize.y / totalBreakTime;
        
        sodaWaterCurSize = sodaWaterFulllSize;
        sodaWaterCurSize.y = 0;
        sodaWater.size = sodaWaterCurSize;
        curBreakTime = totalBreakTime;

        realBreakTime = totalBreakTime;
        // Rotated by OrientDegree minus 90 so that transform.up faces the orientation. An
        // OrientDegree of 0 gives -90, so up points along +x, matching ToRight. The water
        // transform is held at zero world rotation.
        transform.rotation = Quaternion.Euler(0,0,Info.lawnMoverData.OrientDegree - 90);
        waterTrans.rotation = Quaternion.Euler(0,0,0);
        

        if (Info.lawnMoverData.OrientDegree == 0)
        {
            direction = SwipeDirection.ToRight;
        }
        else if (Info.lawnMoverData.OrientDegree == 90)
        {
            direction = SwipeDirection.ToTop;
        }
        else if (Info.lawnMoverData.OrientDegree == 180)
        {
            direction = SwipeDirection.ToLeft;
        }
        else if (Info.lawnMoverData.OrientDegree == 270)
        {
            direction = SwipeDirection.ToBottom;
        }
        else
        {
            // Orientations other than 0, 90, 180 and 270 fall back to ToTop.
            direction = SwipeDirection.ToTop;
        }
    }
    
    /// <summary>
    /// Ordinary hits do nothing; the count changes only through ReceiveChip.
    /// </summary>
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        return curBreakTime;
    }
    
    /// <summary>
    /// Lowers the logical count at once, before any chip animation; the water only rises in
    /// FinishReceiveChip.
    /// </summary>
    public void ReceiveChip()
    {
        curBreakTime -= 1;

        if (curBreakTime <= 0)
        {
            SoundController.Instance.PlayOneShot(fullWaterSound);
           
            // ReadyActivateLawnMoverList is static and shared by all mowers.
            LawnMoverController.ReadyActivateLawnMoverList.Add(this);
            GameController.Instance.LawnMoverController.LawnMoverDict[(byte)Info.color].Remove(this);
        }
        else DoBreakAnimation();
    }
    
    public System.Collections.IEnumerator DoCleanTotalLine()
    {
        SoundController.Instance.PlayOneShot(runSound);
        animator.SetTrigger(AnimatorParameters.Die);

        //Remove self block
        if (Slot != null)
        {
            Slot.InnerBlock.Remove(this);
        }

        //Clean slots
        if (Slot.InnerChip != null)
        {
            // Simple, enemy and special chips are destroyed with target counting; chips of other
            // categories are left in place.
            switch (Slot.InnerChip.GetChipCategory())
            {
                case ChipCategory.SimpleChip:
                case ChipCategory.Enemy:
                    Slot.InnerChip.Destroy(true, false, true);
                    break;
                case ChipCategory.SpeicialChip:
                    Slot.InnerChip.Destroy(true, false, true);
                    break;
                default:
                    break;
            }
        }

        if (Slot.InnerBlock != null && Slot.InnerBlock.Count > 0)
        {
            for (int i = 0; i < Slot.InnerBlock.Count; i++)
            {
                Slot.InnerBlock[i].Destroy(true, false, true);
            }
        }
        
        if (Slot.GroundBlock != null)
        {
            Slot.GroundBlock.Destroy(true, false, true);
        }
        
        // The line is cleared one second after the mower's own slot, starting from its slot, along
        // direction and with the LawnMover cause.
        yield return WaitUtils.Wait1Sec;
        GameController.Instance.LineClearer.ClearLine(Slot.Col, Slot.Row, direction, SlotBreakCause.LawnMover);
        
        isMoving = true;
        movingTime = 0;
    }
    
    public override void DoBreakAnimation()
    {
        
    }
    
    /// <summary>
    /// Returns straight to the pool without running base.Destroy.
    /// </summary>
    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        GameController.Instance.Pooler.DestroyItem(this);
    }

    //Use for animation of lawnerMover(sodawater, reset scale)
    public void FinishReceiveChip()
    {
        // Called once for each chip that arrived; realBreakTime trails curBreakTime until every
        // call has been made. The water tweens up one step over 0.5 s.
        PlayBreakSound();
        realBreakTime -= 1;
       
        sodaWaterCurSize.y += perChipWaterY;
        
        DOTween.To(() => sodaWater.size, x =>sodaWater.size = x , sodaWaterCurSize, .5f);
    }

    /// <summary>
    /// Example: with a charge of 3 and two chips received, curBreakTime is 1 and realBreakTime is
    /// 3, so this stays false until two FinishReceiveChip calls have run.
    /// </summary>
    public bool IsReceivingChipFinished()
    {
        return realBreakTime == curBreakTime;
    }
    
    /// <summary>
    /// Higher rows sort first, and on the same row the lower column comes first. A null other
    /// compares as smaller.
    /// </summary>
    public int CompareTo(LawnMover other)
    {
        if (other == null) return 1;
        
        int result = other.Slot.Row.CompareTo(Slot.Row);

        if (result == 0)
        {
            result = Slot.Col.CompareTo(other.Slot.Col);
        }

        return result;
    }
    
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        sodaWater.DOFade(0,disappearTime);
        tires.DOFade(0,disappearTime);
        nap.DOFade(0,disappearTime);
    }
    
    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        // The tires and nap renderers follow the base block into the tutorial sorting layer.
        tires.sortingLayerID = (int)SortingLayersID.TutorialLayerID;
        nap.sortingLayerID = (int)SortingLayersID.TutorialLayerID;
    }
    
    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        tires.sortingLayerID = (int)SortingLayersID.NormalLayerID;
        nap.sortingLayerID = (int)SortingLayersID.NormalLayerID;
    }
}
