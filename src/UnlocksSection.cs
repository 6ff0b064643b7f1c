/*
 * Section with a title and a container that gets one entry per unlocked item. A rabbit type spawns
 * its visual prefab, loaded from Resources by a path from RabbitDataManager. A floor type adds a
 * text with the floor's localized name, styled like the title. A resource type adds a copy of the
 * resource item prefab showing the resource's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlocksSection : MonoBehaviour
{
    [SerializeField]
    private Text m_sectionTitle;

    [SerializeField]
    private GameObject m_container;

    [SerializeField]
    private GameObject m_resourcesItem;

    public void SetTitle(string sectionName)
    {
        m_sectionTitle.text = sectionName;
    }

    public void SpawnItem(RabbitTypes rabbitType)
    {
        GameObject go = Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(rabbitType)), m_container.transform) as GameObject;
        // Only z changes, to -10. The x and y that came from instancing under the container stay
        // as they are.
        go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, -10);

        var layoutElem = go.AddComponent<LayoutElement>();
        // The minimum width gives each rabbit visual at least 300 units in the container's layout,
        // before the 0.75 scale below.
        layoutElem.minWidth = 300.0f;

        go.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
    }

    public void SpawnItem(FloorTypes floorType)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(m_container.transform);

        var text = go.AddComponent<Text>();
        text.text = LocalizationSystem.m_Singleton.GetLocalizedString(FloorDataManager.Singleton.GetFloorData(floorType).m_floorNameLocalizedID);
        // Font and color are copied from the title, so floor names match the section's style.
        text.font = m_sectionTitle.font;
        text.color = m_sectionTitle.color;
        text.alignment = TextAnchor.MiddleCenter;

        // The LayoutElement is added with its default values.
        var layoutElem = go.AddComponent<LayoutElement>();
    }

    public void SpawnItem(ResourceManager.ResourcesTypes resourceType)
    {
        var item = Instantiate(m_resourcesItem, m_container.transform);
        var image = item.GetComponent<Image>();
        // Assumes the resource item prefab has an Image on its root, which then shows the
        // resource's sprite.
        image.sprite = ResourceManager.Singleton.GetResourceSprite(resourceType);
    }
}
