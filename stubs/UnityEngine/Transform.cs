// Stand-in for the Unity engine: the Transform hierarchy (translation and scale; rotation is only stored).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Vector3 _localScale = Vector3.one;
        internal Quaternion _localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t._parent != null) t = t._parent;
                return t;
            }
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        /// <summary>
        /// Reads and writes the local rotation, so parents are ignored here; in Unity, rotation is
        /// the world rotation.
        /// </summary>
        public Quaternion rotation { get { return _localRotation; } set { _localRotation = value; } }

        // World position = parent's world position + localPosition (no rotation or scale of the parent applied).
        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = (object)_parent == null ? value : value - _parent.position; }
        }

        public Vector3 lossyScale
        {
            get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; (object)t != null; t = t._parent)
            {
                if ((object)t == this) return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if ((object)_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if ((object)parent != null) parent._children.Add(this);
            // Only position and scale are restored here; Unity with worldPositionStays also keeps
            // the world rotation.
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.Activate(_gameObject);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        internal virtual void CopyLayout(Transform from)
        {
            _localPosition = from._localPosition;
            _localScale = from._localScale;
            _localRotation = from._localRotation;
        }
    }

    // Kept simple: rect is centred (pivot 0.5) with width/height = sizeDelta; anchoredPosition mirrors localPosition x/y.
    public sealed class RectTransform : Transform
    {
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        public Rect rect
        {
            get { return new Rect(-_sizeDelta.x * 0.5f, -_sizeDelta.y * 0.5f, _sizeDelta.x, _sizeDelta.y); }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(_localPosition.x, _localPosition.y); }
            set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        }

        internal override void CopyLayout(Transform from)
        {
            base.CopyLayout(from);
            RectTransform rt = from as RectTransform;
            if (rt != null) _sizeDelta = rt._sizeDelta;
        }
    }
}
