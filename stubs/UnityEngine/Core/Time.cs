// Stand-in for Unity's UnityEngine.Time (Unity is not on these machines): advanced once per frame by the stand-in player loop.
namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _deltaTime, _unscaledTime, _unscaledDeltaTime, _fixedTime, _fixedUnscaledTime, _smoothDeltaTime, _levelLoadTime;
        internal static int _frameCount;
        internal static bool _inFixedStep;
        static float _timeScale = 1f, _fixedDeltaTime = 0.02f, _maximumDeltaTime = 1f / 3f;

        public static float time { get { return _inFixedStep ? _fixedTime : _time; } }
        public static float deltaTime { get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return StandIn.Player.RealtimeSinceStartup(); } }
        public static float fixedTime { get { return _fixedTime; } }
        public static float fixedUnscaledTime { get { return _fixedUnscaledTime; } }
        public static float smoothDeltaTime { get { return _smoothDeltaTime; } }
        public static float timeSinceLevelLoad { get { return _time - _levelLoadTime; } }
        public static int frameCount { get { return _frameCount; } }
        public static int renderedFrameCount { get { return _frameCount; } }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
        public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = value; } }
        public static float maximumDeltaTime { get { return _maximumDeltaTime; } set { _maximumDeltaTime = value; } }
        public static int captureFramerate { get; set; }

        internal static void Reset()
        {
            _time = _deltaTime = _unscaledTime = _unscaledDeltaTime = _fixedTime = _fixedUnscaledTime = _smoothDeltaTime = _levelLoadTime = 0f;
            _frameCount = 0;
            _timeScale = 1f; _fixedDeltaTime = 0.02f; _maximumDeltaTime = 1f / 3f;
            captureFramerate = 0;
        }
    }
}
