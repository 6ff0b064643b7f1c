/*
 * Row showing one resource's sprite and amount, read from ResourceManager when FillWithData is
 * called. It doesn't update on its own afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

class MagazineResourceItem : MonoBehaviour
{
    public Image m_resourceImage;
    public Text m_resourceAmountText;

    public void FillWithData(ResourceManager.ResourcesTypes resourceType)
    {
        m_resourceImage.sprite = ResourceManager.Singleton.GetResourceSprite(resourceType);
        m_resourceAmountText.text = ResourceManager.Singleton.GetResourceAmount(resourceType).ToString();
    }
}
