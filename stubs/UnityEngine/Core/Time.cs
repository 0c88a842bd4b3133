// Stand-in for Unity's Time: game time advances by a fixed step per frame of the headless player.
using System.Diagnostics;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Starts when the Time class is first initialized, so realtimeSinceStartup counts from
        /// then, not from the player's start as in Unity.
        /// </summary>
        private static readonly Stopwatch _realTime = Stopwatch.StartNew();
        private static readonly Stopwatch _frameWatch = new Stopwatch();
        private static int _frameCount;
        private static double _time;

        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return _frameCount; } }
        public static float time { get { return (float)_time; } }
        public static float deltaTime { get { return Engine.FrameDeltaTime * timeScale; } }
        public static float realtimeSinceStartup { get { return (float)_realTime.Elapsed.TotalSeconds; } }

        internal static double RealFrameSeconds { get { return _frameWatch.Elapsed.TotalSeconds; } }

        internal static void BeginFrame()
        {
            _frameWatch.Restart();
            _frameCount++;
            _time += (double)Engine.FrameDeltaTime * timeScale;
        }

        internal static void EndFrame()
        {
        }

        internal static void Reset()
        {
            _frameCount = 0;
            _time = 0;
            timeScale = 1f;
        }
    }
}
