using System;
using System.Collections.Generic;
using System.Reflection;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Finds the types of an assembly file that an editor can offer for a property of a given base type.
    /// </summary>
    public static class QueryInterfaces
    {
        /// <summary>
        /// The public, creatable (non-abstract) classes of the assembly at assemblyPath that implement or derive from
        /// interfaceType. A file that cannot be loaded gives an empty list.
        /// </summary>
        public static List<Type> getallTypes(Type interfaceType, string assemblyPath)
        {
            List<Type> types = new List<Type>();
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception)
            {
                return types;
            }

            Type[] assemblyTypes;
            try
            {
                assemblyTypes = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                assemblyTypes = ex.Types;
            }

            foreach (Type type in assemblyTypes)
            {
                if (type != null && type.IsClass && type.IsPublic && !type.IsAbstract && interfaceType.IsAssignableFrom(type))
                {
                    types.Add(type);
                }
            }
            return types;
        }
    }
}
