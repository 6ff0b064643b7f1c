/*
 * Shows a resource icon and amount, then destroys itself once the animator's layer 0 state reaches
 * the end of its first pass (normalized time 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceDecreasedVisual : MonoBehaviour
{
    Animator m_animator;
    public Text m_amount;
    public Image m_icon;

    void Start()
    {
        m_animator = GetComponent<Animator>();
    }

    public void Initialize(int amount, ResourceManager.ResourcesTypes tpe)
    {
        m_icon.sprite = ResourceManager.Singleton.GetResourceSprite(tpe);
        m_amount.text = amount.ToString();
    }

    void Update()
    {
        if(m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            Destroy(gameObject);
        }
    }
}
