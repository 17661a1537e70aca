// Stand-in for Unity's Debug (UnityEngine): the log, one line a message on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("[Exception] " + exception); }
    }
}
