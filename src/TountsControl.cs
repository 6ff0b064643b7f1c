/*
 * Shows short praise banners during play. PlayTountIfNeeded picks the last entry in
 * m_orderedTounts whose combo, score and ball minimums are all met, sets its localized text,
 * colours and sound, and plays the taunt animation. ReportEndGameCollections shows a separate
 * end-game banner only once until OnLevelResurrected clears its flag. Each show activates the
 * GameObject, and its own Update deactivates it 3 s later. A static Singleton is set in Awake and
 * cleared in OnDestroy, and LastPlayedTountIdx sets the strength of the board shake on ball
 * collection.
 */
using UnityEngine;
using UnityEngine.UI;

public class TountsControl : MonoBehaviour
{
    public static TountsControl Singleton { get; set; }

    Animator m_animator;
    /// <summary>
    /// Each show resets the countdown to this value.
    /// </summary>
    const float c_timeToDisableAfterTountStart = 3.0f;  //makes the GameObject inactive after 3 seconds

    public Text m_toutText;

    bool m_endGameCollectionsReported = false;

    [System.Serializable]
    public class TountDesc
    {
        public int minCombo;
        public int minScore;
        public int minBalls;
        public string textId = string.Empty;
        public Color backColor = Color.red;
        public Color color = Color.red;
        public SharedSoundsManager.ESounds sound = SharedSoundsManager.ESounds.Tount_1;
    }

    public Image[] m_backgrounds;
    /// <summary>
    /// Searched from the end, so the last qualifying entry wins. With combo minimums 2, 4 and 6, a
    /// combo of 5 fails index 2, passes index 1, and shows index 1.
    /// </summary>
    public TountDesc[] m_orderedTounts;

    public string m_tountAnimName = "TountsControlTount";
    public string m_cosmicFestAnimName = "TountsControlCosmicFest";

    float m_timeToDisableControl = c_timeToDisableAfterTountStart;

	/// <summary>Last tount index started from m_orderedTounts, -1 if none</summary>
    public int LastPlayedTountIdx { get; private set; } 

    public Color m_endGameTextColor = Color.green;
    public Color m_endGameBackColor = Color.red;

    public int m_costmicFestMinScoreForWow = 100;

    void Awake()
    {
        Singleton = this;

        m_animator = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        // Deactivated after Awake registers the singleton, so callers can still reach it. Update
        // does not run while it is inactive.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    public void OnCosmicFestScoreAdded(int scoreAdded)
    {
        // Only plays a sound for a large cosmic fest score, with no banner.
        if(scoreAdded >= m_costmicFestMinScoreForWow)
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.Tount_2, 1, false);
        }
    }

    public void PlayTountIfNeeded(int scoreAchieved, int combo, int numBallsCollected)
    {
        bool isPlaying = SetLocalizedTountAndPlaySound(scoreAchieved, combo, numBallsCollected);
        if (isPlaying == false)
        {
            return;
        }

        ShowInternal(m_tountAnimName);
    }

	/// <summary> Called on each ball collections, NOT only on Tount collection</summary>
    public void PlayEffectsOnBallCollectionFX()
    {
        // Skips while the board is already shaking, so shakes do not stack.
        if (BoardShaker.m_Singleton.IsShaking)
        {
            return;
        }

        // call always - if tount idx is neg - consider it zero shake
        BoardShaker.m_Singleton.AddShake(LastPlayedTountIdx);
    }

    public void ReportEndGameCollections()
    {
        // Once-only guard, which OnLevelResurrected resets so a resurrected level can show the
        // banner again.
        if (m_endGameCollectionsReported)
        {
            return;
        }
        m_endGameCollectionsReported = true;

        m_toutText.text = LocalizationSystem.m_Singleton.GetLocalizedString("cosmic_fest_id");
        for (int i = 0; i < m_backgrounds.Length; ++i)
        {
            m_backgrounds[i].color = m_endGameBackColor;
        }
        m_toutText.color = m_endGameTextColor;

        ShowInternal(m_cosmicFestAnimName);
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.CosmicFestival, 1, true);
    }

    public void OnLevelResurrected()
    {
        m_endGameCollectionsReported = false;
    }
    
    void ShowInternal(string animName)
    {
        gameObject.SetActive(true);
        m_animator.Play(animName, 0, 0.0f);
        // Showing again while visible restarts the full 3 s.
        m_timeToDisableControl = c_timeToDisableAfterTountStart;
    }

    // Update is called once per frame
    void Update()
    {
        m_timeToDisableControl -= Time.deltaTime;
        // Deactivation also stops this Update until ShowInternal activates the object again.
        if (m_timeToDisableControl < 0)
        {
            gameObject.SetActive(false);
        }
    }

    bool SetLocalizedTountAndPlaySound(int scoreAchieved, int combo, int numBallsCollected)
    {
        // Reset first, so a call that matches no entry leaves -1 for the board shake.
        LastPlayedTountIdx = -1;
        for (int i = m_orderedTounts.Length - 1; i >= 0; --i)
        {
            var tount = m_orderedTounts[i];
            // An entry qualifies only when the combo, score and ball minimums are all met, and any
            // one failure moves to the previous entry.
            if (combo < tount.minCombo)
            {
                continue;
            }
            if (scoreAchieved < tount.minScore)
            {
                continue;
            }
            if (numBallsCollected < tount.minBalls)
            {
                continue;
            }

            // Found appropriate tount, set it up and call audio manager
            m_toutText.text = LocalizationSystem.m_Singleton.GetLocalizedString(tount.textId);
            for (int j = 0; j < m_backgrounds.Length; ++j)
            {
                m_backgrounds[j].color = tount.backColor;
            }
            m_toutText.color = tount.color;

            SharedSoundsManager.Singleton.PlaySound(tount.sound, 1, true);

            LastPlayedTountIdx = i;
            return true;
        }

        return false;
    }
}
