/*
 * Shows how close the player is to the rainbow bonus as a radial slider filled from the current
 * score. It follows UpdateScoreEvent while enabled, recomputes the fill ratio on each event, and
 * plays a particle effect while the bar is full.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CalreVex;

public class BonusPanel : MonoBehaviour
{
    [SerializeField]
    private UIElement uiElement;
    [SerializeField]
    private RadialSlider bonusSlider;
    [SerializeField]
    private Transform rainbow;
    [SerializeField]
    private ParticleSystem fullChargeEffect;
    public UIElement UiElement
    {
        get
        {
            return uiElement;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Shows the panel only when the rainbow threshold is above zero; Show(bool) below shows or
    /// hides without this check.
    /// </summary>
    public void Show()
    {
        if (GameController.Instance.RainbowGeneratingEnoughScore > 0)
        {
            uiElement.Show();
        }
    }

    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable, so a hidden or disabled panel gets
    /// no score updates.
    /// </summary>
    void OnEnable()
    {
        EventManager.Instance.AddListener<UpdateScoreEvent>(OnScoreUpdated);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListener<UpdateScoreEvent>(OnScoreUpdated);
    }

    public void PlayRainbowEnergyCharged()
    {
        GameController.Instance.Pooler.InstantiateEffectGo(EffectType.RainbowChargeEffect, rainbow.position);
    }

    /// <summary>
    /// Ratio is score over threshold, capped at 1; a score of 150 against 300 gives 0.5, and a
    /// score equal to the threshold gives exactly 1 through the division.
    /// </summary>
    void OnScoreUpdated(UpdateScoreEvent eventData)
    {
        float chargeRatio;
        if (GameController.Instance.Score > GameController.Instance.RainbowGeneratingEnoughScore)
        {
            chargeRatio = 1;
        }
        else
        {
            chargeRatio = (float)GameController.Instance.Score / GameController.Instance.RainbowGeneratingEnoughScore;
        }

        // If charge ratio is less than current value, there is a loss points so we disable lerp effect
        bonusSlider.LerpToTarget = chargeRatio > bonusSlider.Value;
        bonusSlider.Value = chargeRatio;
        // The effect keeps playing, children included, as long as each update stays full, and
        // stops on the first update below full.
        if (chargeRatio >= 1)
        {
            fullChargeEffect.Play(true);
        }
        else
        {
            fullChargeEffect.Stop(true);
        }
    }

    public Vector3 GetWorldPosition()
    {
        return bonusSlider.transform.position;
    }

    public void Show(bool isShown)
    {
        if (isShown)
        {
            uiElement.Show();
        }
        else
        {
            uiElement.Hide();
        }
    }
}
