// Plain stand-in for the Unity engine: the base Object (null semantics, Destroy, Instantiate, Find).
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
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.GameObjects.Where(go => !go._destroyed && (includeInactive || go.activeInHierarchy)).SelectMany(go => go.GetComponents<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays);

        // Copies the GameObject with its components, their fields and its children (inner references remapped), then sends Awake/OnEnable.
        private static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned here; Unity's Instantiate also copies
            // other Objects, such as a Texture2D, which this cast refuses with an
            // InvalidCastException.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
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
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            root._building = false;
            root.RefreshHierarchy();
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy._building = true;
            if (source.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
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

        // The engine's own bookkeeping lives in these base classes: their state is not copied field by field, nor are messages looked up in them.
        internal static readonly HashSet<Type> EngineBases = new HashSet<Type>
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
            for (Type type = from.GetType(); !EngineBases.Contains(type); type = type.BaseType)
            {
                // Every instance field is copied, private or not. Unity copies only serialized
                // fields (public ones or those marked SerializeField) and leaves the rest as the
                // clone's constructor set them.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (!IsCopied(value)) continue;
                    f.SetValue(to, Remap(value, map, 0));
                }
            }
        }

        // Like Unity's serializer: delegates and System collections other than arrays and List<T> are left as the copy's constructor made them.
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
            // Any other class, such as one of the game not marked Serializable, is shared by
            // reference with the original. Unity does not serialize such a field, so there the
            // clone keeps its own constructor value.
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
}
