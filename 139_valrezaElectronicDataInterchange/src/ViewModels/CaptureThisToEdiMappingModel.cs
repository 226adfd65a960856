/*
 * View models for the mapping editor: the editable mapping with its schema fields, sections and
 * field mappings, plus small display items for the file, category and parser lists. A field
 * mapping holds a reference to a SchemaFieldModel instance, so changes to that instance show
 * through every mapping that points at it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels
{
    /// <summary>
    /// Editable form of a <see cref="CaptureThisToEdiMapping"/>; the field mappings point at their schema field model.
    /// </summary>
    public class CaptureThisToEdiMappingModel
    {
        public string Name { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public string UpdateUserName { get; set; }
        public string CaptureThisVersion { get; set; }
        /// <summary>
        /// BindingList raises list-change notifications, so anything bound to these lists sees rows
        /// being added or removed; FieldMappings is a plain List and raises none.
        /// </summary>
        public BindingList<SchemaFieldModel> SchemaFields { get; set; } = new BindingList<SchemaFieldModel>();
        public BindingList<SchemaSectionModel> SchemaSections { get; set; } = new BindingList<SchemaSectionModel>();
        public List<FieldMappingModel> FieldMappings { get; set; } = new List<FieldMappingModel>();
    }

    public class SchemaFieldModel
    {
        public FieldMappingCategory Category { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string[] XPaths { get; set; }
        /// <summary>
        /// Joins the paths one per line for display in a multi-line cell; a null array shows as an
        /// empty string.
        /// </summary>
        public string XPathsString => XPaths == null ? string.Empty : string.Join(Environment.NewLine, XPaths);
        public string ParserFullName { get; set; }
    }

    public class SchemaSectionModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public SchemaSectionType SectionType { get; set; }
        public string[] XPaths { get; set; }
        public string XPathsString => XPaths == null ? string.Empty : string.Join(Environment.NewLine, XPaths);
    }

    public class FieldMappingModel
    {
        public string InternalFieldName { get; set; }
        public SchemaFieldModel SchemaFieldModel { get; set; }
        public bool IsLineItemField { get; set; }
    }

    /// <summary>
    /// A mapping JSON file as shown in the selection lists.
    /// </summary>
    public class MappingFileSelectionModel
    {
        public string FilePath { get; set; }
        public override string ToString() => System.IO.Path.GetFileNameWithoutExtension(FilePath);
        /// <summary>
        /// Equality by path makes two entries built for the same file equal, so lookups among the
        /// combo box items match by file rather than by instance; GetHashCode agrees and gives 0
        /// for a null path.
        /// </summary>
        public override bool Equals(object obj) => obj is MappingFileSelectionModel other && other.FilePath == FilePath;
        public override int GetHashCode() => FilePath?.GetHashCode() ?? 0;
    }

    public class CategoryModels
    {
        public FieldMappingCategory Value { get; set; }
        public string DisplayValue { get; set; }
    }

    public class ParserModels
    {
        public string DisplayName { get; set; }
        public string ParserFullName { get; set; }
    }
}
