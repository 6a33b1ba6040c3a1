// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: the base Object (null semantics,
// Destroy, Instantiate, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private int _instanceId = ++_nextId;
        private string _name = "";
        internal bool _destroyed;
        internal bool _dying;

        public virtual string name { get => _name; set => _name = value; }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other == null ? _destroyed : ReferenceEquals(this, other);

        public override int GetHashCode() => _instanceId;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return b._destroyed;
            if (ReferenceEquals(b, null)) return a._destroyed;
            return false;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        /// <summary>Destroys at the end of the current frame (or at the start of the next Engine.Step outside a frame).</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type, false).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.GameObjects)
            {
                if (go._destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go._components)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        public static Object Instantiate(Object original) => Clone(original, null, true, null, null);

        // Copies the GameObject (of a component: its GameObject) with its components, their fields and its children; references to
        // objects inside the copied hierarchy are remapped to the copies. Awake/OnEnable run once the copy is complete and placed.
        private static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)RemapFields(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy._instanceId = ++_nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(source, map, pairs);
            root._building = true;
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = root.transform;
            if (worldPositionStays)
            {
                t.localScale = source.transform.lossyScale;
                t.SetPositionAndRotation(source.transform.position, source.transform.rotation);
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.SetPositionAndRotation(position.Value, rotation.Value);
            root._building = false;
            root.RefreshHierarchy();
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy._building = true;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component cc = copy.AttachNew(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform._children)
            {
                if (child.gameObject._destroyed) continue;
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy._building = false;
            }
            return copy;
        }

        // The engine's own bookkeeping lives in these base classes; their state is not copied field by field.
        private static readonly HashSet<Type> _engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                Transform tt = (Transform)to;
                tt._localPosition = ft._localPosition;
                tt._localRotation = ft._localRotation;
                tt._localScale = ft._localScale;
            }
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            for (Type type = from.GetType(); type != null && !_engineBases.Contains(type); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (!IsCopied(value)) continue;
                    f.SetValue(to, Remap(value, map, 0));
                }
            }
        }

        // Like Unity's serializer, events and System collections other than arrays and List<T> are not carried over: the copy keeps
        // what its own constructor made, so the copy never shares them with the original.
        private static bool IsCopied(object value)
        {
            if (value == null) return true;
            Type type = value.GetType();
            if (value is Delegate) return false;
            bool systemClass = !type.IsValueType && type != typeof(string) && !(value is Array) && type.Namespace != null && type.Namespace.StartsWith("System")
                && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
            return !systemClass;
        }

        private static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || depth > 8) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            // Serializable plain classes and structs of the game are copied by value, as Unity's serializer does.
            bool ownType = type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
            if (ownType && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)))
            {
                return RemapFields(value, map, depth);
            }
            return value;
        }

        private static object RemapFields(object value, Dictionary<object, object> map, int depth)
        {
            object copy = value.GetType().IsValueType ? value : CloneShallow(value);
            if (!value.GetType().IsValueType) map[value] = copy;
            for (Type type = value.GetType(); type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(value);
                    object r = Remap(v, map, depth + 1);
                    if (!ReferenceEquals(v, r)) f.SetValue(copy, r);
                }
            }
            return copy;
        }

        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CloneShallow(object value) => _memberwiseClone.Invoke(value, null);
    }

    /// <summary>A data object outside the scene; CreateInstance sends Awake and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }
}
