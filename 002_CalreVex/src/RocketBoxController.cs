/*
 * Turns randomly chosen, freshly generated chips into rocket boxes, up to a configured maximum,
 * and later fires the queued rocket boxes at board targets. FireRockets drains the static
 * WaitingToFireSlots queue and starts one FireRocketBox coroutine per box on the level controller.
 * Each box spawns pooled AutoAimRocketEffect rockets whose targets come from GetTarget, which
 * keeps a per-volley list so no two rockets share a slot. The arrival state (firedRockets, the
 * running-box count and the check flag) is static. FireRockets finishes only once the last box has
 * fired and every rocket reports it is no longer running.
 */
using System.Collections;
using System.Collections.Generic;
using CalreVex;
using UnityEngine;

public class RocketBoxController
{
    private GameController levelController;
    private List<Chip> newGeneratedChip;
    private RocketBoxOption option;
    private List<Slot> destinationSlot;
    /// <summary>
    /// Static because IsAllRocketArrived must be static, since a field initializer such as
    /// waitForRocketArrived cannot reference an instance method. All instances therefore share this
    /// list, the flag and the counter.
    /// </summary>
    private static List<AutoAimRocketEffect> firedRockets;
    /// <summary>
    /// Kept false until the last box has fired, so IsAllRocketArrived cannot succeed while the
    /// rocket list is still being filled.
    /// </summary>
    private static bool isStartCheckRocketArrived = false;
    private static int runningRocketBoxCount = 0;
    /// <summary>
    /// Built once and reused for every volley; it polls IsAllRocketArrived each frame.
    /// </summary>
    private WaitUntil waitForRocketArrived = new WaitUntil(IsAllRocketArrived);
    private WaitForSeconds waitToFireRocket = WaitUtils.Wait0p4Sec;
    private WaitForSeconds waitToNextRocket = WaitUtils.Wait0p25Secs;
    /// <summary>
    /// Rockets launch 0.4 units above the box's position.
    /// </summary>
    private Vector3 rocketStartPosOffset = new Vector3(0, 0.4f, 0);
    public static Queue<RocketBoxChip> WaitingToFireSlots { get; set; }
    
    public RocketBoxController(GameController _levelController , List<Chip> _newGeneratedChip)
    {
        levelController = _levelController;
        option = levelController.Setting.rocketBoxData;
        newGeneratedChip = _newGeneratedChip;
        // Replacing the static queue here discards any boxes queued for a previous controller.
        WaitingToFireSlots = new Queue<RocketBoxChip>(10);
        destinationSlot = new List<Slot>(30);
        firedRockets = new List<AutoAimRocketEffect>(30);
        // Registers the rocket pool so InstantiateEffectGo can supply AutoAimRocket effects in
        // FireRocketBox.
        levelController.Pooler.AddRocketPool();
    }

    public void SetNewRocketBox()
    {
        // A non-positive Max disables rocket boxes entirely.
        if(option.Max <= 0)
            return;
        if(levelController.RocketBoxes.Count >= option.Max)
            return;
        // Each missing box gets one 50% draw, because Range(0,2) returns 0 or 1. For example, Max
        // 3 with 1 box on the board gives two draws, so zero to two new boxes, and a draw may
        // still place nothing if SetRocketBoxToRandomChip returns early.
        int createCount = option.Max - levelController.RocketBoxes.Count;
        for(int i = 0; i < createCount; i++)
        {
            int random = UnityEngine.Random.Range(0,2);
            if(random == 0)
                SetRocketBoxToRandomChip();
        }
    }

    private void SetRocketBoxToRandomChip()
    {
        if(newGeneratedChip.Count <= 0)
            return;
        int totalCount = newGeneratedChip.Count;
        int randomIndex = UnityEngine.Random.Range(0 , totalCount);
        // Loops until a non-topping chip is drawn; returns early if every listed chip is a topping.
        if(!newGeneratedChip.Exists(c => c.GetChipCategory() != ChipCategory.Topping))
            return;
        while(newGeneratedChip[randomIndex].GetChipCategory() == ChipCategory.Topping)
            randomIndex = UnityEngine.Random.Range(0,totalCount);
        Chip chip = newGeneratedChip[randomIndex];
        int color = levelController.GetRandomGeneratableColor();
        // A color of zero or less places no box.
        if(color <= 0)
            return;
        chip.NextItemType = 51;
        chip.NextItemColor = (byte)color;
        Chip newChip = null;
        // The chip is destroyed without animation after its next item type and color are set; a
        // replacement, if any, comes back through newChip.
        chip.DestroyWithoutAnimation(ref newChip,true,true,false,false);
        if(newChip != null)
        {
            ItemGenerator generator =  Singleton<GameController>.Instance.FindGeneratePoint(newChip.DropPath[0]);
            if(generator != null)
            {
                // Inserting before the old chip and then removing it keeps the replacement at the
                // old chip's index in the generator's list.
                generator.ChipList.Insert(generator.ChipList.IndexOf(chip),newChip);
                generator.ChipList.Remove(chip);
            }
            newGeneratedChip.Add(newChip);
        }
        // Dropping the converted chip, with its replacement added above, keeps later draws from
        // picking the destroyed chip.
        newGeneratedChip.Remove(chip);
    }

    public IEnumerator FireRockets()
    {
        // With nothing queued this returns at once and leaves the previous volley's arrival state
        // untouched.
        if(WaitingToFireSlots.Count <= 0)
            yield break;
        destinationSlot.Clear();
        firedRockets.Clear();
        isStartCheckRocketArrived = false;
        // Per-volley state is reset before any box starts, since the static fields still hold the
        // last volley's rockets and targets.
        runningRocketBoxCount = 0;
        while (WaitingToFireSlots.Count > 0)
        {
            RocketBoxChip rocketBox = WaitingToFireSlots.Dequeue();
            // Raised before the box's coroutine starts and lowered by FireRocketBox after its last
            // rocket, so it counts boxes still firing.
            runningRocketBoxCount++;
            levelController.StartCoroutine(FireRocketBox(rocketBox));
        }
        // Boxes fire in parallel on the level controller; this coroutine only waits until the flag
        // is set and all rockets have stopped.
        yield return waitForRocketArrived;
    }

    private IEnumerator FireRocketBox(RocketBoxChip rocketBox)
    {
        Vector3 startPos = rocketBox.transform.position + rocketStartPosOffset;
        rocketBox.FireRocket();
        yield return waitToFireRocket;
        for(int i= 0; i< levelController.Match3Config.RocketPerBox; i++)
        {
            // This local shadows the destinationSlot field, while GetTarget records the slot in
            // the field list. A null target skips the rocket and its delay, so a box can fire
            // fewer than RocketPerBox rockets.
            Slot destinationSlot = GetTarget(rocketBox);
            if(destinationSlot != null)
            {
                AutoAimRocketEffect rocket = levelController.Pooler.InstantiateEffectGo(EffectType.AutoAimRocket,startPos).GetComponent<AutoAimRocketEffect>();
                rocket.SetInfo(destinationSlot,GetRandomRocketStartDirection());
                firedRockets.Add(rocket);
                yield return waitToNextRocket;
            }
        }
        // The last box to finish with the queue empty opens the arrival check; the check rescans
        // the list each frame.
        runningRocketBoxCount--;
        if(WaitingToFireSlots.Count <= 0 && runningRocketBoxCount <= 0)
            isStartCheckRocketArrived = true;
    }

    /// <summary>
    /// Asks the priority finder up to 10 times for a slot that is not null, not already targeted
    /// this volley and not the firing box's own slot, then falls back to a random non-empty slot.
    /// For example, if the finder keeps returning slot A, the first rocket takes A and the second
    /// gets the fallback. A fallback slot that is already targeted yields null.
    /// </summary>
    public Slot GetTarget(RocketBoxChip fireSlot)
    {
        Slot target = null;
        int tryCount = 0;
        do
        {
            tryCount++;
            // The eleventh pass stops after ten finder calls and forces the fallback.
            if(tryCount > 10)
            {
                target = null;
                break;
            }
            target = levelController.PriorityTargetFinder.FindTargetSlot();
        }
        while(target == null || destinationSlot.Contains(target) || target == fireSlot.Slot);
        if(target == null)
            target = levelController.GetRandomNotEmptySlot();
        if( target != null && !destinationSlot.Contains(target))
            destinationSlot.Add(target);
        else
            target = null;
        return target;
    }
    
    private static bool IsAllRocketArrived()
    {
        if(!isStartCheckRocketArrived)
            return false;
        // When no rockets were fired, for instance because every target was null, the volley
        // counts as arrived.
        if(firedRockets.Count <= 0)
            return true;
        for(int i= 0; i< firedRockets.Count; i++)
        {
            if(firedRockets[i].IsRunning)
                return false;
        }
        return true;
    }

    private Quaternion GetRandomRocketStartDirection()
    {
        // Integer overload: whole-degree tilts from -50 to 49 about the z axis, passed to the
        // rocket as its launch direction.
        float angle = UnityEngine.Random.Range(-50,50);
        return Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
