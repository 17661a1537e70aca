// Stand-in for Unity's Application (UnityEngine): data folder, scene loading, URLs, quitting, platform and language;
// and the enums RuntimePlatform, SystemLanguage, KeyCode, SendMessageOptions (the members the game uses).
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        public static string loadedLevelName { get; internal set; } = "";
        // The game is the phone build: it answers Android, as on the phone.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        // The texts ship in English.
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        // The scene registered by the host under that name is built on a later frame.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            if (!EngineHost.scenes.ContainsKey(levelName))
            {
                Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            EngineHost.pendingLoads.Add(new System.Collections.Generic.KeyValuePair<string, AsyncOperation>(levelName, op));
            return op;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            EngineHost.lastOpenedUrl = url;
        }

        public static void Quit() { EngineHost.Quit(); }
    }

    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage
    {
        Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10, Finnish = 13, French = 14, German = 15, Greek = 16,
        Hungarian = 18, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Norwegian = 27, Polish = 28, Portuguese = 29,
        Romanian = 30, Russian = 31, Slovak = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
