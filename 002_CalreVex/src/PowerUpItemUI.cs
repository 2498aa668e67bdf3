/*
 * Shows one active power-up: SetInfo fills the icon, the level background and the remaining time,
 * and subscribes to PowerUpCountTimeEvent. The handler refreshes the time for its own type and
 * hides the item when the time reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// ReSharper disable once CheckNamespace
public class PowerUpItemUI : MonoBehaviour {
    [SerializeField]
    private Image powerUpBgImg;
    [SerializeField]
    private Image powerUpIconImg;
    [SerializeField]
    private TextMeshProUGUI countTimeTxt;

    private CalreVex.PowerUpType curType;
    private PowerUpInfo powerUpInfo;

    public void SetInfo(CalreVex.PowerUpType powerUpType, int powerUpId) {
        // powerUpId is 1-based: id 1 reads powerUpInfos[0].
        powerUpInfo = GameManager.Instance.PowerUpData.powerUpInfos[powerUpId - 1];
        powerUpBgImg.sprite = GameManager.Instance.SpriteCollection.powerupBackgroundSprites[powerUpInfo.Level];
        gameObject.SetActive(true);
        curType = powerUpType;
        powerUpIconImg.sprite = GameManager.Instance.SpriteCollection.powerUpSprites[powerUpType];
        countTimeTxt.text = TimeUtils.FormatTime(GameManager.Instance.PlayerProfile.PowerUpProfile
                                                                    .GetCurrentTimePowerup(powerUpType));
        // Each SetInfo call adds the listener, and RemoveEventListener is the only place it is
        // removed; hiding at zero does not detach it.
        EventManager.Instance.AddListener<PowerUpCountTimeEvent>(OnPowerUpCountTimeChanged);
    }

    public void RemoveEventListener() {
        EventManager.Instance.RemoveListener<PowerUpCountTimeEvent>(OnPowerUpCountTimeChanged);
    }

    private void OnPowerUpCountTimeChanged(PowerUpCountTimeEvent eventData) {
        // Events for other power-up types are ignored.
        if (eventData.Type == curType) {
            countTimeTxt.text = TimeUtils.FormatTime(eventData.CurrentTime);
            if (eventData.CurrentTime == 0) {
                gameObject.SetActive(false);
            }
        }
    }
}
