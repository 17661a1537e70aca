// Stand-in for Unity's GameObject (UnityEngine): a named object in the world holding a Transform and other components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;    // part of a prefab: not in the world
        internal int order;     // creation order
        internal bool _active = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            _transform = new Transform();
            Attach(_transform);
        }

        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, where Unity raises an error for a tag not
        /// defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool before = activeInHierarchy;
            _active = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && (type != typeof(RectTransform) || _transform is RectTransform))
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because such a component is already added.");
                return null;
            }
            if (type == typeof(RectTransform))
            {
                // A UI object's Transform is a RectTransform: it takes the plain Transform's place.
                RectTransform rt = new RectTransform();
                rt.go = this;
                rt.awoken = true;
                rt.TakeOver(_transform);
                components[0] = rt;
                _transform.destroyed = true;
                _transform = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        void Attach(Component c)
        {
            c.go = this;
            c.order = Engine.NextOrder();
            if (!(c is MonoBehaviour)) c.awoken = true;
            components.Add(c);
        }

        internal void Detach(Component c) { Engine.RemoveRef(components, c); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Depth first, this object first; only active objects unless includeInactive.
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            found.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        // Calls the method on every MonoBehaviour of this object (and, for BroadcastMessage, of its children).
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour && !c.destroyed && Engine.Send(c, methodName)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored in this stub: every object in the hierarchy is sent the message with
        /// DontRequireReceiver, so nothing is logged when no object receives it, where Unity with
        /// RequireReceiver logs an error.
        /// </summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            foreach (GameObject g in Walk(this).ToList()) if (g.activeInHierarchy) g.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
        internal static IEnumerable<GameObject> Walk(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
                foreach (GameObject d in Walk(child.gameObject)) yield return d;
        }

        // The first active object in the world with that name.
        public static GameObject Find(string name)
        {
            // The name is compared whole here, so a name holding '/' matches no path, where Unity
            // reads it as a path down the hierarchy.
            return Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
    }
}
