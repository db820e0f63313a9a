// Stand-in for the Unity engine (UnityEngine): random numbers (int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();

        public static float value
        {
            get { return (float)(s_rng.Next() / (double)(int.MaxValue - 1)); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            return min < max ? s_rng.Next(min, max) : min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do
                {
                    p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }
    }
}
