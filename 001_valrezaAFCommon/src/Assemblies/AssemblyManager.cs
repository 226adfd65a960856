using System;
using System.Collections.Generic;
using System.Reflection;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Assemblies
{
    /// <summary>
    /// Interface to get all child classes of a specified class
    /// </summary>
    public static class AssemblyManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (AssemblyManager));

        /// <summary>
        /// Returns all classes implementing a given interface
        /// </summary>
        /// <param name="type">the to find all classes for</param>
        /// <param name="assemblyName">the .dll file to search for classes</param>
        /// <returns>a list of classes</returns>
        public static List<Type> GetAllInterfaceTypes(Type type, string assemblyName)
        {
            // Assembly.Load takes an assembly name, not a file path; a missing assembly throws
            // here, outside the try below.
            Assembly assembly = Assembly.Load(assemblyName);
            return GetAllInterfaceTypes(type, assembly);
        }

        /// <summary>
        /// Returns all classes implementing a given interface
        /// </summary>
        /// <param name="queryInterface">the to find all classes for</param>
        /// <param name="assembly">the loaded assembly</param>
        /// <returns>a list of classes</returns>
        public static List<Type> GetAllInterfaceTypes(Type queryInterface, Assembly assembly)
        {
            List<Type> classList = new List<Type>();
            try
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Interfaces are matched by full name; abstract implementers are excluded.
                    if (type.GetInterface(queryInterface.ToString()) != null && !type.IsAbstract)
                    {
                        classList.Add(type);
                    }
                    else if (type.BaseType == queryInterface)
                    {
                        classList.Add(type);
                    }
                }
            }
            catch (Exception ex)
            {
                // If GetTypes fails, for example when a dependency cannot be loaded, the error is
                // logged and the types found so far are returned; the list is never null.
                _log.Error(ex);
            }

            return classList;
        }
    }
}
