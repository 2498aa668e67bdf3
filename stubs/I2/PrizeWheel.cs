// Stand-in for I2 MiniGames' prize wheel (I2.MiniGames): the wheel turns in the player loop for SpinTime seconds,
// stops on the chosen slot and raises OnFinishSpinning (wired in the scene to the game's reward handler).
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.MiniGames
{
    public class PrizeWheel : MonoBehaviour
    {
        [SerializeField] private Transform mWheel;
        [SerializeField] private float mSpinTime = 3f;
        [SerializeField] private int mExtraTurns = 4;

        public UnityEvent OnFinishSpinning = new UnityEvent();

        public bool IsSpinning { get; private set; }

        /// <summary>The slot the last spin stopped on.</summary>
        public int LastSlot { get; private set; } = -1;

        private int SlotCount => Mathf.Max(1, GetComponentsInChildren<PrizeWheel_Reward>(true).Length);

        /// <summary>Spins to `slot` (-1: a random slot).</summary>
        public void StartSpinning(int slot = -1)
        {
            if (IsSpinning) return;
            if (slot < 0) slot = Random.Range(0, SlotCount);
            StartCoroutine(Spin(slot));
        }

        private IEnumerator Spin(int slot)
        {
            IsSpinning = true;
            var wheel = mWheel != null ? mWheel : transform;
            float start = wheel.localEulerAngles.z;
            float end = 360f * mExtraTurns - slot * 360f / SlotCount;
            for (float t = 0f; t < mSpinTime; t += Time.deltaTime)
            {
                float k = 1f - (1f - t / mSpinTime) * (1f - t / mSpinTime);
                wheel.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(start, end, k));
                yield return null;
            }
            wheel.localEulerAngles = new Vector3(0f, 0f, end % 360f);
            IsSpinning = false;
            LastSlot = slot;
            OnFinishSpinning.Invoke();
        }

        /// <summary>The claim burst is only visual; nothing is drawn here.</summary>
        public void EffectClaimReward() { }
    }

    public class PrizeWheel_Reward : MonoBehaviour
    {
        [SerializeField] private Image mIcon;
        [SerializeField] private TextMeshProUGUI mText;

        public void SetInfo(Sprite icon, string text)
        {
            if (mIcon != null) mIcon.sprite = icon;
            if (mText != null) mText.text = text;
        }
    }
}
