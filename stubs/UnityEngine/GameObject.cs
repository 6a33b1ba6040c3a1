// Plain stand-in for the Unity engine: GameObject with its component list, activation, tags and layers; Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _building;
        internal bool _dontDestroyOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)AttachNew(typeof(Transform));
            Engine.Register(this);
        }

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any value is stored, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_building && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This is a plain string comparison, unlike Unity, which reports an error for a tag that
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Activation sends Awake (first time) and OnEnable / OnDisable to the behaviours whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            RefreshHierarchy();
        }

        internal void RefreshHierarchy()
        {
            foreach (GameObject go in SelfAndDescendants().ToList())
            {
                foreach (Component c in go._components.ToArray())
                {
                    (c as MonoBehaviour)?.Refresh();
                }
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
            {
                foreach (GameObject go in child.gameObject.SelfAndDescendants()) yield return go;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the components named by [RequireComponent] first; Awake and OnEnable follow when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;
            if (componentType == typeof(RectTransform)) return _transform as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = AttachNew(componentType);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        internal Component AttachNew(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            return c;
        }

        private RectTransform ReplaceTransform()
        {
            RectTransform rt = new RectTransform { _gameObject = this };
            rt.TakeOver(_transform);
            _transform._destroyed = true;
            _components[_components.IndexOf(_transform)] = rt;
            _transform = rt;
            return rt;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => _components.Where(c => !c._destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();

        private IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (T found in go.GetComponents<T>()) yield return found;
            }
        }

        /// <summary>The active object of that name.</summary>
        public static GameObject Find(string name) => Engine.GameObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject._transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public bool CompareTag(string tag) => _gameObject.tag == tag;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Toggling sends OnEnable / OnDisable when the object is active.</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }
}
