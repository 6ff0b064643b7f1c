/*
 * Owns at most one live companion at a time, plus the queue of types still to spawn in this
 * session. The queue is built in Start, and the first companion appears two seconds later. Each
 * OnMovePerformed call adds a charge, and the companion is dropped if its type no longer has a
 * use. When a companion finishes or is dropped, OnCompanionDestroyed spawns the next queued type
 * and resets charges to zero. Listeners are told of each spawn and each charge change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameCompanionManager : MonoBehaviour
{
    CompanionBase m_companion;

    List<Listner> m_listners = new List<Listner>(2);

    public static GameCompanionManager Singleton {get;private set;} 

    private void Awake()
    {
        Singleton = this;
    }

    /// <summary>
    /// Types still to spawn, front first. Each entry is consumed once, and the list is refilled
    /// only by CreatePendingCompanionsList.
    /// </summary>
    List<CompanionBase.Tpe> m_pendingCompanionsList =
        new List<CompanionBase.Tpe>(10);

    public Transform m_companionSpawnPlace;
    public int CompanionCharges{get{return m_companionCharges;}}
    /// <summary>
    /// Clamped to the current companion's NeededCharges in SetNumCharges; with no companion it is
    /// not clamped.
    /// </summary>
    int m_companionCharges;

    public int NeededCompanionCharges {get {return m_companion.NeededCharges;}}

    private void Start()
    {
        CreatePendingCompanionsList();

        StartCoroutine(CreateCompanionDelayed());
    }

    System.Collections.IEnumerator CreateCompanionDelayed()
    {
        yield return new WaitForSeconds(2.0f);

        CreateNewCompanionIfPossible();
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    /// <summary>
    /// The spawn happens before the reset, so the new companion, already stored in m_companion,
    /// receives the 0 count.
    /// </summary>
    public void OnCompanionDestroyed()
    {
        m_companion = null;
        CreateNewCompanionIfPossible();
        SetNumCharges(0);
    }

    void CreateNewCompanionIfPossible()
    {
        CompanionBase.Tpe tpeToSpawn = GetNextCompanionToCreateAndRemoveFromList();

        if(tpeToSpawn == CompanionBase.Tpe.None)
        {
            return;
        }

        CompanionBase companionPrefab = CompanionManager.Singleton.GetCompanionPrefab(tpeToSpawn);

        m_companion = Instantiate(companionPrefab,
                                    m_companionSpawnPlace.transform.position,                                       m_companionSpawnPlace.transform.rotation);

        m_companion.transform.parent = m_companionSpawnPlace.transform;

        for(int i=0;i<m_listners.Count;i++)
        {
            m_listners[i].OnCompanionCreated();
        }

        TutorialManager.Singleton.OnCompanionCreatedNow();
    }

    /// <summary>
    /// A useless companion is removed first, which spawns a replacement and zeroes charges, so the
    /// move then leaves the count at 1.
    /// </summary>
    public void OnMovePerformed()
    {
        if(m_companion != null)
        {
            if(!CompanionBase.DoesCompanionMakeSense(m_companion.CompanionTpe))
            {
                m_companion.OnCompanionBecomeUseless();
            }
        }

        SetNumCharges(m_companionCharges+1);
    }

    /// <summary>
    /// Clamping keeps the count equal to NeededCharges once reached, which is the exact test
    /// CompanionBase uses for full charge. Example: with 5 needed and a count of 5, another move
    /// gives 6, which is stored as 5.
    /// </summary>
    void SetNumCharges(int numCharges)
    {
        m_companionCharges = numCharges;

        if(m_companion != null)
        {
            if(m_companionCharges > m_companion.NeededCharges)
            {
                m_companionCharges = m_companion.NeededCharges;
            }

            m_companion.OnNumChargesChanged(m_companionCharges);
        }

        for(int i=0;i<m_listners.Count;i++)
        {
            m_listners[i].OnNumChargesChanged();
        }
    }

    public void OnBallTappedWhileSelected(int x,int z)
    {
        if(m_companion)
        {
            m_companion.OnBallTappedWhileSelected(x,z);
        }
    }

    /// <summary>
    /// Keeps only types that are unlocked, used and currently useful. Each one is inserted at a
    /// random index, which shuffles the list. LINQ's stable OrderBy then puts priority 0 types
    /// first while keeping the random order within each priority.
    /// </summary>
    void CreatePendingCompanionsList()
    {
        m_pendingCompanionsList.Clear();

        for(int x=0;x<(int)CompanionBase.Tpe.Count;x++)
        {
            CompanionBase.Tpe tpe = (CompanionBase.Tpe)x;

            if(!CompanionManager.Singleton.IsCompanionUnlocked(tpe))continue;

            if(!CompanionManager.Singleton.IsCompanionUsed(tpe))continue;

            if(!CompanionBase.DoesCompanionMakeSense(tpe))continue;

            if(m_pendingCompanionsList.Count == 0)
            {
                m_pendingCompanionsList.Add(tpe);
            }
            else
            {
                m_pendingCompanionsList.Insert(Random.Range(0,m_pendingCompanionsList.Count+1),tpe);
            }
        }

        m_pendingCompanionsList = m_pendingCompanionsList.OrderBy<CompanionBase.Tpe,int>(CompanionBase.GetCompanionSortPrioirty).ToList<CompanionBase.Tpe>();
    }

    public void ResupplyCompanions()
    {
        CreatePendingCompanionsList();
    }

    /// <summary>
    /// Prunes types that lost their use since the list was built; i-- re-checks the element that
    /// slid into the removed slot. Returns None when nothing is left, in which case no companion is
    /// spawned.
    /// </summary>
    CompanionBase.Tpe GetNextCompanionToCreateAndRemoveFromList()
    {
        for(int i=0;i<m_pendingCompanionsList.Count; i++)
        {
            if(!CompanionBase.DoesCompanionMakeSense(m_pendingCompanionsList[i]))
            {
                m_pendingCompanionsList.RemoveAt(i);
                i--;
            }
        }

        if(m_pendingCompanionsList.Count == 0)
        {
            return CompanionBase.Tpe.None;
        }

        const int ind = 0;

        CompanionBase.Tpe result = m_pendingCompanionsList[ind];

        m_pendingCompanionsList.RemoveAt(ind);

        return result;
    }

    public void ClickCompanionExternal()
    {
        m_companion.OnButtonClicked();
    }

    public void AddListner(Listner listner)
    {
        m_listners.Add(listner);
    }
    public interface Listner
    {
        void OnCompanionCreated();

        void OnNumChargesChanged();
    }

    /// <summary>
    /// Unity's object-to-bool conversion is false when the companion is null or destroyed.
    /// </summary>
    public bool HasCompanion { get { return m_companion; }}

    public bool IsSelected { get { if(m_companion) return m_companion.IsSelected; return false;}}

    public bool IsBusy { get { if(m_companion) return m_companion.IsBusy; return false;}}
}
