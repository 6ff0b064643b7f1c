/// <summary>
/// A random sequence of its own: the same seed gives the same numbers.
/// </summary>
public class RandomGenerator
{
    System.Random m_random = new System.Random(0);

    public void Initialize(int seed)
    {
        m_random = new System.Random(seed);
    }

    /// <summary>
    /// min..max-1, as UnityEngine.Random.Range for ints.
    /// </summary>
    public int Range(int min, int max)
    {
        return m_random.Next(min, max);
    }
}
