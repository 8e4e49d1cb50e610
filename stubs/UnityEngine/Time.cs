// Stand-in for the Unity engine: Time (game time advanced by EngineLoop.Step). Renders nothing.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _fixedTime, _unscaledTime;
        internal static bool _inFixed;
        private static float _deltaTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        /// <summary>
        /// Unity exposes frameCount as a public read-only property; here it is an internal field
        /// that only Advance counts up and Reset zeroes.
        /// </summary>
        internal static int frameCount;

        public static float time => (float)(_inFixed ? _fixedTime : _time);
        public static float deltaTime => _inFixed ? fixedDeltaTime : _deltaTime;
        /// <summary>The frames' own clock: the stand-in's frames take no real time.</summary>
        public static float realtimeSinceStartup => (float)_unscaledTime;

        internal static void Advance(float frame)
        {
            _deltaTime = Mathf.Min(frame, maximumDeltaTime) * timeScale;
            _time += _deltaTime;
            _unscaledTime += frame;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = _fixedTime = _unscaledTime = 0;
            _deltaTime = 0f;
            _inFixed = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
        }
    }
}
