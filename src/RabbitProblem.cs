/*
 * Base for a floor problem tied to one rabbit: it stores the floor, rabbit index and problem ID,
 * and on solve reports to analytics and then to the floor with the alert's position and experience
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class RabbitProblem : MonoBehaviour
{
    private ResidentialFloor m_problemFloor;
    private int m_problemInRabbitNr;
    private int m_problemID;

    public Image m_problemAlertImage;

    public int m_problemExperience = 1;

    public virtual void Initialize(ResidentialFloor problemFloor, int problemInRabbitNr, int problemID)
    {
        m_problemFloor = problemFloor;
        m_problemInRabbitNr = problemInRabbitNr;

        m_problemID = problemID;
    }

    public virtual void ProblemSolved()
    {
        PlayerAnalyticsManager.Singleton.OnRabbitProblemSolved();
        // The alert image's world position is passed so the floor can place its reward feedback
        // there.
        m_problemFloor.ProblemSolved(m_problemAlertImage.transform.position, m_problemExperience, m_problemInRabbitNr);
    }

    public int GetProblemID()
    {
        return m_problemID;
    }
}
