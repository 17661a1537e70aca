// Stand-in for Unity's Transform and RectTransform (UnityEngine): place, scale and turn of an object, its parent and children.
// Positions and scales combine through the parents; a rotation is kept but does not turn the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition = new Vector3(0, 0, 0);
        Vector3 _localScale = new Vector3(1, 1, 1);
        Vector3 _localEuler = new Vector3(0, 0, 0);
        Quaternion _localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        internal Transform() { }

        // A RectTransform taking a plain Transform's place on its object.
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition; _localScale = old._localScale;
            _localEuler = old._localEuler; _localRotation = old._localRotation;
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.FindIndex(x => ReferenceEquals(x, old))] = this;
            foreach (Transform c in old.children) { c._parent = this; children.Add(c); }
            old.children.Clear();
            old._parent = null;
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Internal in this stub, so game code cannot read it, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return _localEuler; }
            set { _localEuler = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); _localRotation = Quaternion.Euler(_localEuler); }
        }
        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; Vector3 e = value.eulerAngles; _localEuler = new Vector3(Angle(e.x), Angle(e.y), Angle(e.z)); }
        }
        /// <summary>
        /// Internal and read-only here, where Unity's rotation is public and can be set.
        /// </summary>
        internal Quaternion rotation { get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; } }

        static float Angle(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        // Local point to world: this object's scale and place, then the parents'.
        public Vector3 TransformPoint(Vector3 p)
        {
            // No rotation is applied: unlike Unity's TransformPoint, the point is only scaled and
            // moved, and InverseTransformPoint likewise undoes no rotation.
            Vector3 inParent = _localPosition + Mul(_localScale, p);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 d = inParent - _localPosition;
            return new Vector3(Div(d.x, _localScale.x), Div(d.y, _localScale.y), Div(d.z, _localScale.z));
        }

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        // The world place and scale stay.
        public void SetParent(Transform p)
        {
            // Only world place and scale are kept: the local rotation stays as it was, so the
            // world rotation (the parent's rotation times the local one) changes with the new
            // parent, where Unity keeps the world rotation too.
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            bool before = go.activeInHierarchy;
            if (_parent != null) Engine.RemoveRef(_parent.children, this);
            _parent = p;
            if (p != null) p.children.Add(this);
            position = pos;
            Vector3 ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
            _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            if (before != go.activeInHierarchy) Engine.ActiveChanged(go, !before);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        // The child of that name, active or not.
        public Transform FindChild(string name) { return children.Find(c => c.name == name); }
        public void SetAsFirstSibling()
        {
            if (_parent == null) return;
            Engine.RemoveRef(_parent.children, this);
            _parent.children.Insert(0, this);
        }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        // The anchors move the rect; the anchored position stays.
        public Vector2 anchorMin { get { return _anchorMin; } set { Vector2 a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { Vector2 a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        // The pivot's place relative to the anchors' reference point in the parent's rect.
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        Vector2 AnchorReference()
        {
            RectTransform p = _parent as RectTransform;
            if (p == null) return new Vector2(0, 0);
            Rect pr = p.rect;
            return new Vector2(pr.x + pr.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                               pr.y + pr.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }

        // Size: sizeDelta plus the part of the parent's size between the anchors.
        public Rect rect
        {
            get
            {
                float w = _sizeDelta.x, h = _sizeDelta.y;
                RectTransform p = _parent as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    w += pr.width * (_anchorMax.x - _anchorMin.x);
                    h += pr.height * (_anchorMax.y - _anchorMin.y);
                }
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        // Lower-left and upper-right corners relative to anchorMin and anchorMax.
        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y); }
            set
            {
                Vector2 o = offsetMin, a = anchoredPosition;
                float dx = value.x - o.x, dy = value.y - o.y;
                _sizeDelta = new Vector2(_sizeDelta.x - dx, _sizeDelta.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1 - _pivot.x), a.y + dy * (1 - _pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + _sizeDelta.x * (1 - _pivot.x), a.y + _sizeDelta.y * (1 - _pivot.y)); }
            set
            {
                Vector2 o = offsetMax, a = anchoredPosition;
                float dx = value.x - o.x, dy = value.y - o.y;
                _sizeDelta = new Vector2(_sizeDelta.x + dx, _sizeDelta.y + dy);
                anchoredPosition = new Vector2(a.x + dx * _pivot.x, a.y + dy * _pivot.y);
            }
        }
    }
}
