/*
 * Tracks pending collectables and keeps each one in a save slot named by a prefix plus its list
 * index, with the count saved on its own. List index and slot number must stay in step. Loading
 * happens in Start from the saved count. New items take the next slot. A collected item's slot is
 * filled by the last item, which is saved again. Registered listeners whose id matches a collected
 * item's listener id are notified.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectablesManager : MonoBehaviour
{
    public Transform CollectablesParent;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code reaches the manager only while it
    /// exists.
    /// </summary>
    public static CollectablesManager Singleton { get; set; }

    public interface CollectedResourceListner
    {
        string GetListnerId();
        void OnListnersResourceCollected();
    }

    private const string c_collectable_save_prefix = "collMan_res_";
    private const string c_num_collectables_save_id = "collManNumColls";

    private List<CollectableResource> m_collectables = new List<CollectableResource>(20);
    private List<CollectedResourceListner> m_listners = new List<CollectedResourceListner>(20);

    public int CollectablesAmount => m_collectables.Count;

    private void Awake()
    {
        CollectablesManager.Singleton = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadCollectables();
    }

    private void OnDestroy()
    {
        CollectablesManager.Singleton = null;
    }

    private void LoadCollectables()
    {
        // A missing count reads as 0, so nothing loads. GameSaveManager.Singleton must already
        // exist by Start.
        int numCollectables = GameSaveManager.Singleton.GetInt(c_num_collectables_save_id, 0);

        for (int i = 0; i < numCollectables; ++i)
        {
            CollectableResource resource = CollectableResource.CreateNewCollectableResource();
            resource.InitializeFromSave(c_collectable_save_prefix + i.ToString());
            m_collectables.Add(resource);
        }
    }

    public void OnCollectableCreated(CollectableResource collectable)
    {
        // The new slot is the count before adding. With 3 stored it saves to slot 3, and the count
        // becomes 4.
        collectable.Resave(c_collectable_save_prefix + m_collectables.Count.ToString());
        m_collectables.Add(collectable);
        GameSaveManager.Singleton.SetInt(c_num_collectables_save_id, m_collectables.Count);
        GameSaveManager.Singleton.Resave();
    }

    public void ResaveCollectable(CollectableResource collectable)
    {
        // A collectable that is not in the list gives -1, and nothing is saved.
        int collcetableIndex = m_collectables.FindIndex(x => x.Equals(collectable));
        if(collcetableIndex > -1)
        {
            collectable.Resave(c_collectable_save_prefix + collcetableIndex);
            GameSaveManager.Singleton.Resave();
        }
    }

    public void OnCollectableCollected(CollectableResource collectable)
    {
        // Every listener with a matching id is notified, so several can share one id.
        for (int i = 0; i < m_listners.Count; ++i)
        {
            if (m_listners[i].GetListnerId().Equals(collectable.CollectedListnerId))
            {
                m_listners[i].OnListnersResourceCollected();
            }
        }

        // Swap-removal keeps slots packed. With 5 items and index 1 collected, item 4 moves to
        // index 1, is saved to slot 1, and the list shrinks to 4.
        for (int i = 0; i < m_collectables.Count; ++i)
        {
            if(m_collectables[i] == collectable)
            {
                if(i == m_collectables.Count - 1)
                {
                    m_collectables.RemoveAt(i);
                    break;
                }
                else
                {
                    m_collectables[i] = m_collectables[m_collectables.Count - 1];
                    m_collectables[i].Resave(c_collectable_save_prefix + i);
                    m_collectables.RemoveAt(m_collectables.Count - 1);
                }
            }
        }

        // The count is written again so the next load reads only live slots.
        GameSaveManager.Singleton.SetInt(c_num_collectables_save_id, m_collectables.Count);
        GameSaveManager.Singleton.Resave();
    }

    /// <summary>
    /// After a floor move, a workplace's waiting collectables take its new id, saved in their
    /// slots.
    /// </summary>
    public void ChangeListnerId(string oldId, string newId, ResourceManager.ResourcesTypes resourceType)
    {
        for (int i = 0; i < m_collectables.Count; ++i)
        {
            // Only collectables whose listener id actually changed are saved again.
            if (m_collectables[i].ChangeListnerId(oldId, newId, resourceType))
            {
                m_collectables[i].Resave(c_collectable_save_prefix + i);
            }
        }
        GameSaveManager.Singleton.Resave();
    }

    public void AddCollectedResourceListner(CollectedResourceListner listner)
    {
        // Listeners already registered are not added twice.
        if (!m_listners.Contains(listner))
            m_listners.Add(listner);
    }

    public void RemoveCollectedResourceListner(CollectedResourceListner listner)
    {
        m_listners.Remove(listner);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
