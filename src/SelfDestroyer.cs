using UnityEngine;

/// <summary>
/// An effect that destroys its whole object m_lifeTime seconds after it appears.
/// </summary>
public class SelfDestroyer : MonoBehaviour
{
    public float m_lifeTime = 1f;

    void Start()
    {
        Destroy(gameObject, m_lifeTime);
    }
}
