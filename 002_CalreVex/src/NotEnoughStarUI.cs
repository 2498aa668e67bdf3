/*
 * Ties a tutorial step to the star-notification popup's opening animation. Start subscribes two
 * handlers to the popup's in-animation start and finish events. While the decor tutorial is
 * incomplete, those handlers lower and then raise a shared flag. The OK button advances the
 * tutorial and removes its highlight only once that flag is up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EasyMobile;
using CalreVex;

public class NotEnoughStarUI : MonoBehaviour {

    [SerializeField] private Transform btnOk;
    bool isAnimationFinish;
    // Use this for initialization
    void Start () {
        Singleton<MainMenuUIController>.Instance.PopupNotificationStar.OnInAnimationsStart.AddListener(OnInAnimationStart);
        Singleton<MainMenuUIController>.Instance.PopupNotificationStar.OnInAnimationsFinish.AddListener(OnInAnimationFinish);
	}

    public void OnInAnimationStart()
    {
        if(SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete==false)
        {
            isAnimationFinish = false;
        }
    }

    public void OnInAnimationFinish()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete == false)
        {
            isAnimationFinish = true;
        }
    }

    public void BtOkClick()
    {
        // Taps during the opening animation do nothing, and so do taps before the first one
        // finishes, because the flag starts false.
        if (isAnimationFinish&&SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete == false)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
            if (Singleton<MainMenuUIController>.Instance.TutorialControllUI != null)
            {
                Singleton<MainMenuUIController>.Instance.TutorialControllUI.DestroyComponentUI(btnOk.gameObject);
            }
        }
    }
}
