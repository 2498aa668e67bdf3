// Stand-in for Unity UI Extensions' toggle and toggle group (UnityEngine.UI): a toggle with IsOn, its group
// (at most one on), onValueChanged and onToggleChanged; the Host clicks it through IPointerClickHandler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ExtensionsToggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [Serializable] public class ToggleEventObject : UnityEvent<ExtensionsToggle> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ExtensionsToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleEventObject onToggleChanged = new ToggleEventObject();

        public ExtensionsToggleGroup Group
        {
            get => m_Group;
            set { m_Group = value; if (m_IsOn && value != null && IsActive()) value.NotifyToggleOn(this); }
        }

        public bool IsOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                    && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.AllowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
                onToggleChanged.Invoke(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button toggles here; Unity's Toggle, which this class follows, ignores
            // every button but the left one.
            if (IsActive() && IsInteractable()) IsOn = !IsOn;
        }
    }

    public class ExtensionsToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool AllowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        private IEnumerable<ExtensionsToggle> Toggles => FindObjectsOfType<ExtensionsToggle>().Where(t => t.Group == this && t.IsActive());

        public bool AnyTogglesOn() => Toggles.Any(t => t.IsOn);

        public void NotifyToggleOn(ExtensionsToggle toggle)
        {
            foreach (var t in Toggles.ToArray())
                if (t != toggle) t.IsOn = false;
        }
    }
}
