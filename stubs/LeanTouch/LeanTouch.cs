// Stand-in for Lean Touch (Lean.Touch): there is no touch screen, so fingers come only from the Host's
// LeanTouch.Simulate* calls, played out over the following frames (ticked from EngineHost.OnFrame) and raising
// Down/Set/Up/Tap/Swipe in the order a real finger would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public int TapCount;
        public bool IsOverGui;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;
        public Vector2 ScaledDelta => ScreenDelta * LeanTouch.ScalingFactor;
        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;

        public Vector3 GetWorldPosition(float distance, Camera camera = null) => ToWorld(ScreenPosition, distance, camera);

        public Vector3 GetWorldDelta(float distance, Camera camera = null) =>
            ToWorld(ScreenPosition, distance, camera) - ToWorld(LastScreenPosition, distance, camera);

        private static Vector3 ToWorld(Vector2 screen, float distance, Camera camera)
        {
            camera = camera != null ? camera : Camera.main;
            return camera != null ? camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, distance)) : Vector3.zero;
        }
    }

    /// <summary>How a screen point becomes a world point (here: the camera's point at Distance).</summary>
    [Serializable]
    public struct LeanScreenDepth
    {
        public float Distance;

        public Vector3 Convert(Vector2 screenPoint, Camera camera = null, GameObject gameObject = null)
        {
            camera = camera != null ? camera : Camera.main;
            return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, Distance)) : Vector3.zero;
        }
    }

    public static class LeanTouch
    {
        /// <summary>A release within this many seconds of touching is a tap, or a swipe if it moved far.</summary>
        public const float TapThreshold = 0.2f;
        /// <summary>Scaled pixels a finger must move for a quick release to count as a swipe.</summary>
        public const float SwipeThreshold = 50f;
        /// <summary>Taps closer than this (seconds, scaled pixels) add to the previous tap's TapCount.</summary>
        private const float MultiTapTime = 0.3f, MultiTapDistance = 50f;

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerTap;
        public static event Action<LeanFinger> OnFingerSwipe;

        private class Gesture
        {
            public Vector2 From, To;
            public float Seconds;
        }

        private static readonly Queue<Gesture> gestures = new Queue<Gesture>();
        private static Gesture current;
        private static LeanFinger finger;
        private static float clock, lastTapTime = float.NegativeInfinity;
        private static Vector2 lastTapPosition;
        private static int lastTapCount, lastFrame;

        static LeanTouch() { EngineHost.OnFrame += _ => Tick(Time.unscaledDeltaTime); }

        /// <summary>Pixels are scaled to a 200 dpi reference screen, as Lean Touch's thresholds expect.</summary>
        public static float ScalingFactor => Screen.dpi > 0 ? 200f / Screen.dpi : 1f;

        /// <summary>True while a simulated finger is down or queued.</summary>
        public static bool IsSimulating => current != null || gestures.Count > 0;

        /// <summary>Host: touch and release at once (down, set, up, tap over two frames).</summary>
        public static void SimulateTap(Vector2 screen) => Queue(screen, screen, 0f);

        /// <summary>Host: drag from one point to another over `seconds` (down, sets while moving, up; a swipe if quick).</summary>
        public static void SimulateSwipe(Vector2 from, Vector2 to, float seconds = 0.1f) => Queue(from, to, seconds);

        /// <summary>Host: press and keep still for the given seconds (down, sets every frame, up).</summary>
        public static void SimulateHold(Vector2 screen, float seconds) => Queue(screen, screen, seconds);

        private static void Queue(Vector2 from, Vector2 to, float seconds) =>
            gestures.Enqueue(new Gesture { From = from, To = to, Seconds = Mathf.Max(0f, seconds) });

        private static void Tick(float dt)
        {
            // A fresh launch (EngineHost.Reset) drops the fingers of the one before.
            if (Time.frameCount < lastFrame) { gestures.Clear(); current = null; finger = null; lastTapTime = float.NegativeInfinity; }
            lastFrame = Time.frameCount;
            clock += dt;
            if (current == null)
            {
                if (gestures.Count == 0) return;
                current = gestures.Dequeue();
                finger = new LeanFinger { Index = 0, StartScreenPosition = current.From, LastScreenPosition = current.From, ScreenPosition = current.From };
                OnFingerDown?.Invoke(finger);
                OnFingerSet?.Invoke(finger);
                return;
            }
            finger.Age += dt;
            finger.LastScreenPosition = finger.ScreenPosition;
            float t = current.Seconds > 0f ? Mathf.Clamp01(finger.Age / current.Seconds) : 1f;
            finger.ScreenPosition = Vector2.Lerp(current.From, current.To, t);
            if (finger.Age < current.Seconds)
            {
                OnFingerSet?.Invoke(finger);
                return;
            }
            var f = finger;
            current = null;
            finger = null;
            OnFingerUp?.Invoke(f);
            if (f.Age > TapThreshold) return;
            if (f.SwipeScreenDelta.magnitude * ScalingFactor >= SwipeThreshold)
            {
                OnFingerSwipe?.Invoke(f);
                return;
            }
            bool again = clock - lastTapTime <= MultiTapTime && (f.ScreenPosition - lastTapPosition).magnitude * ScalingFactor <= MultiTapDistance;
            f.TapCount = lastTapCount = again ? lastTapCount + 1 : 1;
            lastTapTime = clock;
            lastTapPosition = f.ScreenPosition;
            OnFingerTap?.Invoke(f);
        }
    }
}
