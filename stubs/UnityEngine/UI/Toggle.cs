// Stand-in for the Unity engine: UnityEngine.UI.Toggle. Changing isOn raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] bool m_IsOn;

        /// <summary>
        /// Unlike Unity, this setter updates no toggle group or checkmark graphic.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (onValueChanged != null)
                    onValueChanged.Invoke(value);
            }
        }
    }
}
