/*
 * Keeps the running total shown on the HUD, fed by score carriers. CreateCarrier spawns a carrier
 * that flies to m_scoreCarrierEndPlace and marks the counter as waiting. When the carrier lands,
 * OnP2PMoveEnded adds its score, clamps the total at zero, updates the extra listeners and
 * animates the text up from the old total.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDTotalScoreCounter : MonoBehaviour
    , Point2PointMover.Listner
{
    public Transform m_scoreCarrierEndPlace;
    public ScoreAnimator m_totalScoreText;
    private int m_displayedScore = 0;

    public ScoreCarrier m_carrierPrefab;
    private bool m_waitingForCarrier = false;
    private float m_displayedStarsScore = 0;
    /// <summary>
    /// Listeners added before Start are initialized there; listeners added later are not.
    /// </summary>
    private List<ExtraListener> m_extraListeners = new List<ExtraListener>(3);
    public void AddExtraListener(ExtraListener listener)
    {
        m_extraListeners.Add(listener);
    }
    void Awake()
    {
        Singleton = this;
    }
                
	// Use this for initialization
	public virtual void Start () 
    {
        m_totalScoreText.SetScoreNoAnim(0);
        foreach(ExtraListener listener in m_extraListeners)
        {
            listener.Initialize();
        }
	}

    void OnDestroy()
    {
        Singleton = null;
    }

    public int DisplayedScore
    {
        get { return m_displayedScore; }
    }

    public bool IsBusy
    {
        // Busy while a carrier is flying or the text is still counting.
        get { return m_waitingForCarrier || m_totalScoreText.IsAnimating; }
    }

    public virtual void OnP2PMoveEnded(Point2PointMover mover)
    {
        ScoreCarrier carrier = (ScoreCarrier)mover;
        // Example: a total of 30 and a carried score of -50 give 0, and the text animates from 30
        // to 0. The field update below ends at the same clamped value.
        int newScore = m_displayedScore + carrier.CarriedScore;

        if (newScore < 0)
            newScore = 0;

        foreach (ExtraListener listener in m_extraListeners)
        {
            listener.UpdateExtraHUDInfo(newScore);
        }
        m_totalScoreText.AnimateFromTo(m_displayedScore, newScore, GameBall.Tpe.Count);        
        m_displayedScore += carrier.CarriedScore;

        if(m_displayedScore < 0)
            m_displayedScore = 0;

        // One flag covers all carriers, so with two carriers in flight the first arrival clears
        // it.
        m_waitingForCarrier = false;
    }
	
	// Update is called once per frame
	void Update () 
    {

    }

    public void CreateCarrier(Vector3 startPlaceHUD, int scoreToCarry)
    {
        ScoreCarrier newCarrier = Object.Instantiate<ScoreCarrier>(m_carrierPrefab, startPlaceHUD, Quaternion.identity);
        newCarrier.CarryScore(m_scoreCarrierEndPlace.position, scoreToCarry, 1, this, 500f, GameBoard.Singleton.LastCollectionTpe);

        m_waitingForCarrier = true;
        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.TotalScoreIncrease, 1, true);
    }

    public void AddDisplayedScoreListner(ScoreAnimator.ScoreListner lisner)
    {
        m_totalScoreText.AddScoreListner(lisner);
    }

    // Singleton
    public static HUDTotalScoreCounter Singleton{ get; private set; }

    public interface ExtraListener
    {
        void Initialize();
        void UpdateExtraHUDInfo();
        void UpdateExtraHUDInfo(float score);
    }
}
