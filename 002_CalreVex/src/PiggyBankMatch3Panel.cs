/*
 * Shows the level's dollar reward going into the piggy bank. As the panel animates in, the
 * previous total is saved, the reward is added to the profile, and IsEveryTimeBuy is set from the
 * new total. After the in-animation, a coroutine plays the character and a dollar move effect,
 * counts the text up to the new total, hides both elements and then opens the game-over panel.
 */
using DG.Tweening;
using DoozyUI;
using CalreVex;
using QuickEngine.Extensions;
using Spine.Unity;
using System.Collections;
using TMPro;
using UnityEngine;

public class PiggyBankMatch3Panel : BaseUI
{
    [SerializeField] private TextMeshProUGUI piggyBankText = null;
    [SerializeField] private SkeletonGraphic character = null;
    [SerializeField] private UIElement characterUIElement = null;
    [SerializeField] private Transform dollarStartPos = null;
    [SerializeField] private Transform dollarEndPos = null;
    [SerializeField] private GameObject dollarEffect = null;

    /// <summary>
    /// Total before the reward; SetPiggyBank writes it and DoGoldUpEffect uses it as the start of
    /// the count-up.
    /// </summary>
    private int startCount;

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        SetPiggyBank(Singleton<GameController>.Instance.LevelBalance.LevelRewardDollar);
    }

    public override void OnInAnimationFinish()
    {
        base.OnInAnimationFinish();
        StartCoroutine(CoShowMoneyEffect());
    }

    private void SetPiggyBank(int dollarCount)
    {
        startCount = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank;

        piggyBankText.text = startCount.ToString();
        // The profile is updated here, before any effect plays, so the saved total does not depend
        // on the animation finishing.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.AddDollarPiggyBank(dollarCount);

        // The flag is set whenever the total reaches Max. For example, with Max 100, a total of 90
        // plus a reward of 15 gives 105, so the flag is true.
        if ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank >= SerializedSingleton<GameManager>.Instance.PiggyBankData.Max)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy = true;
        }
        else
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy = false;
        }
    }

    IEnumerator CoShowMoneyEffect()
    {
        characterUIElement.Show();
        yield return WaitUtils.Wait0p5Sec;

        // Tracks are cleared and emptied first so the idle loop starts fresh.
        character.AnimationState.ClearTracks();
        character.AnimationState.SetEmptyAnimation(0, 0);
        character.AnimationState.SetAnimation(0, "idle", true);
        dollarEffect.SetActive(true);

        // DoGoldUpEffect is passed as the effect's callback, so the count-up starts only after the
        // effect.
        Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.DollarTransfer, dollarEffect, dollarStartPos.position, dollarEndPos.position, DoGoldUpEffect, 1.5f, 0.4f, 0.2f);
        yield return WaitUtils.Wait2Secs;

        characterUIElement.Hide();
        yield return WaitUtils.Wait0p5Sec;

        uIElement.Hide();
        yield return WaitUtils.Wait0p5Sec;

        Singleton<BattleUIController>.Instance.ShowGameOverPanel(true);
    }

    /// <summary>
    /// Tweens a float from startCount to the saved total over 1 second, writing its truncated
    /// integer to the text; OnComplete writes the exact total.
    /// </summary>
    private void DoGoldUpEffect()
    {
        SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, dollarEndPos.position);

        DOTween.To(x => { int xValue = (int)x; piggyBankText.text = xValue.ToString(); },
                startCount, (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank,
                1f).OnComplete(() =>
                {
                    piggyBankText.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank.ToString();
                });
    }
}
