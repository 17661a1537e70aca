// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): listeners added in code, and the persistent ones
// a scene wires in the Inspector (added by the host), called through reflection on their target.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        struct Persistent { public Object target; public string method; public object[] args; }
        readonly List<Persistent> persistent = new List<Persistent>();

        // (host's) A call wired in the scene: target.methodName().
        public void AddPersistentListener(Object target, string methodName) { persistent.Add(new Persistent { target = target, method = methodName, args = new object[0] }); }
        // (host's) A call wired in the scene with an int argument: target.methodName(arg).
        public void AddPersistentListener(Object target, string methodName, int arg) { persistent.Add(new Persistent { target = target, method = methodName, args = new object[] { arg } }); }

        protected void InvokePersistent()
        {
            foreach (Persistent p in persistent.ToArray())
            {
                if (!p.target) continue;
                MethodInfo m = null;
                for (Type t = p.target.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == p.method && x.GetParameters().Length == p.args.Length) { m = x; break; }
                if (m == null) { Debug.LogError("UnityEvent: " + p.target.GetType().Name + " has no method " + p.method); continue; }
                try { m.Invoke(p.target, p.args); }
                catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
        }

        // For Instantiate: the same persistent calls, their targets passed through remap; runtime listeners are not copied.
        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            UnityEventBase c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Persistent p in persistent)
                c.persistent.Add(new Persistent { target = p.target ? remap(p.target) : p.target, method = p.method, args = p.args });
            return c;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}
