/*
 * Resolves type names during binary deserialization so that data written under old type or
 * assembly names can still be loaded. BindToType first rewrites the combined "type, assembly" name
 * through a string map and resolves it with Type.GetType. If that fails, it falls back to a map
 * from the unmodified name to a Type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace valreza.SerializationUpdater
{
    public class UpdateSerializationBinder : SerializationBinder //SerializationBinder vergleicht die Typen beim Deserialisieren, auch die Versionen
    {
        private Dictionary<string, string> _assemblyTypeMapping;
        private Dictionary<string, Type> _assemblyTypeMappingTypes;

        internal Dictionary<string, string> AssemblyTypeMapping { get => _assemblyTypeMapping; set => _assemblyTypeMapping = value; }

        internal Dictionary<string, string> AssemblyTypeMappingTypes { get => _assemblyTypeMapping; set => _assemblyTypeMapping = value; }

        public override Type BindToType(string assemblyName, string typeName)   //hier wird auf die Information Assembly und Typ des zu ladenden Objektes zugegriffen
        {
            // Lookup key format: typeName "Ns.Foo" with assemblyName "OldAsm" gives "Ns.Foo,
            // OldAsm".
            var srcTypeOrg = string.Format("{0}, {1}", typeName, assemblyName);
            var srcType = srcTypeOrg;
            // The string map must be non-null, or ContainsKey throws; the internal constructor
            // supplies empty maps.
            if (_assemblyTypeMapping.ContainsKey(srcTypeOrg))
            {
                srcType = _assemblyTypeMapping[srcTypeOrg];
            }            

            // This overload returns null for an unresolvable name instead of throwing, which lets
            // the Type map fallback run.
            Type ttype = Type.GetType(srcType);
            if (null == ttype)
            {
                if (_assemblyTypeMappingTypes != null)
                {
                    if (_assemblyTypeMappingTypes.ContainsKey(string.Format("{0}, {1}", typeName, assemblyName)))
                    {
                        return _assemblyTypeMappingTypes[string.Format("{0}, {1}", typeName, assemblyName)];
                    }
                }
            }

            return ttype;
        }

        internal UpdateSerializationBinder()
            : this(new Dictionary<string, string>(), new Dictionary<string, Type>())
        {
        }

        public UpdateSerializationBinder(Dictionary<string, string> assemblyTypeMapping, Dictionary<string, Type> assemblyTypeMappingTypes) : base()
        {
            _assemblyTypeMappingTypes = assemblyTypeMappingTypes;
            _assemblyTypeMapping = assemblyTypeMapping;
        }

    }
}
