/*
 * Holds export mapping entries. Each MappingList.Mapping ties an internal field name to an export
 * element name, with an optional format, normalisation, maximum length, fixed value and condition.
 * Entries come from ExportMappingLoader or from the Add overload, and EloExportBase reads them to
 * build export values.
 */
using valreza.AF.Common.Parser;
using System.Collections.Generic;

namespace valreza.ELO
{
    public class MappingList : List<MappingList.Mapping>
    {
        /// <summary>
        /// Builds and appends a mapping from an export name and an internal name, then returns it
        /// so callers can set further properties. A null format or normalisation leaves that
        /// property unset. The inner Add call takes a Mapping, so it resolves to the List method
        /// rather than this overload.
        /// </summary>
        public Mapping Add(
            string external, string internalName, 
            string format = null, string normalisation = null)
        {
            Mapping mapping = new Mapping();
            mapping.ExportName = external; 
            mapping.InternalName = internalName;
            if (format != null)
            {
                mapping.Format = format;
            }
            if (normalisation != null)
            {
                mapping.Normalisation = normalisation;
            }
            this.Add(mapping);
            return mapping;
        }

        public class Mapping
        {
            public string IsActiveStr { get; set; }
            public bool? IsActive => BoolNullParser.Parse(IsActiveStr, false);

            public string InternalName { get; set; }

            public string ExportName { get; set; }

            public string Format { get; set; } 

            public string Normalisation { get; set; }

            /// <summary>
            /// Defaults to 1000, the truncation limit GetAsText applies unless another value is
            /// given.
            /// </summary>
            public int? MaxLength { get; set; } = 1000;

            public string FixedValue { get; set; }

            /// <summary>
            /// Value and Key are read-only aliases for InternalName and ExportName.
            /// </summary>
            public string Value { get { return this.InternalName; } }

            public string Key { get { return this.ExportName; } }

            /// <summary>
            /// Written in the syntax that DocumentContainerConditionCheck parses; a blank condition
            /// always passes.
            /// </summary>
            public string Condition { get; set; }

            public string SourceTableName { get; set; }

            public string TargetTableName { get; set; }

            public string ParentElement { get; set; }
            
            public override string ToString()
            {
                return "SourceTableName: " + SourceTableName + ", InternalName: " + InternalName + ", TargetTableName: " + TargetTableName + ", ExportName: " + ExportName;
            }
        }
    }
}
