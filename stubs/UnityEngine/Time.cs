// Stand-in for Unity's Time (UnityEngine): simulated time, advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;         // seconds since the start, kept in double so waits land on the frame they should
        internal static double levelLoaded; // when the last scene was loaded
        internal static float delta;
        internal static int frame;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return delta; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoaded); } }
        public static int frameCount { get { return frame; } }
    }
}
