// Stand-in for Unity's AndroidJNI bridge (UnityEngine) and the phone behind it: class, field and method ids are handles
// to names; the only Java method the game calls, the promo plugin's "packages", answers whether a package is
// installed on this stand-in phone (EngineHost-side list: installedPackages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct jvalue
    {
        public IntPtr l;
    }

    public static class AndroidJNI
    {
        // (host's) the packages installed on the phone
        public static HashSet<string> installedPackages = new HashSet<string>();

        static readonly List<string> handles = new List<string> { null };

        static IntPtr Handle(string s)
        {
            handles.Add(s);
            return new IntPtr(handles.Count - 1);
        }

        static string Name(IntPtr h)
        {
            return handles[h.ToInt32()];
        }

        public static IntPtr FindClass(string name) { return Handle(name); }
        public static IntPtr GetStaticFieldID(IntPtr cls, string name, string sig) { return Handle(Name(cls) + "." + name); }
        public static IntPtr GetStaticObjectField(IntPtr cls, IntPtr field) { return Handle(Name(field)); }
        public static IntPtr GetStaticMethodID(IntPtr cls, string name, string sig) { return Handle(Name(cls) + "." + name); }
        public static IntPtr NewStringUTF(string s) { return Handle(s); }

        public static bool CallStaticBooleanMethod(IntPtr cls, IntPtr method, jvalue[] args)
        {
            if (Name(method) == "com/renrivan/mmusiaunity/Plugin.packages")
                return installedPackages.Contains(Name(args[1].l));
            throw new InvalidOperationException("no such Java method on this stand-in phone: " + Name(method));
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in phone"; } }
    }
}
