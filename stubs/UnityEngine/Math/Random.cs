// Stand-in for the Unity engine: global random numbers, drawn from one System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static int Range(int min, int max)
        {
            return max > min ? _rng.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value
        {
            get { return (float)(_rng.Next(0, 16777217) / 16777216.0); }
        }
    }
}
