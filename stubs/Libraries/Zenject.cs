// Stand-in for Zenject (dependency injection): [Inject], a DiContainer with Bind/FromInstance/
// FromComponentInHierarchy/AsSingle, Inject and Resolve, MonoInstaller and SceneContext.
// Written from the callers in src/ and the library's public docs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        internal sealed class Binding
        {
            public Func<object> provider;
            public bool single;
            public bool resolved;
            public object instance;

            public object Get()
            {
                if (single && resolved)
                    return instance;
                var value = provider == null ? null : provider();
                if (single)
                {
                    resolved = true;
                    instance = value;
                }
                return value;
            }
        }

        readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();

        public ConcreteBinderGeneric<T> Bind<T>()
        {
            if (bindings.ContainsKey(typeof(T)))
                throw new ZenjectException("Zenject: " + typeof(T).Name + " is already bound");
            var binding = new Binding();
            bindings[typeof(T)] = binding;
            return new ConcreteBinderGeneric<T>(binding);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!bindings.TryGetValue(type, out var binding) || binding.provider == null)
                throw new ZenjectException("Zenject: unable to resolve " + type.Name);
            var value = binding.Get();
            if (value == null)
                throw new ZenjectException("Zenject: the binding of " + type.Name + " gave nothing");
            return value;
        }

        // Fills the [Inject] fields and properties, then calls the [Inject] methods; base classes
        // first, private members included.
        public void Inject(object injectable)
        {
            if (injectable == null)
                return;
            var types = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
                types.Insert(0, t);

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in types)
            {
                foreach (var field in type.GetFields(flags).Where(IsInject))
                    field.SetValue(injectable, Resolve(field.FieldType));
                foreach (var property in type.GetProperties(flags).Where(IsInject))
                {
                    var setter = property.GetSetMethod(true);
                    if (setter == null)
                        throw new ZenjectException("Zenject: " + type.Name + "." + property.Name + " has no setter");
                    setter.Invoke(injectable, new[] { Resolve(property.PropertyType) });
                }
            }
            foreach (var type in types)
            {
                foreach (var method in type.GetMethods(flags).Where(IsInject))
                {
                    var args = method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                    method.Invoke(injectable, args);
                }
            }
        }

        static bool IsInject(MemberInfo member) => member.IsDefined(typeof(InjectAttribute), false);
    }

    public class ConcreteBinderGeneric<T>
    {
        readonly DiContainer.Binding binding;

        internal ConcreteBinderGeneric(DiContainer.Binding binding) => this.binding = binding;

        public ConcreteBinderGeneric<T> FromInstance(T instance)
        {
            binding.provider = () => instance;
            return this;
        }

        // The first component of type T in the scene, inactive ones included.
        public ConcreteBinderGeneric<T> FromComponentInHierarchy()
        {
            binding.provider = () => UnityEngine.Object.FindObjectsOfType<Component>(true).OfType<T>().FirstOrDefault();
            return this;
        }

        public ConcreteBinderGeneric<T> AsSingle()
        {
            binding.single = true;
            return this;
        }
    }

    public class MonoInstaller : MonoBehaviour
    {
        internal DiContainer container;

        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
        }
    }

    // Builds the scene's container in Awake: runs the installers, then injects every
    // MonoBehaviour of the scene. It must wake before the objects it injects.
    public class SceneContext : MonoBehaviour
    {
        [SerializeField]
        List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public IEnumerable<MonoInstaller> Installers
        {
            get => _monoInstallers;
            set
            {
                var list = value.ToList();
                _monoInstallers.Clear();
                _monoInstallers.AddRange(list);
            }
        }

        void Awake()
        {
            Container = new DiContainer();
            foreach (var installer in _monoInstallers)
            {
                if (installer == null)
                    continue;
                installer.container = Container;
                installer.InstallBindings();
            }
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
                Container.Inject(behaviour);
        }
    }
}
