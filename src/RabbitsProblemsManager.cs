/*
 * Holds the RabbitProblem array configured on its prefab and hands out either a random index into
 * it or the problem at a given index. Singleton instantiates the RabbitsProblemsManager prefab on
 * first access.
 */
using UnityEngine;

public class RabbitsProblemsManager : MonoBehaviour
{
    //singleton
    private static RabbitsProblemsManager m_singleton = null;
    //array with description of rabbits
    public RabbitProblem[] m_rabbitProblems;

    public static RabbitsProblemsManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject RabbitDataManagerPrefab = (GameObject)Instantiate(Resources.Load("RabbitsProblemsManager"));
                m_singleton = RabbitDataManagerPrefab.GetComponent<RabbitsProblemsManager>();
            }
            return m_singleton;
        }
    }

    public int GetRandomProblemID()
    {
        // The upper bound is exclusive, so indexes run 0..Length-1; with an empty array this
        // returns 0, which GetRabbitProblem cannot index.
        return UnityEngine.Random.Range(0, m_rabbitProblems.Length);
    }

    public RabbitProblem GetRabbitProblem(int problemID)
    {
        return m_rabbitProblems[problemID];
    }
}
