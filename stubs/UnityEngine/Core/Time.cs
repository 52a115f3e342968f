// Stand-in for the Unity engine's Time: game and real clocks advanced by the host's frame loop (Player.RunFrame).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime;
        internal static int s_FrameCount;
        internal static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        internal static double s_RealOffset;

        public static float time => s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static int frameCount => s_FrameCount;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        // Real seconds since the host's reset; never behind the unscaled game clock, so real-time waits end
        // after as many frames as game-time waits do when the host runs frames faster than real time.
        public static float realtimeSinceStartup => (float)(s_RealOffset + s_Clock.Elapsed.TotalSeconds);

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = 0f;
            s_FrameCount = 0;
            fixedDeltaTime = 0.02f;
            s_Clock.Restart();
            s_RealOffset = 0;
        }

        internal static void Advance(float frameSeconds)
        {
            s_FrameCount++;
            s_UnscaledTime += frameSeconds;
            s_DeltaTime = frameSeconds;
            s_Time += s_DeltaTime;
            double real = s_RealOffset + s_Clock.Elapsed.TotalSeconds;
            if (real < s_UnscaledTime)
                s_RealOffset += s_UnscaledTime - real;
        }
    }
}
