/*
 * Timed game mode in which the clock counts down only after the first collected ball. The shown
 * score rises toward a target after each set and otherwise drains every second. Collecting a set
 * recomputes the points, raises the target and picks a rise speed; Update animates m_currScore
 * toward the target and decays it afterwards. The game ends when time runs out or when the total
 * passes the third star score.
 */
using System;
using Mathf = UnityEngine.Mathf;

public class GameModeTimeMode : GameModeBase 
{
    public GameModeTimeMode(GameConfigData.GameModeDesc desc):base(desc)
    {
        // In this mode numMoves is used as the starting number of seconds.
        m_timeLeft = desc.numMoves;
        HUDMovesCounter.Singleton.SetNumSeconds(m_timeLeft);
    }

	/// <summary>
	/// A total strictly greater than StarScores[2] ends the game early.
	/// </summary>
	protected override void EndGameIfConditionsAreMet()
	{
        if(m_totalScore > TDLevelManager.m_Singleton.m_lvl.StarScores[2])
        {
            m_gameStarted = false;
            GameBoard.Singleton.EndGame();
        }
	}

	public float m_timeLeft;
    public float CurrScore{get{return m_currScore;}}
    public float m_currScore;
    public float m_scoreChangeTime = 1.2f;
    public float m_scoreChangeSpeed = 1.0f;
    public float m_scoreDecreaseSpeed = 10.0f;
    public bool GameStarted{get{return m_gameStarted;}}
    public bool m_gameStarted;
    public bool m_isRaising;
    public bool m_needBreak;
    public bool NeedBreak {
        get {return m_needBreak;}
        set {m_needBreak = value;}
    }

    /// <summary>
    /// StarScores[0] is reused as the drain per second, and StarScores[1] as the starting value of
    /// both the target and the shown score.
    /// </summary>
    public override void Start()
    {
        m_scoreDecreaseSpeed = TDLevelManager.m_Singleton.m_lvl.StarScores[0];
        m_totalScore = TDLevelManager.m_Singleton.m_lvl.StarScores[1];
        m_currScore  = TDLevelManager.m_Singleton.m_lvl.StarScores[1];
    }

    public override void Update()
    {
        if(m_gameStarted)
        {
            m_timeLeft -= UnityEngine.Time.deltaTime;

            // Rising phase: the score climbs at the speed set in OnSetCollected until it reaches
            // the target, then switches to draining and raises m_needBreak.
            if(m_isRaising)
            {
                if(m_currScore < m_totalScore)
                {
                    m_currScore += UnityEngine.Time.deltaTime * m_scoreChangeSpeed;
                }
                else
                {
                    m_isRaising = false;
                    m_needBreak = true;
                }
            }
            else
            {
                m_currScore -= UnityEngine.Time.deltaTime * m_scoreDecreaseSpeed;

                if (m_currScore < 0)
                {
                    m_currScore = 0;
                }

                // While draining, the target follows the truncated shown score, so the next gain
                // starts from the drained value.
                m_totalScore = (int)m_currScore;
            }
        }

        // This check sits outside the started test. After time is clamped to 0 it no longer fires,
        // so EndGame runs only once from here.
        if(m_timeLeft < 0)
        {
            m_gameStarted = false;
            m_timeLeft = 0;
            GameBoard.Singleton.EndGame();
        }

        HUDMovesCounter.Singleton.SetNumSeconds(m_timeLeft);
    }//Update

    public override void OnBallCollected()
    {
        if(!m_gameStarted)
        {
            m_gameStarted = true;
        }

        GameCompanionManager.Singleton.OnMovePerformed();
    }

    public override void OnSetCollected(
        GameBoardMath.BoardSearchPieceSet set,
        int numDestrLifesTaken)
    {
        int points = GetPointsForNumBalls(set.pieces.Count);
        points    += GetPointsForDestroyableBrick(numDestrLifesTaken);

        int bonusTimePoints = GetBonusPointsForSet(set.pieces.Count);
        points    += bonusTimePoints;

        int combo = GetComboFromSet(set);

        SetStreakScore(points,combo,set.pieces.Count,bonusTimePoints, false);

        AddToTotalScore(points,bonusTimePoints,combo);

        // The speed is chosen so the gap closes in m_scoreChangeTime seconds. Example: a target of
        // 150, a shown score of 90 and a time of 1.2 give 50 per second.
        m_scoreChangeSpeed = (m_totalScore - m_currScore) / m_scoreChangeTime;

        m_isRaising = true;

        m_needBreak = true;
    }

    public override void StopGameMode()
    {
        m_gameStarted = false;
    }

    public override void GiveSecondChance()
    {
        // Adds ten seconds. The clock only resumes once m_gameStarted is set again, which happens
        // on the next collected ball.
        m_timeLeft += 10.0f;
    }
}
