// Stand-in for Unity's engine (UnityEngine.UI): the controls (Selectable, Button, Toggle/ToggleGroup, Slider, Dropdown,
// InputField, ScrollRect) with their values and events. Nothing is drawn; the Host clicks through Press() /
// IPointerClickHandler, which act only when the control is active and interactable, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        // What the editor's Reset / DefaultControls give a control: its own Graphic as target (a blank one gets an Image).
        protected virtual void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
        }

        /// <summary>Interactable, and no enclosing CanvasGroup forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A click: onClick runs when the button is active and interactable.</summary>
        public void Press()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }

        /// <summary>
        /// eventData is ignored; Unity acts only on a left-button click, and this PointerEventData
        /// has no button field.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        // The active toggles pointing at this group (Unity's registration list, found rather than stored).
        Toggle[] Toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()).ToArray();

        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);

        /// <summary>
        /// Nothing checks that toggle belongs to this group; Unity throws an ArgumentException for
        /// a toggle not registered with it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Toggles) if (t != toggle) t.isOn = false;
        }

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in Toggles) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; if (m_IsOn && value != null && IsActive()) value.NotifyToggleOn(this); }
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                    && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A click: flips the toggle when active and interactable.</summary>
        public void Press()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        /// <summary>
        /// eventData is ignored; Unity acts only on a left-button click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public virtual float value
        {
            get => m_Value;
            set
            {
                // A reversed range is put in order first; Unity clamps with minValue and maxValue
                // as given, and also rounds when wholeNumbers is set, which this stub lacks.
                value = Mathf.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public int value
        {
            get => m_Value;
            set
            {
                // With no options Unity ignores the set; here the value becomes 0, and
                // onValueChanged fires if it was not 0.
                value = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void AddOptions(List<string> texts) => m_Options.AddRange(texts.Select(t => new OptionData(t)));
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        /// <summary>
        /// Stored as given (null becomes empty); Unity's setter also applies characterLimit and
        /// content validation and fires onValueChanged.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool inertia { get; set; } = true;
    }

    public class GraphicRaycaster : Behaviour { }

    public class CanvasScaler : UIBehaviour { }
}
