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

        private readonly List<Binding> _bindings = new List<Binding>();
        // AsSingle gives one instance per concrete type, whatever binding or contract asks for it.
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        // Held weakly, so destroyed scene objects are not kept alive by the container.
        private readonly ConditionalWeakTable<object, object> _injected = new ConditionalWeakTable<object, object>();
        private readonly List<Type> _building = new List<Type>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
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

        public ConcreteBinder BindInterfacesAndSelfTo<T>()
        {
            return Bind(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray()).To(typeof(T));
        }

        public ConcreteBinder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        // ---- resolving ----

        public T Resolve<T>()
        {
            return (T)ResolveFor(typeof(T), null);
        }

        internal List<T> ResolveAll<T>()
        {
            return _bindings.Where(b => b.Contracts.Contains(typeof(T))).Select(GetInstance).Cast<T>().ToList();
        }

        /// <summary>Creates every NonLazy binding and every IInitializable or ITickable one, in binding order.</summary>
        internal void ResolveRoots()
        {
            foreach (Binding b in _bindings)
            {
                if (b.NonLazy || b.Contracts.Any(c => c == typeof(IInitializable) || c == typeof(ITickable)))
                {
                    GetInstance(b);
                }
            }
        }

        // ---- injecting ----

        /// <summary>Fills the [Inject] fields and properties (private and inherited too), then calls the [Inject] methods.</summary>
        public void Inject(object injectable)
        {
            InjectMembers(injectable);
        }

        /// <summary>Injects every MonoBehaviour on the object and its children, inactive ones too.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                InjectMembers(behaviour);
            }
        }

        /// <summary>Injects the object unless this container has injected it already.</summary>
        internal void InjectOnce(object injectable)
        {
            if (!_injected.TryGetValue(injectable, out _))
            {
                InjectMembers(injectable);
            }
        }

        // ---- internals ----

        private object ResolveFor(Type contract, Type requester)
        {
            // Every lookup, whether for a field, property, constructor or [Inject] method, takes
            // exactly one binding of the exact type. A List<T> is sought as its own contract and
            // throws without one, unlike Zenject, which fills a List<T> with every instance bound
            // to T.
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
            throw new ZenjectException("Unable to resolve '" + contract.FullName + "'" + context + ": no binding for it");
        }

        private object GetInstance(Binding b)
        {
            if (b.FromComponentInHierarchy && b.Instance == null)
            {
                // Looked up once, then kept like a bound instance.
                b.Instance = UnityEngine.Object.FindObjectsOfType<Component>(true).FirstOrDefault(c => b.Concrete.IsInstanceOfType(c));
                if (b.Instance == null)
                {
                    throw new ZenjectException("Unable to resolve '" + b.Concrete.FullName + "': no such component in the scene");
                }
            }
            if (b.Instance != null)
            {
                InjectOnce(b.Instance);
                return b.Instance;
            }
            object obj;
            if (b.Single && _singles.TryGetValue(b.Concrete, out obj))
            {
                return obj;
            }
            obj = Construct(b.Concrete);
            // Remembered before the member injection, so [Inject] fields may point back at it.
            if (b.Single)
            {
                _singles[b.Concrete] = obj;
            }
            InjectMembers(obj);
            return obj;
        }

        private object Construct(Type concrete)
        {
            if (concrete.IsAbstract || concrete.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate '" + concrete.FullName + "': it is abstract or an interface (bind it with To<>())");
            }
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                throw new ZenjectException("Cannot construct component '" + concrete.FullName
                    + "' with new: use FromComponentInHierarchy or FromInstance");
            }
            if (_building.Contains(concrete))
            {
                throw new ZenjectException("Circular dependency: " + string.Join(" -> ", _building.Select(t => t.FullName))
                    + " -> " + concrete.FullName);
            }
            ConstructorInfo ctor = concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            _building.Add(concrete);
            try
            {
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveArguments(ctor, concrete), null);
            }
            finally
            {
                _building.Remove(concrete);
            }
        }

        private void InjectMembers(object obj)
        {
            _injected.AddOrUpdate(obj, null);
            var chain = new List<Type>();
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (MemberInfo member in t.GetFields(MemberFlags).Concat<MemberInfo>(t.GetProperties(MemberFlags)))
                {
                    if (!member.IsDefined(typeof(InjectAttribute), false))
                    {
                        continue;
                    }
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;
                    object value = ResolveFor(field != null ? field.FieldType : property.PropertyType, obj.GetType());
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
                    method.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, ResolveArguments(method, obj.GetType()), null);
                }
            }
        }

        private object[] ResolveArguments(MethodBase method, Type requester)
        {
            return method.GetParameters().Select(p => ResolveFor(p.ParameterType, requester)).ToArray();
        }
    }

    internal class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public bool Single;
        // Bound with FromInstance, or the component found by FromComponentInHierarchy.
        public object Instance;
        public bool FromComponentInHierarchy;
        public bool NonLazy;
    }

    /// <summary>The fluent part of a binding: what to create and how often.</summary>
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
            _binding.Single = true;
            return this;
        }

        public ConcreteBinder FromInstance(object instance)
        {
            if (instance == null)
            {
                throw new ZenjectException("Null instance bound to '" + _binding.Contracts[0].FullName + "'");
            }
            To(instance.GetType());
            _binding.Instance = instance;
            return this;
        }

        /// <summary>Takes the first component of the concrete type found in the scene, inactive objects too.</summary>
        public ConcreteBinder FromComponentInHierarchy()
        {
            _binding.FromComponentInHierarchy = true;
            return this;
        }

        public ConcreteBinder NonLazy()
        {
            _binding.NonLazy = true;
            return this;
        }
    }
}
