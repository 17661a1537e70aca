// Stand-in for Unity's Random (UnityEngine): one seeded sequence; setting the seed restarts the same sequence.
namespace UnityEngine
{
    public static class Random
    {
        static int _seed;
        static System.Random rng = new System.Random(0);

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; rng = new System.Random(value); }
        }

        // min included, max excluded; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        // Both ends included.
        public static float Range(float min, float max)
        {
            double t = rng.Next(0, (1 << 24) + 1) / (double)(1 << 24);
            return (float)(min + (max - min) * t);
        }
    }
}
