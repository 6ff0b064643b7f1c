/*
 * Shows one requirement row: the player's current amount of a resource against the needed amount,
 * with its icon and a ready mark when enough is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderedResourceItem : MonoBehaviour
{
    public Text m_resourceAmountText;
    public Text m_resourceNeedAmountText;
    public Image m_resoucreImage;
    public Image m_resoucreReadyImage;
    private bool m_isReady;

    public void FillWithData(int amount, ResourceManager.ResourcesTypes type)
    {
        int currAmount = ResourceManager.Singleton.GetResourceAmount(type);
        // Example: holding 3 of 5 needed gives not ready, a red "3", the text "/5" and a hidden
        // ready mark.
        m_isReady = currAmount >= amount;
        m_resourceAmountText.text = currAmount.ToString();
        if (!m_isReady)
        {
            m_resourceAmountText.color = Color.red;
        }

        m_resourceNeedAmountText.text = "/" + amount;
        m_resoucreImage.sprite = ResourceManager.Singleton.GetResourceSprite(type);
        m_resoucreReadyImage.enabled = m_isReady;
    }

    public bool isResourceReady()
    {
        return m_isReady;
    }
}
