// Stand-in for Ninject's activation context, parameters, targets and modules, written for this project
// from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Planning.Targets;
using Ninject.Syntax;

namespace Ninject.Activation
{
    /// <summary>What an OnActivation action is given along with the new instance.</summary>
    public interface IContext
    {
        IKernel Kernel { get; }
        Binding Binding { get; }
        IEnumerable<IParameter> Parameters { get; }
    }

    internal class Context : IContext
    {
        public Context(IKernel kernel, Binding binding, IParameter[] parameters, Context parent)
        {
            Kernel = kernel;
            Binding = binding;
            Parameters = parameters;
            Parent = parent;
        }

        public IKernel Kernel { get; private set; }
        public Binding Binding { get; private set; }
        public IEnumerable<IParameter> Parameters { get; private set; }
        public Context Parent { get; private set; }
    }
}

namespace Ninject.Activation.Blocks
{
    /// <summary>Only the namespace is imported (104 StationModule); no caller opens a block.</summary>
    public interface IActivationBlock : IResolutionRoot, IDisposable
    {
    }
}

namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }
        object GetValue(Activation.IContext context, ITarget target);
    }

    /// <summary>A value for the constructor parameter of the given name.</summary>
    public class ConstructorArgument : IParameter
    {
        private readonly object _value;

        public ConstructorArgument(string name, object value)
        {
            Name = name;
            _value = value;
        }

        public string Name { get; private set; }

        public object GetValue(Activation.IContext context, ITarget target)
        {
            return _value;
        }
    }
}

namespace Ninject.Planning.Targets
{
    /// <summary>The constructor parameter that a value is injected into.</summary>
    public interface ITarget
    {
        string Name { get; }
        Type Type { get; }
    }

    internal class ParameterTarget : ITarget
    {
        public ParameterTarget(ParameterInfo parameter)
        {
            Name = parameter.Name;
            Type = parameter.ParameterType;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
    }
}

namespace Ninject.Modules
{
    /// <summary>A set of bindings that a kernel loads once, known by its Name.</summary>
    public interface INinjectModule
    {
        string Name { get; }
        void OnLoad(IKernel kernel);
    }

    public abstract class NinjectModule : INinjectModule, IBindingRoot
    {
        public IKernel Kernel { get; private set; }

        /// <summary>The short class name, as callers ask HasModule("ServiceModule").</summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public abstract void Load();

        public IBindingToSyntax<T> Bind<T>()
        {
            return Kernel.Bind<T>();
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            return Kernel.Rebind<T>();
        }

        public void Unbind<T>()
        {
            Kernel.Unbind<T>();
        }
    }
}

namespace Ninject.Extensions.Conventions
{
    /// <summary>Only the namespace is imported (044 JobNoValidation, 089 WebConnectionServiceImpl); no convention binding is called.</summary>
    public static class ExtensionsForIKernel
    {
    }
}
