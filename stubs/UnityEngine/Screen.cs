// Stand-in for Unity's Screen (UnityEngine): the screen size the host chose.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return EngineHost.screenWidth; } }
        public static int height { get { return EngineHost.screenHeight; } }
    }
}
