/*
 * Base for popup panels whose show and hide animation callbacks put a shared background panel
 * behind the panel. The in-start hook takes that background from the main menu controller when the
 * scene index is 3, or from the battle controller otherwise, and the out-start hook hands the same
 * object back. Subclasses override these hooks and call base first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UIElements;
using DoozyUI;
using CalreVex;

public class BaseUI : MonoBehaviour
{
    /// <summary>
    /// Null until OnInAnimationStart runs, so OnOutAnimationStart expects that call to have
    /// happened first.
    /// </summary>
    protected UIElement bg;
    [SerializeField] protected UIElement uIElement;
    [SerializeField] private GameObject characterAnim;
    [SerializeField] protected Animator animator;

    public UIElement UiElement => uIElement;
    public GameObject CharacterAnim => characterAnim;
    public Animator AnimatorControll => animator;

    public virtual void OnInAnimationStart()
    {
        // OnOutAnimationStart repeats this scene test, so a background is returned to the
        // controller it came from only if the scene is unchanged in between.
        if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            bg = Singleton<MainMenuUIController>.Instance.GetBackgroundPanel();
            Singleton<MainMenuUIController>.Instance.DecorCamera.enabled = false;
            SerializedSingleton<GuestManager>.Instance.IsPause = true;
        }
        else
        {
            bg = Singleton<BattleUIController>.Instance.GetBackgroundPanel();
        }

        // Keeps the background one step behind the panel: a canvas at sorting order 10 gives the
        // background 9.
        bg.Canvas.sortingOrder = uIElement.Canvas.sortingOrder - 1;
    }
    public virtual void OnInAnimationFinish()
    {
    }
    public virtual void OnOutAnimationStart()
    {
        if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            Singleton<MainMenuUIController>.Instance.HideBackgroundPanel(bg);
            Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(null);
            Singleton<MainMenuUIController>.Instance.DecorCamera.enabled = true;
            SerializedSingleton<GuestManager>.Instance.IsPause = false;
        }
        else
        {
            Singleton<BattleUIController>.Instance.HideBackgroundPanel(bg);
        }
    }
    public virtual void OnOutAnimationFinish()
    {
    }
}
