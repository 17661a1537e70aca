// Stand-in for Unity's Object (UnityEngine): the base of every engine object; creating, cloning, destroying and finding them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            if (IsNull(b)) return false;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) { if (obj) Engine.toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
        // The game only loads scenes additively: nothing is unloaded, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindActive(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindActive(type).ToList();
            Array a = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }
    }

    // Instantiate: clones the whole hierarchy, then copies each component's serialized fields (the stand-in's own
    // components: all their state), references into the cloned hierarchy pointing at the clones.
    internal static class Cloner
    {
        static readonly Assembly standIn = typeof(Object).Assembly;

        internal static Object Clone(Object original)
        {
            // Only a GameObject or a Component can be cloned in this stub: any other Object fails
            // this cast and throws, and a null original throws NullReferenceException on the next
            // step, where Unity copies other objects such as materials and throws
            // ArgumentException for null.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> before = Engine.collect;
            List<Component> added = Engine.collect = new List<Component>();
            try
            {
                GameObject root = Build(src, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component c) CopyState(c, (Component)pair.Value, map);
                root.name = src.name + "(Clone)";
                root.transform.localPosition = src.transform.position;
            }
            finally { Engine.collect = before; }
            if (before != null) before.AddRange(added);
            else Engine.WakeAll(added);
            return map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            map[src] = g;
            g.tag = src.tag;
            g._active = src.activeSelf;
            if (src.transform is RectTransform) g.AddComponent(typeof(RectTransform));
            map[src.transform] = g.transform;
            if (parent != null) { g.transform._parent = parent; parent.children.Add(g.transform); }
            foreach (Component c in src.components.ToList())
                if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
            foreach (Transform child in src.transform.children.ToList()) Build(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyState(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool own = t.Assembly == standIn;
                if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (own ? (t == typeof(Transform) && (f.Name == "_parent" || f.Name == "children")) : !IsSerialized(f)) continue;
                    bool ok;
                    object v = Convert(f.GetValue(from), map, out ok);
                    if (ok) f.SetValue(to, v);
                }
            }
        }

        // A value as the clone gets it; ok is false where Unity would not copy it (the clone keeps its own).
        static object Convert(object v, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (t.IsValueType || t == typeof(string)) return v;
            if (v is UnityEventBase e) return e.CloneFor(x => { Object m; return map.TryGetValue(x, out m) ? m : x; });
            if (t.IsArray)
            {
                Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Convert(a.GetValue(i), map, out ok), i);
                ok = true;
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList a = (System.Collections.IList)v, b = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object x in a) b.Add(Convert(x, map, out ok));
                ok = true;
                return b;
            }
            // Such a value is handed to the clone as the same instance, so a change made through
            // either object shows in both, where Unity's Instantiate gives the clone its own
            // serialized copy.
            if (t.Assembly == standIn) return v;   // the stand-in's value classes (AnimationCurve...) are shared
            if (IsSerializableClass(t))
            {
                object c = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t))
                {
                    object x = Convert(f.GetValue(v), map, out ok);
                    if (ok) f.SetValue(c, x);
                }
                ok = true;
                return c;
            }
            ok = false;
            return null;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral;
        }

        // The serialized fields of a game type, up to the stand-in's (or the system's) base classes.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != standIn; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        // A game's own [Serializable] class (Unity keeps it by value).
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != standIn && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
        }
    }
}
