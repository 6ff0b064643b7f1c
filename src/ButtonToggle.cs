/*
 * Holds a boolean and shows exactly one of two objects: the on parent when true, the off parent
 * when false.
 */
using UnityEngine;

public class ButtonToggle : MonoBehaviour {
    public Transform    m_onParent;
    public Transform    m_offParent;

    public bool m_isOn;
    public bool IsOn {
        get { return m_isOn; }

        set {
            m_isOn  = value;
            m_onParent.gameObject.SetActive(m_isOn);
            m_offParent.gameObject.SetActive(!m_isOn);
        }
    }

    public void Toggle() {
        IsOn    = !IsOn;
    }
}
