using System.Collections.Generic;
using System.Diagnostics;

namespace valreza.CompletionV2.Services
{
    /// <summary>
    /// A very simple implementation of the Generic Service Locator Pattern. 
    /// This allows you to decouple your components from concrete implementations,
    /// especially in situations where an IoC container is not available.
    /// </summary>
    public class GenericServiceLocator
    {
        /// <summary>
        /// Set in the static constructor, so the single instance exists before the first access.
        /// </summary>
        private static readonly GenericServiceLocator instance;

        static GenericServiceLocator()
        {
            instance = new GenericServiceLocator();
        }

        GenericServiceLocator()
        {

        }

        public static GenericServiceLocator Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keyed by the interface's Type, so each interface holds at most one implementation.
        /// </summary>
        Dictionary<object, object> interfaceToServiceMap = new Dictionary<object, object>();

        public void AddService<IInterface>(IInterface svcImpl)
        {
            // A later registration for the same interface replaces the earlier one. No interface
            // check is made here, unlike in the lookups.
            interfaceToServiceMap[typeof(IInterface)] = svcImpl;
        }

        public IInterface GetService<IInterface>()
        {
            // Trace.Assert only reports a non-interface type argument; it does not stop execution.
            Trace.Assert(typeof(IInterface).IsInterface);
            // The indexer throws a KeyNotFoundException when nothing is registered, so call
            // HasService first when the service is optional.
            object svcImpl = interfaceToServiceMap[typeof(IInterface)];
            return (IInterface)svcImpl;
        }

        public bool HasService<IInterface>()
        {
            Trace.Assert(typeof(IInterface).IsInterface);
            return interfaceToServiceMap.ContainsKey(typeof(IInterface));
        }
    }
}
