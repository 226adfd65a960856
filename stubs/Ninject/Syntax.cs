// Stand-in for Ninject's binding syntax and bindings, written for this project from its callers:
// Bind/Rebind/Unbind, To/ToSelf/ToConstant, InSingletonScope/InThreadScope, WithConstructorArgument, OnActivation.
using System;
using System.Collections.Generic;
using System.Threading;
using Ninject.Activation;
using Ninject.Parameters;
using Ninject.Planning.Bindings;

namespace Ninject.Syntax
{
    public interface IResolutionRoot
    {
        /// <summary>
        /// Get and TryGet are declared on the interface in this stub, whereas Ninject declares them
        /// as extension methods on IResolutionRoot.
        /// </summary>
        T Get<T>(params IParameter[] parameters);
        T TryGet<T>(params IParameter[] parameters);
    }

    public interface IBindingRoot
    {
        IBindingToSyntax<T> Bind<T>();
        IBindingToSyntax<T> Rebind<T>();
        void Unbind<T>();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToSelf();
        IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value);
    }

    public interface IBindingWhenInNamedWithOrOnSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope();
        IBindingWhenInNamedWithOrOnSyntax<T> InThreadScope();
        IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, object value);
        IBindingWhenInNamedWithOrOnSyntax<T> OnActivation(Action<IContext, T> action);
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        private readonly Binding _binding;

        public BindingBuilder(Binding binding)
        {
            _binding = binding;
        }

        public IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T
        {
            _binding.Implementation = typeof(TImplementation);
            return new BindingBuilder<TImplementation>(_binding);
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToSelf()
        {
            _binding.Implementation = typeof(T);
            return this;
        }

        /// <summary>Every request gets the given value itself.</summary>
        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value)
        {
            _binding.Implementation = value == null ? typeof(T) : value.GetType();
            _binding.Constant = value;
            _binding.HasConstant = true;
            return this;
        }

        /// <summary>One instance per binding for the kernel's lifetime.</summary>
        public IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope()
        {
            _binding.Singleton = true;
            _binding.PerThread = null;
            return this;
        }

        /// <summary>One instance per binding and thread.</summary>
        public IBindingWhenInNamedWithOrOnSyntax<T> InThreadScope()
        {
            _binding.Singleton = false;
            _binding.PerThread = new ThreadLocal<object>();
            return this;
        }

        /// <summary>Gives the constructor parameter of that name the value.</summary>
        public IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, object value)
        {
            _binding.Parameters.Add(new ConstructorArgument(name, value));
            return this;
        }

        /// <summary>Runs the action on each instance that the binding creates.</summary>
        public IBindingWhenInNamedWithOrOnSyntax<T> OnActivation(Action<IContext, T> action)
        {
            _binding.Activations.Add((context, instance) => action(context, (T)instance));
            return this;
        }
    }
}

namespace Ninject.Planning.Bindings
{
    /// <summary>A service type, what it resolves to, its scope and what it adds on creation.</summary>
    public class Binding
    {
        public Binding(Type service)
        {
            Service = service;
            Implementation = service;
        }

        public Type Service { get; private set; }
        public Type Implementation { get; internal set; }

        internal bool HasConstant;
        internal object Constant;
        internal bool Singleton;
        internal bool HasInstance;
        internal object Instance;
        internal ThreadLocal<object> PerThread;
        internal readonly List<IParameter> Parameters = new List<IParameter>();
        internal readonly List<Action<IContext, object>> Activations = new List<Action<IContext, object>>();
    }
}
