// Stand-in for the Ninject IoC container, written for this project from its callers (Ninject is not
// served by the package registry here): the kernel, resolution by constructor injection, modules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Planning.Targets;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IBindingRoot, IResolutionRoot, IDisposable
    {
        IEnumerable<Binding> GetBindings(Type service);
        bool HasModule(string name);
        void Load(params INinjectModule[] modules);
        void Load(params Assembly[] assemblies);
    }

    /// <summary>
    /// Holds the bindings per service type. A request with exactly one binding activates it, a concrete
    /// class without one binds to itself (transient), anything else throws an ActivationException.
    /// </summary>
    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        private readonly Dictionary<string, INinjectModule> _modules = new Dictionary<string, INinjectModule>();

        public StandardKernel(params INinjectModule[] modules)
        {
            Load(modules);
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            lock (_bindings)
            {
                if (!_bindings.TryGetValue(typeof(T), out var list)) _bindings[typeof(T)] = list = new List<Binding>();
                list.Add(binding);
            }
            return new BindingBuilder<T>(binding);
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            Unbind<T>();
            return Bind<T>();
        }

        public void Unbind<T>()
        {
            lock (_bindings) _bindings.Remove(typeof(T));
        }

        public IEnumerable<Binding> GetBindings(Type service)
        {
            lock (_bindings) return _bindings.TryGetValue(service, out var list) ? list.ToArray() : new Binding[0];
        }

        /// <summary>A module is known by its Name, the short name of its class.</summary>
        public bool HasModule(string name)
        {
            lock (_modules) return _modules.ContainsKey(name);
        }

        public void Load(params INinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                lock (_modules)
                {
                    if (_modules.ContainsKey(module.Name)) throw new NotSupportedException("A module named " + module.Name + " is already loaded.");
                    _modules.Add(module.Name, module);
                }
                module.OnLoad(this);
            }
        }

        /// <summary>Loads every module class with a parameterless constructor that the assemblies hold.</summary>
        public void Load(params Assembly[] assemblies)
        {
            Load(assemblies.SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && typeof(INinjectModule).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (INinjectModule)Activator.CreateInstance(t)).ToArray());
        }

        public T Get<T>(params IParameter[] parameters)
        {
            return (T)Resolve(typeof(T), parameters, null, false);
        }

        /// <summary>As Get, but null where the type has no binding and cannot bind to itself.</summary>
        public T TryGet<T>(params IParameter[] parameters)
        {
            return (T)(Resolve(typeof(T), parameters, null, true) ?? default(T));
        }

        /// <summary>Disposes the singletons that the kernel created and drops all bindings.</summary>
        public void Dispose()
        {
            Binding[] all;
            lock (_bindings)
            {
                all = _bindings.Values.SelectMany(l => l).ToArray();
                _bindings.Clear();
            }
            foreach (var binding in all)
                if (binding.HasInstance && binding.Instance is IDisposable disposable) disposable.Dispose();
        }

        private object Resolve(Type service, IParameter[] parameters, Context parent, bool optional)
        {
            var bindings = GetBindings(service).ToArray();
            if (bindings.Length > 1) throw new ActivationException("Error activating " + service + ": more than one matching binding is available.");
            var binding = bindings.Length == 1 ? bindings[0] : IsSelfBindable(service) ? new Binding(service) : null;
            if (binding == null)
            {
                if (optional) return null;
                throw new ActivationException("Error activating " + service + ": no matching binding is available, and the type is not self-bindable.");
            }
            if (binding.HasConstant) return binding.Constant;
            var context = new Context(this, binding, (parameters ?? new IParameter[0]).Concat(binding.Parameters).ToArray(), parent);
            if (binding.Singleton)
            {
                lock (binding)
                {
                    if (!binding.HasInstance)
                    {
                        binding.Instance = Create(context);
                        binding.HasInstance = true;
                    }
                    return binding.Instance;
                }
            }
            if (binding.PerThread == null) return Create(context);
            if (!binding.PerThread.IsValueCreated) binding.PerThread.Value = Create(context);
            return binding.PerThread.Value;
        }

        private static bool IsSelfBindable(Type type)
        {
            return !type.IsInterface && !type.IsAbstract && !type.IsValueType && !type.IsArray && type != typeof(string) && !type.ContainsGenericParameters;
        }

        /// <summary>
        /// Calls the constructor marked [Inject], else the one with the most parameters that can all be
        /// given: by a ConstructorArgument of the same name, a binding, self-binding or a default value.
        /// </summary>
        private object Create(Context context)
        {
            var type = context.Binding.Implementation;
            for (var c = context.Parent; c != null; c = c.Parent)
                if (c.Binding.Implementation == type) throw new ActivationException("Error activating " + type + ": a cyclical dependency was detected.");
            var constructors = type.GetConstructors();
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
                ?? constructors.OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional || context.Parameters.Any(a => a.Name == p.Name)
                        || GetBindings(p.ParameterType).Any() || IsSelfBindable(p.ParameterType)));
            if (constructor == null) throw new ActivationException("Error activating " + type + ": no constructor has parameters that can all be resolved.");

            var arguments = constructor.GetParameters().Select(p =>
            {
                var argument = context.Parameters.FirstOrDefault(a => a.Name == p.Name);
                if (argument != null) return argument.GetValue(context, new ParameterTarget(p));
                return Resolve(p.ParameterType, null, context, p.IsOptional) ?? (p.IsOptional ? p.DefaultValue : null);
            }).ToArray();
            object instance;
            try
            {
                instance = constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            foreach (var action in context.Binding.Activations) action(context, instance);
            return instance;
        }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IResolutionRoot root, params IParameter[] parameters)
        {
            return root.Get<T>(parameters);
        }

        public static T TryGet<T>(this IResolutionRoot root, params IParameter[] parameters)
        {
            return root.TryGet<T>(parameters);
        }
    }

    /// <summary>Marks the constructor that the kernel calls.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>Names the binding that a constructor parameter asks for; no binding here is named.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class NamedAttribute : Attribute
    {
        /// <summary>
        /// Only the name is stored; Resolve and Create never read this attribute. A parameter
        /// marked Named therefore still gets the single binding of its type, where Ninject would
        /// pick the binding that carries that name.
        /// </summary>
        public NamedAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException()
        {
        }

        public ActivationException(string message) : base(message)
        {
        }
    }
}
