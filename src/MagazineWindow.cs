/*
 * Window that lists one storage's resources. SetMagazineType must run before OpenWindow, which
 * shows the storage's fill and maximum and spawns one row for each resource whose magazine type
 * matches. Closing destroys the spawned rows, so opening the window again doesn't duplicate them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MagazineWindow : UIWindow
{
    public GameObject m_resourceContainer;
    public GameObject m_magazinePrefab;

    public Text m_magazineStorageText;

    [SerializeField]
    private Text m_storageTitle;

    private ResourceManager.StorageTypes m_magazineType;

    public void SetMagazineType(ResourceManager.StorageTypes magazineType)
    {
        m_magazineType = magazineType;

        m_storageTitle.text = ResourceManager.Singleton.GetStorageName(magazineType);
    }

    public void OpenWindow()
    {
        base.OpenWindow();

        FillTitleStorageFill();
        SpawnResourceItems();
    }

    void FillTitleStorageFill()
    {
        m_magazineStorageText.text = string.Format("Storage: {0}/{1}", ResourceManager.Singleton.GetStorageFill(m_magazineType), ResourceManager.Singleton.GetResourcesMax(m_magazineType).ToString());
    }

    void SpawnResourceItems()
    {
        // Only the resources stored in this window's storage type.
        List<ResourceManager.Resource> resources = ResourceManager.Singleton.ResourceDescs.FindAll(x => x.m_magazineType == m_magazineType);
        foreach (ResourceManager.Resource resource in resources)
        {
            GameObject newItem = Instantiate(m_magazinePrefab, m_resourceContainer.transform);
            MagazineResourceItem resourceItem = newItem.GetComponent<MagazineResourceItem>();
            // A prefab without a MagazineResourceItem gives a row that is never filled.
            if (resourceItem != null)
            {
                resourceItem.FillWithData(resource.m_type);
            }
        }
    }

    public override void OnCloseClicked()
    {
        // Destroy takes effect at the end of the frame, so childCount doesn't shrink during the
        // loop and every row is visited.
        for (int i = 0; i < m_resourceContainer.transform.childCount; i++)
        {
            Destroy(m_resourceContainer.transform.GetChild(i).gameObject);
        }

        base.OnCloseClicked();
    }
}
