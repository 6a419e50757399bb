// Stand-in for Zenject (dependency injection): [Inject] fields, a DiContainer with
// Bind/FromInstance/AsSingle, MonoInstaller, and a SceneContext that runs the installers and injects
// the scene's behaviours. Written from the callers in src/ and the library's public docs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public ConcreteBinderGeneric<T> Bind<T>() => new ConcreteBinderGeneric<T>(this);

        internal void Set(Type type, object instance) => instances[type] = instance;

        // Fills the [Inject] fields, those of base classes and private ones included.
        public void Inject(object injectable)
        {
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(InjectAttribute), false))
                        continue;
                    if (!instances.TryGetValue(field.FieldType, out var value))
                        throw new ZenjectException("Zenject: unable to resolve " + field.FieldType.Name);
                    field.SetValue(injectable, value);
                }
        }
    }

    public class ConcreteBinderGeneric<T>
    {
        readonly DiContainer container;

        internal ConcreteBinderGeneric(DiContainer container) => this.container = container;

        public ConcreteBinderGeneric<T> FromInstance(T instance)
        {
            container.Set(typeof(T), instance);
            return this;
        }

        // One instance for every injection, which FromInstance already is.
        public ConcreteBinderGeneric<T> AsSingle() => this;
    }

    public class MonoInstaller : MonoBehaviour
    {
        internal DiContainer container;

        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
        }
    }

    // Builds the scene's container in Awake: runs the installers, then injects every MonoBehaviour
    // of the scene. It must wake before the objects it injects.
    public class SceneContext : MonoBehaviour
    {
        [SerializeField]
        List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public IEnumerable<MonoInstaller> Installers
        {
            get => _monoInstallers;
            set => _monoInstallers = value.ToList();
        }

        void Awake()
        {
            Container = new DiContainer();
            foreach (var installer in _monoInstallers)
            {
                installer.container = Container;
                installer.InstallBindings();
            }
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
                Container.Inject(behaviour);
        }
    }
}
