/*
 * Base class for a map level button. It looks up its campaign level from the index given by
 * SetLevelIdx, then shows one of the locked, unlocked or finished-inactive visual sets and replays
 * the enter animation; the unlocked set can be split into won and never-played looks. SetLevelIdx
 * has to run before Start, because Start fetches the level once and RefreshVisualization reads it.
 * RefreshVisualization can be called again later to redraw after the level's state changes, and
 * subclasses hook in by overriding the Set...Vis methods and OnClicked.
 */
using Plugins.SharedLogic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreePlayMapBtnBase : MonoBehaviour
{
    public Transform m_unlockedVis;
    public Transform m_unlockedNevePlayedVis;
    public Transform m_lockedVis;
    public Transform m_finishedIncativeVis;
    public Transform[] m_objectsToShowOnUnlockedNevePlayedVis;
    public Animator[] m_animators;

    protected CampaignLvl m_lvl;
    /// <summary>
    /// Stays -1 until SetLevelIdx is called; Start passes it to GetLevel, so it must be set before
    /// then.
    /// </summary>
    protected int m_levelIdx = -1;

    public string m_enterAnimationName = "Base Layer.Enter";

    public int LevelIdx { get { return m_levelIdx; } }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        m_lvl = CampaignManager.Singleton.GetLevel(m_levelIdx);
        RefreshVisualization();
    }


    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Picks the visual state: a level that cannot be played is locked, a playable barrier that is
    /// won shows the finished-inactive set, and any other playable level, won or not, shows the
    /// unlocked set.
    /// </summary>
    public void RefreshVisualization()
    {
        if (m_lvl.CanBePlayed)
        {
            if (m_lvl.IsBarrier)
            {
                if (m_lvl.IsWon)
                {
                    SetFinishedInactiveVis();
                }
                else
                {
                    SetUnlockedVis();
                }
            }
            else
            {
                SetUnlockedVis();
            }
        }
        else
        {
            SetLockedVis();
        }
    }

    protected virtual void SetLockedVis()
    {
        // m_unlockedVis and m_lockedVis are used without null checks in all three Set...Vis
        // methods, so they must be assigned; the never-played and finished-inactive sets are
        // optional.
        m_unlockedVis.gameObject.SetActive(false);
        if (m_unlockedNevePlayedVis != null)
        {
            m_unlockedNevePlayedVis.gameObject.SetActive(false);
        }
        m_lockedVis.gameObject.SetActive(true);
        if (m_finishedIncativeVis != null)
        {
            m_finishedIncativeVis.gameObject.SetActive(false);
        }

        StartCoroutine(PlayShowAnimDelayed(false));
    }

    protected virtual void SetUnlockedVis()
    {
        // With a never-played set assigned, won levels show m_unlockedVis and unwon ones show the
        // never-played set; without it, m_unlockedVis is shown either way.
        if (m_unlockedNevePlayedVis != null)
        {
            m_unlockedVis.gameObject.SetActive(m_lvl.IsWon);
            m_unlockedNevePlayedVis.gameObject.SetActive(!m_lvl.IsWon);
        }
        else
        {
            m_unlockedVis.gameObject.SetActive(true);
        }

        m_lockedVis.gameObject.SetActive(false);
        if (m_finishedIncativeVis != null)
        {
            m_finishedIncativeVis.gameObject.SetActive(false);
        }

        // Only an unwon unlocked level takes the delayed-reveal path in PlayShowAnimDelayed.
        StartCoroutine(PlayShowAnimDelayed(!m_lvl.IsWon));
    }

    protected virtual void SetFinishedInactiveVis()
    {
        m_unlockedVis.gameObject.SetActive(false);
        if (m_unlockedNevePlayedVis != null)
        {
            m_unlockedNevePlayedVis.gameObject.SetActive(false);
        }
        m_lockedVis.gameObject.SetActive(false);
        if (m_finishedIncativeVis != null)
        {
            m_finishedIncativeVis.gameObject.SetActive(true);
        }

        StartCoroutine(PlayShowAnimDelayed(false));
    }

    public virtual void OnClicked()
    {
    }

    /// <summary>
    /// Restarts the enter animation of each active animator: Play on layer 0 at normalized time 0
    /// starts the state from its beginning. For a never-played level, the extra objects stay hidden
    /// for the first 0.1 seconds of the animation and are then shown again.
    /// </summary>
    private IEnumerator PlayShowAnimDelayed(bool unlockNeverPlayed)
    {
        if (unlockNeverPlayed)
        {
            for (int i = 0; i < m_objectsToShowOnUnlockedNevePlayedVis.Length; ++i)
            {
                m_objectsToShowOnUnlockedNevePlayedVis[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_animators.Length; ++i)
        {
            // Animators on inactive objects, such as those under a visual set just turned off, are
            // skipped.
            if (m_animators[i].gameObject.activeInHierarchy)
            {
                m_animators[i].Play(m_enterAnimationName, 0, 0);
            }
        }

        if (unlockNeverPlayed)
        {
            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < m_objectsToShowOnUnlockedNevePlayedVis.Length; ++i)
            {
                m_objectsToShowOnUnlockedNevePlayedVis[i].gameObject.SetActive(true);
            }
        }
    }

    public void SetLevelIdx(int idx)
    {
        m_levelIdx = idx;
    }
}
