// Stand-in for DoozyUI (DoozyUI, QuickEngine.Extensions): UI elements shown and hidden by name and category, a
// button with an OnClick event, the back-navigation history, and the RectTransform/string helpers the game calls.
// In/out animations are timed waits in the player loop (unscaled time), nothing moves.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        static readonly List<UIElement> s_All = new List<UIElement>();

        public string elementName = "";
        public string elementCategory = "";
        public bool isVisible;
        public Vector3 customStartAnchoredPosition;
        public float inAnimationsDuration = 0.5f;
        public float outAnimationsDuration = 0.5f;
        /// <summary>The inspector's "start hidden": the element counts as hidden until shown.</summary>
        public bool startHidden;
        /// <summary>The inspector's choice to turn the object off once hidden; off, a hidden panel keeps listening.</summary>
        public bool disableWhenHidden = true;
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnInAnimationsFinish = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();
        public UnityEvent OnOutAnimationsFinish = new UnityEvent();
        Coroutine m_Anim;

        public UIElement() { s_All.Add(this); }

        public Canvas Canvas => GetComponent<Canvas>() ?? gameObject.AddComponent<Canvas>();

        void Awake() => isVisible = !startHidden;

        /// <summary>Activates the element and raises the in-animation events: finish after the in time, or at once.</summary>
        public void Show(bool instantAction = false)
        {
            Stop();
            gameObject.SetActive(true);
            isVisible = true;
            // A custom start position (left at zero when unused) places the element where it shows.
            if (customStartAnchoredPosition != Vector3.zero && transform is RectTransform rt) rt.anchoredPosition = customStartAnchoredPosition;
            OnInAnimationsStart.Invoke();
            Finish(instantAction, inAnimationsDuration, () => OnInAnimationsFinish.Invoke());
        }

        /// <summary>Raises the out-animation events and, after the out time (or at once), deactivates the element.</summary>
        public void Hide(bool instant = false, bool shouldDisable = true)
        {
            Stop();
            isVisible = false;
            OnOutAnimationsStart.Invoke();
            Finish(instant, outAnimationsDuration, () =>
            {
                OnOutAnimationsFinish.Invoke();
                if (shouldDisable && disableWhenHidden && !isVisible) gameObject.SetActive(false);
            });
        }

        void Finish(bool instant, float duration, System.Action done)
        {
            if (instant || duration <= 0f || !gameObject.activeInHierarchy) done();
            else m_Anim = StartCoroutine(After(duration, done));
        }

        IEnumerator After(float duration, System.Action done)
        {
            yield return new WaitForSecondsRealtime(duration);
            m_Anim = null;
            done();
        }

        void Stop()
        {
            if (m_Anim != null) StopCoroutine(m_Anim);
            m_Anim = null;
        }

        /// <summary>Every element of that name and category in the loaded scenes, active or not (prefabs excluded).</summary>
        internal static List<UIElement> Find(string name, string category)
        {
            s_All.RemoveAll(e => e == null);
            return s_All.FindAll(e => e.elementName == name && e.elementCategory == category && !e.transform.root.gameObject.m_Asset);
        }
    }

    public class Soundy
    {
        public float masterVolume = 1f;
    }

    public static class UIManager
    {
        public static Soundy Soundy { get; } = new Soundy();

        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (var e in UIElement.Find(elementName, elementCategory)) e.Show(instantAction);
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false, bool shouldDisable = true)
        {
            foreach (var e in UIElement.Find(elementName, elementCategory)) e.Hide(instantAction, shouldDisable);
        }
    }

    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public string buttonName = "";
        public UnityEvent OnClick = new UnityEvent();
        [SerializeField] private bool interactable = true;

        public bool Interactable { get => interactable; set => interactable = value; }

        /// <summary>A click: OnClick runs when the button is active and interactable.</summary>
        public void ExecuteClick()
        {
            if (interactable && isActiveAndEnabled) OnClick.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData) => ExecuteClick();
    }

    public class NavigationPointer
    {
        public string category;
        public string name;
        public NavigationPointer(string category, string name) { this.category = category; this.name = name; }
    }

    public class NavigationPointerData
    {
        public List<NavigationPointer> show = new List<NavigationPointer>();
        public List<NavigationPointer> hide = new List<NavigationPointer>();
    }

    public static class UINavigation
    {
        static readonly List<NavigationPointerData> s_History = new List<NavigationPointerData>();
        static int s_Frame;

        // EngineHost.Reset restarts the frame count: a new launch starts with no history.
        static List<NavigationPointerData> History
        {
            get
            {
                if (Time.frameCount < s_Frame) s_History.Clear();
                s_Frame = Time.frameCount;
                return s_History;
            }
        }

        public static void Show(List<NavigationPointer> list, bool instantAction = false)
        {
            foreach (var p in list) UIManager.ShowUiElement(p.name, p.category, instantAction);
        }

        public static void Hide(List<NavigationPointer> list, bool instantAction = false, bool shouldDisable = true)
        {
            foreach (var p in list) UIManager.HideUiElement(p.name, p.category, instantAction, shouldDisable);
        }

        public static void AddItemToHistory(NavigationPointerData data) => History.Add(data);

        /// <summary>The last entry (an empty one when there is none), taken off the history unless told otherwise.</summary>
        public static NavigationPointerData GetLastItemFromNavigationHistory(bool removeFromHistory = true)
        {
            var h = History;
            if (h.Count == 0) return new NavigationPointerData();
            var last = h[h.Count - 1];
            if (removeFromHistory) h.RemoveAt(h.Count - 1);
            return last;
        }

        public static void RemoveLastItemFromHistory()
        {
            if (History.Count > 0) s_History.RemoveAt(s_History.Count - 1);
        }

        public static void ClearNavigationHistory() => History.Clear();
    }
}

namespace DoozyUI.ResolutionSupport
{
    public enum Orientation { Landscape, Portrait, Unknown }
}

namespace QuickEngine.Extensions
{
    public static class RectTransformExtensions
    {
        public static float GetWidth(this RectTransform rt) => rt.rect.width;
        public static float GetHeight(this RectTransform rt) => rt.rect.height;
        public static void SetWidth(this RectTransform rt, float width) => rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    }
}
