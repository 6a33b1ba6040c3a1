// Plain stand-in for the Unity engine: Transform with a real hierarchy (world pose through the parents) and RectTransform.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        protected Transform() { }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).normalized;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform parent => _parent;

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moves under the new parent, keeping the world pose when worldPositionStays (else the local values).</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            if (worldPositionStays)
            {
                this.rotation = worldRotation;
                this.position = worldPosition;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            gameObject.RefreshHierarchy();
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform GetChild(int index) => _children[index];

        public void SetSiblingIndex(int index)
        {
            // For a transform without a parent this stub does nothing, unlike Unity, which moves a
            // root object to that index among the scene's root objects; so SetAsLastSibling on a
            // root object also has no effect here.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>The child of that name; "a/b" walks down the path.</summary>
        public Transform Find(string n)
        {
            string[] parts = n.Split('/', 2);
            Transform child = _children.FirstOrDefault(c => c.name == parts[0]);
            return child == null || parts.Length == 1 ? child : child.Find(parts[1]);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
        }

        /// <summary>Local point to world, through this transform and its parents (scale, rotation, position).</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        // Used when a RectTransform replaces this transform: same pose, parent and children.
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            _children.AddRange(old._children);
            foreach (Transform child in _children) child._parent = this;
        }
    }

    /// <summary>Transform of UI objects; the layout values are kept as plain values.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone, because this stub has no anchors; in
        /// Unity the size also follows the parent's rect whenever the anchors are apart, and only
        /// equals sizeDelta when they coincide. Example: sizeDelta (100, 100) and pivot (0.5, 0.5)
        /// give x = -50, y = -50, width 100, height 100.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
