/*
 * Keeps the HUD's gem, coin and carrdog labels in step with ResourceManager, and plays an XP
 * bounce animation when ResourceManagerVisual reports the end of an XP earn animation. Start
 * registers with both managers and fills the three labels from the current amounts, and OnDestroy
 * unregisters.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Animator))]
public class ResourceHUDCanvasController : MonoBehaviour, ResourceManager.ResourceManagerListener, ResourceManagerVisual.ResourceVisualListener
{
    public Text m_gemsText;
    public Text m_coinsText;
    public Text m_carrdogText;

    public GameObject m_coinGlowPrefab;
    public Transform m_coinGlowPointer;

    private Animator m_animator;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }
    void Start ()
	{
        ResourceManagerVisual.Singleton.AddListener(this);
        ResourceManager.Singleton.AddListener(this);
        SetTextValue(m_gemsText, ResourceManager.ResourcesTypes.Gems);
        SetTextValue(m_carrdogText, ResourceManager.ResourcesTypes.Carrdogs);
        SetTextValue(m_coinsText, ResourceManager.ResourcesTypes.Coins);
    }

    public void OnRescouceUpdate(ResourceManager.ResourcesTypes tpe, int change)
    {
        // Types other than gems, carrdogs and coins are ignored here.
        switch (tpe)
        {
            case ResourceManager.ResourcesTypes.Gems:
                SetTextValue(m_gemsText, tpe);
                return;
            case ResourceManager.ResourcesTypes.Carrdogs:
                SetTextValue(m_carrdogText, tpe);
                return;
            case ResourceManager.ResourcesTypes.Coins:
                // Each coin update also spawns one glow effect at the pointer's position, whatever
                // the value of change.
                GameObject go = Instantiate(m_coinGlowPrefab);
                go.transform.position = m_coinGlowPointer.position;
                SetTextValue(m_coinsText, tpe);
                return;
        }
    }

    private void SetTextValue(Text uiText, ResourceManager.ResourcesTypes type)
    {
        // Shows the current amount from ResourceManager, not the change passed to the listener.
        uiText.text = string.Format("{0}", ResourceManager.Singleton.GetResourceAmount(type).ToString());
    }

    private void OnDestroy()
    {
        ResourceManagerVisual.Singleton.DestroyListener(this);
        ResourceManager.Singleton.DestroyListener(this);
    }

    public void OnResourceEarnEndAnim(ResourceManager.ResourcesTypes type, int change)
    {
        if (type == ResourceManager.ResourcesTypes.XP)
        {
            if (m_animator != null)
            {
                m_animator.Play("XpBounce");
            }
        }
    }
}
