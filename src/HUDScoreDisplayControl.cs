/*
 * Queues each score collection and plays it on the HUD score display, one at a time.
 * OnScoreIncreased spawns a ScoreCarrier that flies from the board to this object, and appends a
 * CachedComboMessage to the queue. OnP2PMoveEnded marks the matching message as arrived. Update
 * starts the head message only when nothing is playing and its carrier has landed. Animation-end
 * callbacks then step through the add clip, an optional combine clip that multiplies the shown
 * score by the combo, and a hide or loose clip, after which the head message is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDScoreDisplayControl : MonoBehaviour
    , Point2PointMover.Listner
    , SingleAnimPlayer.Listner
{
    /// <summary>
    /// Combine clip variants. Index 0 is the fallback and must exist, because
    /// GetCombineAnimToPlayNow reads it whenever no other entry matches.
    /// </summary>
    public CombineAnim[] m_combineAnims;

    const string c_ScoreLooseAnim = "Base Layer.Loose";
    const string c_ScoreAddAnim = "Base Layer.AddScore";
    const string c_ScoreSubtractAnim = "Base Layer.AddScore";
    const string c_ScoreHiddenAnim = "Base Layer.Hidden";

    /// <summary>
    /// Which step of the head message's sequence is playing. None lets the next Update start the
    /// queue head.
    /// </summary>
    private CurrPlayedAnim m_currPlayedAnim = CurrPlayedAnim.None; 

    public ScoreCarrier m_scoreCarrierPrefab;
    
    public Text m_comboText;
    public Transform m_comboParent;
    public ScoreAnimator m_currScoreDisplay;
    public SingleAnimPlayer m_combinedScoreAnimPlayer;

    public HUDComboMessage m_comboMessagePrefab;
    public Transform m_comboMessageParent;


    private List<CachedComboMessage> m_cachedMessages = new List<CachedComboMessage>(5);
    private int m_totalCosmicFestScore;
    private bool m_cosmicFestSequenceEnded;

    public bool IsBusy
    {
        // True while any clip plays or any message is queued, including messages whose carrier is
        // still flying.
        get { return m_currPlayedAnim != CurrPlayedAnim.None || m_cachedMessages.Count > 0;}
    }

    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        Singleton = null;
    }

    void Update()
    {
        // Only the head is checked, so messages play in the order they were queued. A later
        // carrier that lands first waits until the head's carrier lands.
        if (m_currPlayedAnim == CurrPlayedAnim.None && m_cachedMessages.Count > 0 && m_cachedMessages[0].carrierArrived)
        {
            StartNewScoreSequence();
        }
    }

    /// <summary>
    /// Returns false when the combo is 0 or 1 or the score is 0, leaving the caller to hide
    /// instead. In those cases multiplying would not change the shown value.
    /// </summary>
    bool PlayCombineAnimIfNeeded()
    {
        if (m_cachedMessages[0].combo == 1)
            return false;

        if (m_cachedMessages[0].combo == 0)
            return false;

        if (m_cachedMessages[0].score == 0)
            return false;

        int combineType = m_cachedMessages[0].combo - 1;

        m_currPlayedAnim = CurrPlayedAnim.CombineAnim;

        CombineAnim anim = GetCombineAnimToPlayNow();
        // Passing this makes OnAnimationEnded fire when the combine clip ends, which moves the
        // sequence on to hiding.
        m_combinedScoreAnimPlayer.PlayAnimation(anim.animName, this);
        // Example: score 40, combo 3 and scoreCombineLength 0.18 make the display count from 40 to
        // 120 in 0.144 seconds, which is 80% of scoreCombineLength.
        m_currScoreDisplay.AnimateFromTo(m_cachedMessages[0].score, m_cachedMessages[0].score * m_cachedMessages[0].combo, anim.scoreCombineLength * 0.8f, m_cachedMessages[0].lastCollectionTpe);

        SharedSoundsManager.Singleton.PlaySound(anim.sound, 1, false);
        return true;
    }

    public void OnScoreIncreased(int score, int combo, int bonus, int numBallsCollected, bool scoreLost)
    {
        // The carrier starts at the board's last collection point and flies to this HUD element.
        // Its arrival is what lets the queued message play.
        ScoreCarrier newCarrier = Object.Instantiate<ScoreCarrier>(m_scoreCarrierPrefab, GameBoard.Singleton.LastCollectionPlace, Quaternion.identity);

        Vector3 targetPos = transform.position;
        newCarrier.CarryScoreTime(targetPos, score, combo, this, 1, GameBoard.Singleton.LastCollectionTpe);

        if (bonus > 0)
        {
            HUDComboMessage bonusMsg = Object.Instantiate<HUDComboMessage>(m_comboMessagePrefab);
            Vector3 bonusMsgPos = (Vector3)GameBoardMath.Singleton.GetPointPos(GameBoard.Singleton.LastTouchedBallPos.x, GameBoard.Singleton.LastTouchedBallPos.z);
            bonusMsg.Initialize(bonusMsgPos, bonus);
            bonusMsg.transform.SetParent(m_comboMessageParent);
        }

        SharedSoundsManager.Singleton.PlayBallsCollectedSound(score, combo, numBallsCollected);

        CachedComboMessage message = new CachedComboMessage();
        // The bonus is folded into the queued score, so the combine multiplies it too: score 30,
        // bonus 10 and combo 2 show 40 and then 80.
        message.score = score + bonus;
        message.numBallsCollected = numBallsCollected;
        message.combo = combo;
        message.scoreLost = scoreLost;
        message.carrierArrived = false;
        message.waitingForCarrier = newCarrier;
        message.lastCollectionPlace = GameBoard.Singleton.LastCollectionPlace;
        message.lastCollectionTpe = GameBoard.Singleton.LastCollectionTpe;
        m_cachedMessages.Add(message);
    }

    public void OnP2PMoveEnded(Point2PointMover mover)
    {
        // Every queued message holding this carrier is marked as arrived. A carrier that is not in
        // the queue changes nothing.
        ScoreCarrier carrier = (ScoreCarrier)mover;
        for (int i=0; i<m_cachedMessages.Count; i++)
            if (m_cachedMessages[i].waitingForCarrier == carrier)
                m_cachedMessages[i].carrierArrived = true;
    }

    /// <summary>
    /// Called only from Update, with a non-empty queue whose head has arrived.
    /// </summary>
    void StartNewScoreSequence()
    {
        // Both branches play the same clip and differ only in the recorded state. Either state
        // leads OnAnimationEnded to try the combine step next.
        if (m_cachedMessages[0].scoreLost)
        {
            m_currPlayedAnim = CurrPlayedAnim.AddScoreAnim;
            m_combinedScoreAnimPlayer.PlayAnimation(c_ScoreAddAnim, this);
        }
        else
        {
            m_currPlayedAnim = CurrPlayedAnim.SubtractScoreAnim;
            m_combinedScoreAnimPlayer.PlayAnimation(c_ScoreAddAnim, this);
        }

        // The multiplier label shows only for combos above 1; for example, combo 3 shows "x3".
        if(m_cachedMessages[0].combo > 1)
        {
            m_comboParent.gameObject.SetActive(true);
            m_comboText.text = "x" + m_cachedMessages[0].combo.ToString();
        }
        else
        {
            m_comboParent.gameObject.SetActive(false);
        }

        // The display counts up from 0 to the message's score in 0.12 seconds.
        m_currScoreDisplay.AnimateFromTo(0, m_cachedMessages[0].score, 0.12f, m_cachedMessages[0].lastCollectionTpe);
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ScoreCounterIncrease, 2, true);
    }

    public void OnQuickCosmicFestAnimFinished()
    {
        m_cosmicFestSequenceEnded = true;
    }

    /// <summary>
    /// Routes the end of each clip to the next step. Add or subtract goes to combine or hide,
    /// combine goes to hide, loose plays the hidden clip and finishes, and any other state just
    /// finishes.
    /// </summary>
    public void OnAnimationEnded(SingleAnimPlayer player)
    {
        if (m_currPlayedAnim == CurrPlayedAnim.AddScoreAnim || m_currPlayedAnim == CurrPlayedAnim.SubtractScoreAnim)
        {
            if (PlayCombineAnimIfNeeded() == false)
            {
                PlayHideAnimAndFinishEverything();
            }
        }
        else if (m_currPlayedAnim == CurrPlayedAnim.LooseAnim)
        {
            // The hidden clip is started without a listener, so its end triggers no further
            // callback.
            m_combinedScoreAnimPlayer.PlayAnimation(c_ScoreHiddenAnim, null);
            OnAnimSequenceFinished();
        }
        else if(m_currPlayedAnim == CurrPlayedAnim.CombineAnim)
        {
            PlayHideAnimAndFinishEverything();
        }
        else
        {
            OnAnimSequenceFinished();
        }
    }

    /// <summary>
    /// Drops the head message and clears the state, so the next Update can start the following
    /// message.
    /// </summary>
    void OnAnimSequenceFinished()
    {
        m_cachedMessages.RemoveAt(0);
        m_currPlayedAnim = CurrPlayedAnim.None;
    }

    /// <summary>
    /// A lost score plays the loose clip and waits for it to end. Any other score is forwarded to
    /// the total counter and the message finishes at once.
    /// </summary>
    void PlayHideAnimAndFinishEverything()
    {
        if (m_cachedMessages[0].scoreLost)
        {
            m_currPlayedAnim = CurrPlayedAnim.LooseAnim;
            m_combinedScoreAnimPlayer.PlayAnimation(c_ScoreLooseAnim, this);

            if (GameModeManager.Singleton.CurrGameMode.IsLoosingScoreCommon())
                SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ScoreCounterScoreLostCommon, 1, true);
            else
                SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.ScoreCounterScoreLost, 1, true);
        }
        else
        {
            m_combinedScoreAnimPlayer.PlayAnimation(c_ScoreHiddenAnim, null);
                        
            // Sends score times combo, matching the value the combine count reached; combo 0 counts
            // as 1, as it plays no combine.
            HUDTotalScoreCounter.Singleton.CreateCarrier(transform.position, m_cachedMessages[0].score * Mathf.Max(1, m_cachedMessages[0].combo));
            OnAnimSequenceFinished();
        }
    }

    /// <summary>
    /// Searches from the last entry down to index 1 for a tountIdx equal to TountsControl's last
    /// played index, so the highest matching index wins. Index 0 is returned when nothing matches,
    /// and its own tountIdx is never compared.
    /// </summary>
    CombineAnim GetCombineAnimToPlayNow()
    {
        for (int i=m_combineAnims.Length-1; i>0; i--)
        {
            if (m_combineAnims[i].tountIdx == TountsControl.Singleton.LastPlayedTountIdx)
                return m_combineAnims[i];
        }

        return m_combineAnims[0];
    }

    // Singleton
    public static HUDScoreDisplayControl Singleton {get; private set;}

    // Types
    private class CachedComboMessage
    {
        public int score;
        public int combo;
        public int numBallsCollected;        
        /// <summary>
        /// The carrier whose arrival gates this message. OnP2PMoveEnded compares it by reference.
        /// </summary>
        public ScoreCarrier waitingForCarrier = null;
        public bool carrierArrived = false;
        public bool scoreLost = false;
        public GameBall.Tpe lastCollectionTpe = GameBall.Tpe.Count;
        public Vector3 lastCollectionPlace = Vector3.zero;
    }

    private enum CurrPlayedAnim
    { 
        None,
        CombineAnim,
        LooseAnim,
        AddScoreAnim,
        SubtractScoreAnim
    }

    [System.Serializable]
    public class CombineAnim
    {
        /// <summary>
        /// Defaults to -1. It is compared with TountsControl.Singleton.LastPlayedTountIdx when
        /// choosing the variant.
        /// </summary>
        public int tountIdx = -1;
        public string animName = "Base Layer.Combine";
        public SharedSoundsManager.ESounds sound = SharedSoundsManager.ESounds.ScoreCounterIncrease;
        public float scoreCombineLength = 0.18f;
    }
}
