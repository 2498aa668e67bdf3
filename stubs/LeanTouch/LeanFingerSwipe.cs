// Stand-in for Lean Touch's LeanFingerSwipe component (Lean.Touch): a scene component that raises OnSwipe for each
// swipe (LeanTouch.OnFingerSwipe), optionally only for swipes within AngleThreshold degrees of Angle (0 = up, 90 =
// right), as the scene wires it.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    public class LeanFingerSwipe : MonoBehaviour
    {
        [Serializable] public class FingerEvent : UnityEvent<LeanFinger> { }

        public bool CheckAngle;
        public float Angle;
        public float AngleThreshold = 90f;
        public FingerEvent OnSwipe = new FingerEvent();

        private void OnEnable() => LeanTouch.OnFingerSwipe += FingerSwipe;

        private void OnDisable() => LeanTouch.OnFingerSwipe -= FingerSwipe;

        private void FingerSwipe(LeanFinger finger)
        {
            if (CheckAngle)
            {
                var swipe = finger.SwipeScreenDelta;
                float delta = Mathf.Repeat(Mathf.Atan2(swipe.x, swipe.y) * Mathf.Rad2Deg - Angle + 180f, 360f) - 180f;
                if (delta < AngleThreshold * -0.5f || delta >= AngleThreshold * 0.5f) return;
            }
            OnSwipe.Invoke(finger);
        }
    }
}
