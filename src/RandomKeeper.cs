using UnityEngine;

/// <summary>
/// The board's random numbers, seeded with the seed the level was started with, so a contest
/// deals every player the same boards. It belongs to the scene: the next level gets a new one.
/// </summary>
public class RandomKeeper : MonoBehaviour
{
    RandomGenerator m_generator = new RandomGenerator();

    private static RandomKeeper m_singleton = null;

    public static RandomKeeper Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("RandomKeeper"));
                m_singleton = inst.GetComponent<RandomKeeper>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        m_generator.Initialize(InformationExchanger.Singleton.m_nextContestSeed);
    }

    public int Range(int min, int max)
    {
        return m_generator.Range(min, max);
    }
}
