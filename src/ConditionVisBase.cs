using UnityEngine;

// use this to handle condition visualization in my popup description
public class ConditionVisBase : MonoBehaviour
{
    public string m_descId = string.Empty;
}
