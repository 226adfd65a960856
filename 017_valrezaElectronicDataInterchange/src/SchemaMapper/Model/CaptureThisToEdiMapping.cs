using System;
using System.Linq;

namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
    /// <summary>
    /// Describes a schema-based mapping for a set of CaptureThis fields.
    /// Mappings may be applied to EDI schemes of any version that conforms to the schema structure.
    /// </summary>
    public class CaptureThisToEdiMapping
    {
        /// <summary>
        /// Gets or sets the name of this schema mapping.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the create date of the schema mapping.
        /// </summary>
        public DateTime CreateDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the update date of the schema mapping.
        /// </summary>
        public DateTime UpdateDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the update user name of the schema mapping.
        /// </summary>
        public string UpdateUserName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the CaptureThis version of the schema mapping.
        /// </summary>
        public string CaptureThisVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the array of schema fields of the schema mapping.
        /// </summary>
        public SchemaField[] SchemaFields
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the array of schema sections of the schema mapping.
        /// </summary>
        public SchemaSection[] SchemaSections
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the array of field mappings.
        /// </summary>
        public CaptureThisFieldMapping[] FieldMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the first field whose name matches exactly (case-sensitive), or null when none
        /// matches. Throws if SchemaFields is null.
        /// </summary>
        public SchemaField GetSchemaFieldByName(string schemaFieldName)
        {
            return SchemaFields.FirstOrDefault(field => field.Name == schemaFieldName);
        }

        /// <summary>
        /// Gets only non-lineitem mappings.
        /// </summary>
        /// <returns></returns>
        public CaptureThisFieldMapping[] GetFieldMappingsForHeadValues()
        {
            // Head and line item mappings split on IsLineItemField, so every mapping lands in
            // exactly one of the two results. Throws if FieldMappings is null.
            return FieldMappings.Where(x => x.IsLineItemField == false).ToArray();
        }

        /// <summary>
        /// Gets only lineitem mappings.
        /// </summary>
        /// <returns></returns>
        public CaptureThisFieldMapping[] GetFieldMappingsForLineItems()
        {
            return FieldMappings.Where(x => x.IsLineItemField).ToArray();
        }

        /// <summary>
        /// Gets all schema paths of a section filtered by section type.
        /// </summary>
        /// <param name="sectionType">XPath section type that should be collected</param>
        /// <returns>All xpaths in the given section.</returns>
        public System.Collections.Generic.List<string> GetSchemaSectionXPaths(SchemaSectionType sectionType)
        {
            // XPaths from all matching sections are flattened in section order, and duplicates are
            // kept. Sections of another type, including Unknown, contribute nothing. Returns an
            // empty list when no section matches.
            var schemaSectionXPathsInternal = SchemaSections.Where(section => section.SectionType.Equals(sectionType)).SelectMany(section => section.XPaths);
            return schemaSectionXPathsInternal.ToList();
        }
    }
}
