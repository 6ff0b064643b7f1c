/*
 * Point2PointMover that carries a score and combo value to an end point. When the move ends it
 * stops its particle emission and destroys itself 5 s later, so trailing particles can fade.
 */
using UnityEngine;
using System.Collections;

public class ScoreCarrier : Point2PointMover
{
    int m_carriedScore;
    int m_carriedCombo = 1;

    public ParticleSystem m_carrySystem;

    bool m_effectFinished;

    public int CarriedScore
    {
        get
        {
            return m_carriedScore;
        }
    }

    public int CarriedCombo
    {
        get
        {
            return m_carriedCombo;
        }
    }

    /// <summary>
    /// Converts the move's end point to a board cell and clamps it to the board, so an end point
    /// off the board still gives a valid cell.
    /// </summary>
    public Point2 EndPointBoardPos
    {
        get
        {
            Point2 boardPos = GameBoardMath.Singleton.GetBoardPosition(m_endPoint);
            GameBoardMath.Singleton.ClampPointToBoard(ref boardPos);
            return boardPos;
        }
    }

    public void CarryScoreTime(Vector3 endPoint, int score, int combo, Point2PointMover.Listner listner, float moveTime, GameBall.Tpe carryForBall = GameBall.Tpe.Count)
    {
        // Moves shorter than 0.2 s are lengthened to 0.2 s.
        if (moveTime < 0.2f)
        {
            moveTime = 0.2f;
        }
        m_carriedScore = score;
        m_carriedCombo = combo;
        MoveToPoint(endPoint, moveTime, listner);

        if (carryForBall != GameBall.Tpe.Count)
        {
            // The trail is tinted with the ball's UI colour only when a ball type is given.
            m_carrySystem.startColor = GameBoard.Singleton.GetBallPrefab(carryForBall).m_uiBallColor;
        }
    }

    public void CarryScore(Vector3 endPoint, int score, int combo, Point2PointMover.Listner listner, float moveSpeed, GameBall.Tpe carryForBall = GameBall.Tpe.Count)
    {
        // The time is the distance in x and y only (the cast drops z) divided by the speed.
        // Example: a distance of 4 at speed 10 gives 0.4 s, before the 0.2 s minimum.
        CarryScoreTime(endPoint, score, combo, listner, ((Vector2)(endPoint - transform.position)).magnitude / moveSpeed, carryForBall);
    }

    protected override void Update()
    {
        // While m_effectFinished is set, the base movement update is skipped.
        if (m_effectFinished)
        {
            return;
        }
        base.Update();
    }

    protected override  void OnMoveEnded()
    {
        // The base handling runs first, before the emission stops and the delayed destroy starts.
        base.OnMoveEnded();
        m_carrySystem.enableEmission = false;
        StartCoroutine(DestroyDelayed());
    }

    IEnumerator DestroyDelayed()
    {
        // The delay leaves time for particles already emitted to finish before the object and its
        // system are destroyed.
        yield return new WaitForSeconds(5.0f);
        Destroy(gameObject);
    }
}
