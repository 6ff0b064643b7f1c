// Stand-in for the Unity engine: UnityEngine.Random. A seeded System.Random (seed 0 at start),
// so runs repeat exactly; setting seed restarts the sequence.
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed;
        static System.Random s_rng = new System.Random(0);

        public static int seed
        {
            get { return s_seed; }
            set { s_seed = value; s_rng = new System.Random(value); }
        }

        // 0..1, both ends included.
        public static float value { get { return s_rng.Next(0, 16777217) / 16777216f; } }

        // min..max, both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min..max-1; returns min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    float x = value * 2f - 1f, y = value * 2f - 1f;
                    if (x * x + y * y <= 1f)
                        return new Vector2(x, y);
                }
            }
        }
    }
}
