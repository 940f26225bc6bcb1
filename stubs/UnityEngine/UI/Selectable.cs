// Stand-in for Unity's UnityEngine.UI.Selectable, Button and Toggle (Unity is not on these machines):
// they hold their state and raise their events when invoked or changed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A grouped toggle joins its group while enabled; switching it off is refused when no other
    /// member is on and the group forbids switch-off.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        protected override void OnEnable()
        {
            if (m_Group == null) return;
            m_Group.toggles.Add(this);
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }

        protected override void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null && isActiveAndEnabled) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }
}
