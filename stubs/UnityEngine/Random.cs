// Stand-in for the Unity engine: Random (int Range excludes max, float Range includes it). Renders nothing.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
        public static float value => (float)_random.NextDouble();
    }
}
