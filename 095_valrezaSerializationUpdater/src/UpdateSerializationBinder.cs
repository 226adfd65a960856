/*
 * Resolves type names during deserialization so that old type and assembly names load as current
 * types. BindToType joins the names as "Type, Assembly", swaps that key for a replacement string
 * when the string mapping has it, and resolves the result with Type.GetType. Only when that gives
 * null does it fall back to a Type object stored under the original key. The dictionaries are held
 * by reference, so later changes to them affect later bindings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace valreza.SerializationUpdater
{
    /// <summary>
    /// This class is an extensions of a SerializationBinder to allow replacing serialized types in case
    /// of assembly and type changes (e.g. assembly renamed or moved to another namespace).
    /// It is used to perform a binary upgrade if type mapping or attribute pair changes is required.
    /// 
    /// Documentation can be found here:
    /// https://msdn.microsoft.com/en-us/library/system.runtime.serialization.serializationbinder.bindtoname%28v=vs.110%29.aspx
    /// </summary>
    public class UpdateSerializationBinder : SerializationBinder
    {
        #region Local Variables

        /// <summary>
        /// Keys take the "TypeName, AssemblyName" form the formatter passes in, and values are
        /// names that Type.GetType can resolve.
        /// </summary>
        private Dictionary<string, string> _assemblyTypeMapping;
        private Dictionary<string, Type> _assemblyTypeMappingTypes;

        #endregion

        #region Properties
        internal Dictionary<string, string> AssemblyTypeMapping
        {
            get => _assemblyTypeMapping;
            set => _assemblyTypeMapping = value;
        }

        internal Dictionary<string, string> AssemblyTypeMappingTypes
        {
            get => _assemblyTypeMapping;
            set => _assemblyTypeMapping = value;
        }
        #endregion
        #region Overridden Methods

        /// <summary>
        /// Gets the type as string, checks if the type is available in the mapping and gets it from there.
        /// </summary>
        /// <param name="assemblyName">Actually the Fullname of the Assembly</param>
        /// <param name="typeName">Fullname of the Type within the assembly</param>
        /// <returns>Type as defined by the typename string in the parameters</returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            var fullAssemblyName = string.Format("{0}, {1}", typeName, assemblyName);

            // A hit replaces the whole key, so a replacement may change both the type name and the
            // assembly.
            if (_assemblyTypeMapping.ContainsKey(fullAssemblyName))
            {
                fullAssemblyName = _assemblyTypeMapping[fullAssemblyName];
            }
            var type = Type.GetType(fullAssemblyName);

            if (null == type)
            {
                // The Type fallback is looked up by the unmapped key, so its entries must use the
                // name as serialized, not a replacement.
                if (_assemblyTypeMappingTypes != null && _assemblyTypeMappingTypes.ContainsKey(string.Format("{0}, {1}", typeName, assemblyName)))
                {
                    return _assemblyTypeMappingTypes[string.Format("{0}, {1}", typeName, assemblyName)];
                }
            }

            // The result may be null when neither mapping helps, and the formatter then resolves
            // the type itself.
            return type;
        }
        #endregion

        #region Constructors
        internal UpdateSerializationBinder() : this (new Dictionary<string,string>(), new Dictionary<string, Type>())
        {
	    }
	
	
        public UpdateSerializationBinder(Dictionary<string, string> assemblyTypeMapping, Dictionary<string, Type> assemblyTypeMappingTypes)
        {
            _assemblyTypeMappingTypes = assemblyTypeMappingTypes;
            _assemblyTypeMapping = assemblyTypeMapping;
        }
        #endregion
    }
}
