// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    /// <summary>A small dependency injection container: bindings, constructor and member injection.</summary>
    public class DiContainer
    {
        private const BindingFlags MemberFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly object[] NoArgs = new object[0];

        private readonly List<Binding> _bindings = new List<Binding>();
        // AsSingle gives one instance per concrete type, whatever binding or contract asks for it.
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        // Held weakly, so destroyed scene objects are not kept alive by the container.
        private readonly ConditionalWeakTable<object, object> _injected = new ConditionalWeakTable<object, object>();
        private readonly List<Type> _building = new List<Type>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
            _injected.AddOrUpdate(this, null);
        }

        // ---- binding ----

        public ConcreteBinder Bind<TContract>()
        {
            return Bind(typeof(TContract));
        }

        public ConcreteBinder Bind(params Type[] contracts)
        {
            var binding = new Binding { Concrete = contracts[0] };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return new ConcreteBinder(binding);
        }

        public ConcreteBinder BindInterfacesTo<T>()
        {
            return Bind(typeof(T).GetInterfaces()).To(typeof(T));
        }

        public ConcreteBinder BindInterfacesAndSelfTo<T>()
        {
            return Bind(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray()).To(typeof(T));
        }

        public ConcreteBinder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        /// <summary>Signals are plain classes: one shared instance per signal type.</summary>
        public ConcreteBinder DeclareSignal<T>()
        {
            return Bind<T>().AsSingle();
        }

        public bool HasBinding<T>()
        {
            return _bindings.Any(b => b.Contracts.Contains(typeof(T)));
        }

        // ---- resolving ----

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type contract)
        {
            return ResolveFor(contract, null, false);
        }

        public T TryResolve<T>() where T : class
        {
            return (T)ResolveFor(typeof(T), null, true);
        }

        public List<T> ResolveAll<T>()
        {
            return ResolveAll(typeof(T)).Cast<T>().ToList();
        }

        public List<object> ResolveAll(Type contract)
        {
            return _bindings.Where(b => b.Contracts.Contains(contract)).ToList().Select(GetInstance).ToList();
        }

        /// <summary>Creates every NonLazy binding and every binding that has an IInitializable,
        /// ITickable, ILateTickable or IDisposable contract, in binding order.</summary>
        public void ResolveRoots()
        {
            foreach (Binding b in _bindings.ToList())
            {
                if (b.NonLazy || b.Contracts.Any(c => c == typeof(IInitializable) || c == typeof(ITickable)
                    || c == typeof(ILateTickable) || c == typeof(IDisposable)))
                {
                    GetInstance(b);
                }
            }
        }

        // ---- creating and injecting ----

        /// <summary>Constructs T (not bound) with injection; extra arguments are matched by type.</summary>
        public T Instantiate<T>(params object[] extraArgs)
        {
            object obj = Construct(typeof(T), extraArgs ?? NoArgs);
            InjectMembers(obj, extraArgs ?? NoArgs);
            return (T)obj;
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            T component = gameObject.AddComponent<T>();
            InjectMembers(component, NoArgs);
            return component;
        }

        /// <summary>Fills the [Inject] fields and properties (private and inherited too), then calls the [Inject] methods.</summary>
        public void Inject(object injectable)
        {
            InjectMembers(injectable, NoArgs);
        }

        /// <summary>Injects every MonoBehaviour on the object and its children, inactive ones too.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                InjectMembers(behaviour, NoArgs);
            }
        }

        /// <summary>Injects the object unless this container has injected it already.</summary>
        public void InjectOnce(object injectable)
        {
            object unused;
            if (!_injected.TryGetValue(injectable, out unused))
            {
                InjectMembers(injectable, NoArgs);
            }
        }

        // ---- internals ----

        private object ResolveFor(Type contract, Type requester, bool optional)
        {
            List<Binding> matches = _bindings.Where(b => b.Contracts.Contains(contract)).ToList();
            if (matches.Count == 1)
            {
                return GetInstance(matches[0]);
            }
            string context = requester == null ? "" : " while building '" + requester.FullName + "'";
            if (matches.Count > 1)
            {
                throw new ZenjectException("Found " + matches.Count + " bindings for '" + contract.FullName + "'" + context
                    + " where one was expected");
            }
            if (optional)
            {
                return null;
            }
            throw new ZenjectException("Unable to resolve '" + contract.FullName + "'" + context + ": no binding for it");
        }

        private object GetInstance(Binding b)
        {
            if (b.Source == BindSource.Instance)
            {
                InjectOnce(b.Instance);
                return b.Instance;
            }
            object existing;
            if (b.Scope == BindScope.Single && _singles.TryGetValue(b.Concrete, out existing))
            {
                return existing;
            }
            if (b.Scope == BindScope.Cached && b.HasCached)
            {
                return b.Cached;
            }
            object obj;
            if (b.Source == BindSource.ComponentInHierarchy)
            {
                obj = UnityEngine.Object.FindObjectsOfType<Component>(true).FirstOrDefault(c => b.Concrete.IsInstanceOfType(c));
                if (obj == null)
                {
                    throw new ZenjectException("Unable to resolve '" + b.Concrete.FullName + "': no such component in the scene");
                }
                Remember(b, obj);
                InjectOnce(obj);
                return obj;
            }
            if (b.Source == BindSource.NewComponentOnNewGameObject)
            {
                // Built inactive so that Awake runs after the injection.
                var gameObject = new GameObject(b.Concrete.Name);
                gameObject.SetActive(false);
                obj = gameObject.AddComponent(b.Concrete);
                Remember(b, obj);
                InjectMembers(obj, b.Arguments);
                gameObject.SetActive(true);
                return obj;
            }
            obj = Construct(b.Concrete, b.Arguments);
            // Remembered before the member injection, so [Inject] fields may point back at it.
            Remember(b, obj);
            InjectMembers(obj, b.Arguments);
            return obj;
        }

        private void Remember(Binding b, object obj)
        {
            if (b.Scope == BindScope.Single)
            {
                _singles[b.Concrete] = obj;
            }
            else if (b.Scope == BindScope.Cached)
            {
                b.Cached = obj;
                b.HasCached = true;
            }
        }

        private object Construct(Type concrete, object[] extraArgs)
        {
            if (concrete.IsAbstract || concrete.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate '" + concrete.FullName + "': it is abstract or an interface (bind it with To<>())");
            }
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                throw new ZenjectException("Cannot construct component '" + concrete.FullName
                    + "' with new: use FromComponentInHierarchy, FromNewComponentOnNewGameObject or InstantiateComponent");
            }
            if (_building.Contains(concrete))
            {
                throw new ZenjectException("Circular dependency: " + string.Join(" -> ", _building.Select(t => t.FullName))
                    + " -> " + concrete.FullName);
            }
            ConstructorInfo[] ctors = concrete.GetConstructors();
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
                ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null)
            {
                return Activator.CreateInstance(concrete, true);
            }
            _building.Add(concrete);
            try
            {
                var extras = new List<object>(extraArgs);
                object[] args = ctor.GetParameters()
                    .Select(p => ResolveValue(p.ParameterType, concrete, p.IsOptional, p.HasDefaultValue ? p.DefaultValue : null, extras))
                    .ToArray();
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            finally
            {
                _building.Remove(concrete);
            }
        }

        private void InjectMembers(object obj, object[] extraArgs)
        {
            _injected.AddOrUpdate(obj, null);
            var extras = new List<object>(extraArgs);
            var chain = new List<Type>();
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (MemberInfo member in t.GetFields(MemberFlags).Concat<MemberInfo>(t.GetProperties(MemberFlags)))
                {
                    InjectAttribute attr = member.GetCustomAttribute<InjectAttribute>();
                    if (attr == null)
                    {
                        continue;
                    }
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;
                    object value = ResolveValue(field != null ? field.FieldType : property.PropertyType, obj.GetType(), attr.Optional, null, extras);
                    if (value == null && attr.Optional)
                    {
                        continue;
                    }
                    if (field != null)
                    {
                        field.SetValue(obj, value);
                    }
                    else
                    {
                        property.SetValue(obj, value);
                    }
                }
            }
            foreach (Type t in chain)
            {
                foreach (MethodInfo method in t.GetMethods(MemberFlags).Where(m => m.IsDefined(typeof(InjectAttribute), false)))
                {
                    object[] args = method.GetParameters()
                        .Select(p => ResolveValue(p.ParameterType, obj.GetType(), p.IsOptional, p.HasDefaultValue ? p.DefaultValue : null, extras))
                        .ToArray();
                    method.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
            }
        }

        private object ResolveValue(Type type, Type requester, bool optional, object fallback, List<object> extras)
        {
            object extra = extras.FirstOrDefault(type.IsInstanceOfType);
            if (extra != null)
            {
                extras.Remove(extra);
                return extra;
            }
            object value = ResolveFor(type, requester, optional);
            if (value == null && optional)
            {
                return fallback ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            return value;
        }
    }

    internal enum BindScope
    {
        Transient,
        Single,
        Cached
    }

    internal enum BindSource
    {
        New,
        Instance,
        ComponentInHierarchy,
        NewComponentOnNewGameObject
    }

    internal class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public BindScope Scope = BindScope.Transient;
        public BindSource Source = BindSource.New;
        public object Instance;
        public object[] Arguments = new object[0];
        public bool NonLazy;
        public object Cached;
        public bool HasCached;
    }

    /// <summary>The fluent part of a binding: what to create, how often, with which arguments.</summary>
    public class ConcreteBinder
    {
        private readonly Binding _binding;

        internal ConcreteBinder(Binding binding)
        {
            _binding = binding;
        }

        public ConcreteBinder To<TConcrete>()
        {
            return To(typeof(TConcrete));
        }

        public ConcreteBinder To(Type concrete)
        {
            foreach (Type contract in _binding.Contracts)
            {
                if (!contract.IsAssignableFrom(concrete))
                {
                    throw new ZenjectException("'" + concrete.FullName + "' cannot be bound to '" + contract.FullName + "': it does not derive from it");
                }
            }
            _binding.Concrete = concrete;
            return this;
        }

        public ConcreteBinder AsSingle()
        {
            _binding.Scope = BindScope.Single;
            return this;
        }

        public ConcreteBinder AsCached()
        {
            _binding.Scope = BindScope.Cached;
            return this;
        }

        public ConcreteBinder AsTransient()
        {
            _binding.Scope = BindScope.Transient;
            return this;
        }

        public ConcreteBinder FromInstance(object instance)
        {
            if (instance == null)
            {
                throw new ZenjectException("Null instance bound to '" + _binding.Contracts[0].FullName + "'");
            }
            To(instance.GetType());
            _binding.Source = BindSource.Instance;
            _binding.Instance = instance;
            return this;
        }

        /// <summary>Takes the first component of the concrete type found in the scene, inactive objects too.</summary>
        public ConcreteBinder FromComponentInHierarchy()
        {
            _binding.Source = BindSource.ComponentInHierarchy;
            if (_binding.Scope == BindScope.Transient)
            {
                _binding.Scope = BindScope.Cached;
            }
            return this;
        }

        public ConcreteBinder FromNewComponentOnNewGameObject()
        {
            _binding.Source = BindSource.NewComponentOnNewGameObject;
            return this;
        }

        /// <summary>Extra constructor (or [Inject] member) values, matched by type.</summary>
        public ConcreteBinder WithArguments(params object[] args)
        {
            _binding.Arguments = args ?? new object[0];
            return this;
        }

        public ConcreteBinder NonLazy()
        {
            _binding.NonLazy = true;
            return this;
        }
    }
}
