using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.ImportExport.Tests
{
    // Answers the calls of a service interface (the services live in the database layer, part 030) through one
    // delegate; calls it does not answer return the default of their type.
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer = null) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer?.Invoke(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        public static T Bind(Func<string, object[], object> answer = null)
        {
            var service = new ServiceFake<T>(answer).Service;
            Kernel.Instance.Rebind<T>().ToConstant(service);
            return service;
        }
    }
}
