// Stand-in for Unity's Resources and TextAsset (UnityEngine): text files shipped in the Resources folder beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
    }

    public static class Resources
    {
        // A text asset: <program folder>/Resources/<path>.txt; null if there is none.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } : null;
        }
    }
}
