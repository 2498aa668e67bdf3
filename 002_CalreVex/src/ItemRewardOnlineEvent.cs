/*
 * Drives one reward slot on the online-event and pre-battle screens. A SetInfo overload fills the
 * icon and count, and a later MoveTarget or MovePreBattleFx call flies a matching effect from the
 * slot to a HUD point. The move methods switch on the reward type stored by the first SetInfo and
 * the booster type stored by the int overload, so the matching SetInfo must run before its move
 * method. Arrival callbacks spawn a TargetBarReceive effect at the point the flight aimed for.
 */
using System.Collections;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardOnlineEvent : MonoBehaviour
{
    [SerializeField] private Image           imgIcon;
    [SerializeField] private TextMeshProUGUI txtNumber;
    /// <summary>
    /// Timing values passed to MoveEffect in the calls that accept them. The Dollar branch uses an
    /// overload that receives neither.
    /// </summary>
    private                  float           moveDuration = 0.2f;
    private                  float           moveTime     = 1f;
    /// <summary>
    /// Set only by the RewardType SetInfo. MoveTarget switches on it, so a slot filled through
    /// SetInfo2 or the booster overload keeps its previous value, which is the enum default on a
    /// fresh component.
    /// </summary>
    private CalreVex.RewardType itemType;

    public void SetInfo(Sprite img, int number, CalreVex.RewardType key)
    {
        // Turns the icon and label back on after MoveTarget hid them, so a reused slot becomes
        // visible again.
        imgIcon.enabled   = true;
        txtNumber.enabled = true;
        imgIcon.sprite    = img;
        // For power-ups, number is a 1-based index into powerUpInfos, not a count. For example,
        // number 2 reads powerUpInfos[1], and an AffectedTimeInHours of 24 shows as "24h". number
        // must lie between 1 and the array length.
        if (key == CalreVex.RewardType.PowerUp)
        {
            var powerUpInfo = SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[number - 1];
            txtNumber.text = $"{powerUpInfo.AffectedTimeInHours}h";
        }
        else
        {
            txtNumber.text = $"{number}";
        }

        itemType          = key;
    }
    
    /// <summary>
    /// Shop-item variant: it sets the sprite and count but leaves itemType and the enabled flags
    /// untouched. Decor items show 1 whatever number is passed.
    /// </summary>
    public void SetInfo2(Sprite img, int number, CalreVex.ShopItemType key)
    {
        imgIcon.sprite  = img;
        txtNumber.text  = $"{number}";
        if(key == CalreVex.ShopItemType.Decor)
        {
            txtNumber.text = "1";
        }
    }

    /// <summary>
    /// Picks the effect prefab and destination by itemType. Gold and Dollar fly to their currency
    /// positions, PowerUp flies to the infinity position, and the other handled types fly to
    /// LevelPosition. A type with no case spawns nothing, yet the slot is still hidden below.
    /// </summary>
    public void MoveTarget()
    {
        GameObject effectGo = null;
        switch (itemType)
        {
            case RewardType.Gold:
                var toPosGo = BattleUIController.Instance.TopUIPanel.GetGoldPosition();
                // Only the target's z is cleared; x and y from the top panel are kept.
                toPosGo.z = 0;
                // EffectList is indexed by the EffectType's integer value, so the list order must
                // match the enum. The new instance is handed to MoveEffect to animate.
                effectGo  = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.ProgressBar], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.ProgressBar, transform.position, toPosGo, false, moveTime, moveDuration, MoveCallback, effectGo);
                break;
            case RewardType.Dollar:
                var toDollarPosGo = BattleUIController.Instance.TopUIPanel.GetDollarPosition();
                toDollarPosGo.z = 0;
                effectGo        = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.Stone], transform.position, Quaternion.identity);
                // This shorter MoveEffect overload gets a null callback, so no arrival effect is
                // spawned for dollars.
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Stone, transform.position, toDollarPosGo, false, null, effectGo);
                break;
            case RewardType.Hammer:
                effectGo = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.Coin], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Coin, transform.position, BattleUIController.Instance.TopUIPanel.LevelPosition, false, moveTime, moveDuration, MoveCallback, effectGo);
                break;
            case RewardType.PowerUp:
                effectGo = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.Energy], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Energy, transform.position, BattleUIController.Instance.TopUIPanel.GetInfinityPosPosition(), false, moveTime, moveDuration, MoveInfinityEnd, effectGo);
                break;
            case RewardType.Rainbow:
                effectGo = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.Rainbow], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Rainbow, transform.position, BattleUIController.Instance.TopUIPanel.LevelPosition, false, moveTime, moveDuration, MoveCallback, effectGo);
                break;
            case RewardType.RainbowBomb:
                effectGo = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.RainbowBomb], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.RainbowBomb, transform.position, BattleUIController.Instance.TopUIPanel.LevelPosition, false, moveTime, moveDuration, MoveCallback, effectGo);
                break;
            case RewardType.TwoBomb:
                effectGo = Instantiate(GameController.Instance.Pooler.EffectList[(int)EffectType.Bomb2], transform.position, Quaternion.identity);
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Bomb2, transform.position, BattleUIController.Instance.TopUIPanel.LevelPosition, false, moveTime, moveDuration, MoveCallback, effectGo);
                break;
        }

        // Hides the static icon and label once the flying copy is launched; SetInfo turns them
        // back on.
        imgIcon.enabled   = false;
        txtNumber.enabled = false;
    }

    /// <summary>
    /// Arrival callback for the flights that target LevelPosition.
    /// </summary>
    private void MoveCallback()
    {
        SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, BattleUIController.Instance.TopUIPanel.LevelPosition);
    }

    /// <summary>
    /// Arrival callback for the power-up flight, placed at the same infinity position it flew to.
    /// </summary>
    private void MoveInfinityEnd()
    {
        SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, BattleUIController.Instance.TopUIPanel.GetInfinityPosPosition());
    }

    //Booster
    public void SetInfo(int number, int key)
    {
        // Booster variant: key is both the index into bonusItemSprite and, cast through byte, the
        // EventBoosterType. It does not re-enable the icon or label.
        txtNumber.text  = "x" + number;
        imgIcon.sprite  = SerializedSingleton<GameManager>.Instance.SpriteCollection.bonusItemSprite[key];
        eventBoosterType = (EventBoosterType)(byte)key;
    }
    private CalreVex.EventBoosterType eventBoosterType;

    /// <summary>
    /// Coroutine that spawns the booster's effect at the slot from the pool, waits, then flies that
    /// same object to the play button. An unmatched booster type leaves effectType at BombNewFx and
    /// effectGo null, so MoveEffect gets no object.
    /// </summary>
    public IEnumerator MovePreBattleFx()
    {
        GameObject effectGo = null;
        EffectType effectType = EffectType.BombNewFx;
        switch (eventBoosterType)
        {
            case EventBoosterType.Rocket:
                effectType = EffectType.RocketNewFx;
                effectGo = SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.RocketNewFx, transform.position);
                break;
            case EventBoosterType.RainbowBall:
                effectType = EffectType.RainbowBallNewFx;
                effectGo = SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.RainbowBallNewFx, transform.position);
                break;
            case EventBoosterType.Bomb:
                effectType = EffectType.BombNewFx;
                effectGo = SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.BombNewFx, transform.position);
                break;
        }
        
        // The spawned effect stays at the slot for 0.7 s before it starts moving.
        yield return WaitUtils.Wait0p7Sec;

        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(effectType, transform.position, MainMenuUIController.Instance.BottomMainUI.BtnPlayPosition, false, moveTime, moveDuration, MoveBattleComplete, effectGo);
    }

    /// <summary>
    /// Arrival callback that places TargetBarReceive on the play button.
    /// </summary>
    private void MoveBattleComplete()
    {
        SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, MainMenuUIController.Instance.BottomMainUI.BtnPlayPosition);
    }
}
