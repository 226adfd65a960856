using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Recognition;
using valreza.Recognition.ResultMerger;

namespace valreza.Recognition
{
    using valreza.Recognition.ConfigurationForms;

    /// <summary>
    /// Zusammenfassende Klasse um mehrere Felder als Gruppierung anzusehen, so dass die
    /// erkannten Felder in einem Datenblock besser zusammen gefunden werden können.
    /// </summary>
    [Serializable]
    public class FieldgroupConfiguration : ICloneable, IEquatable<FieldgroupConfiguration>
    {
        /// <summary>
        /// Field configures if a group can contain multiple fields
        /// </summary>
        private bool multiField = false;

        /// <summary>
        /// Force the same page for all fields
        /// </summary>
        private bool forceOnePage = false;

        /// <summary>
        /// All fields have relationship
        /// </summary>
        private bool fieldsRelated = false;

        /// <summary>
        /// The Item Name
        /// </summary>
        private string itemName = "Group";

        /// <summary>
        /// The Merge Type
        /// </summary>
        private MergeType mergeType = MergeType.FirstPage;

        /// <summary>
        /// The Merge Set Guid
        /// </summary>
        private Guid mergeSet = new Guid();

        /// <summary>
        /// Liefert oder setzt das Merge Set für diese Felder
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Merge Set:", 7, typeof(MergeType), Control="ChooseMergeSet")]
        [SerializeToScript(null)]
        public Guid MergeSet
        {
            get { return mergeSet; }
            set { mergeSet = value; }
        }

        /// <summary>
        /// Merge Types
        /// </summary>
        private MergeType[] mergetypes = null;

        /// <summary>
        /// The Export for DocTypes
        /// </summary>
        private string[] exportForDoctypes = null;

        /// <summary>
        /// The Priorized DocTypes
        /// </summary>
        private string[] priorizedDoctypes = null;

        /// <summary>
        /// Field groups
        /// </summary>
        private FieldConfiguration[] fields = null;

        /// <summary>
        /// Gets child field configuration
        /// </summary>
        /// <param name="fieldName">Name of field</param>
        /// <returns>Field configuration</returns>
        public FieldConfiguration this[string fieldName]
        {
            get
            {
                // Returns the first field whose ItemName equals fieldName. The comparison is
                // ordinal and case-sensitive. Returns null when the group has no field array or no
                // field matches.
                if (fields != null)
                    return fields.FirstOrDefault(c => c.ItemName == fieldName);
                return null;
            }
        }

        /// <summary>
        /// Checks if group contain named field
        /// </summary>
        /// <param name="fieldName">Name of field</param>
        /// <returns>True if field in the group</returns>
        public bool ContainsField(string fieldName)
        {
            if (fields != null)
            {
                // A group whose field array is null contains no fields, so this returns false.
                if (fields.Where(c => c.ItemName == fieldName).Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a field from group
        /// </summary>
        /// <param name="config">Field to remove</param>
        public void RemoveField(FieldConfiguration config)
        {
            if (fields != null)
            {
                // Fields are compared by reference, so every occurrence of this exact instance is
                // dropped. A different instance with the same content stays. Removing the last
                // field leaves an empty array, not null.
                fields = fields.Where(c => c != config).ToArray();
            }
        }

        /// <summary>
        /// Adds a field to the group
        /// </summary>
        /// <param name="config">Field to add</param>
        public void AddField(FieldConfiguration config)
        {
            if (fields != null)
            {
                // Union also drops duplicates that are already in the array. The same instance is
                // never added twice, which makes a repeated AddField a no-op. The order of the
                // existing fields is kept, and the new field goes last.
                fields = fields.Union(new[] { config }).ToArray();
            }
            else
            {
                fields = new[] { config };
            }
        }

        /// <summary>
        /// Adds a field to the group with given type
        /// </summary>
        /// <param name="config">Field to add</param>
        /// <param name="type">Field type to add</param>
        public void AddField(FieldConfiguration config, FieldType type)
        {
            // The type is written onto the passed instance before the union. If that instance is
            // already in the group, its type still changes even though nothing is added.
            config.Fieldtype = type;

            if (fields != null)
            {
                fields = fields.Union(new[] { config }).ToArray();
            }
            else
            {
                fields = new[] { config };
            }
        }

        #region Serializiert Proppeties
        /// <summary>
        /// Item can contain multiple entries.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Können die Felder mehrfach vorkommen:", 1)]
        public bool MultiField
        {
            get { return multiField; }
            set { multiField = value; }
        }

        /// <summary>
        /// Force that all fields of this group should be in same page
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Alle Felder müssen sich auf einer Seite befinden:", 3)]
        public bool ForceOnePage
        {
            get { return forceOnePage; }
            set { forceOnePage = value; }
        }

        /// <summary>
        /// Gets or sets the MergeType
        /// </summary>
        [SerializeToScript(null)]
        public MergeType[] Mergetypes
        {
            get { return mergetypes; }
            set { mergetypes = value; }
        }

        /// <summary>
        /// Gets or sets if all fields should be on one place.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Alle Felder befinden sich auf einer Seite (wenn möglich):", 2)]
        public bool FieldsRelated
        {
            get { return fieldsRelated; }
            set { fieldsRelated = value; }
        }

        /// <summary>
        /// This name is displayed inside the recognition and should represent the field group.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Name", 0)]
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// Gets or sets for witch Doctypes the field has to be exported
        /// </summary>
        [SerializeToScript(null)]
        public string[] ExportForDoctypes
        {
            get { return exportForDoctypes; }
            set
            {
                // The group value is stored first. A non-null array is then pushed onto every
                // field already in the group. All of those fields share this same array instance.
                // Fields added later do not receive it. Assigning null clears only the group, and
                // the fields keep their own values.
                exportForDoctypes = value;
                if (fields != null)
                {
                    foreach (FieldConfiguration @field in fields)
                    {
                        if (value != null)
                            @field.ExportForDoctypes = exportForDoctypes;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets witch Doctypes the field has to be priorized
        /// </summary>
        [SerializeToScript(null)]
        public string[] PriorizedDoctypes
        {
            get { return priorizedDoctypes; }
            set { priorizedDoctypes = value; }
        }

        /// <summary>
        /// All configured fields.
        /// </summary>
        [SerializeToScript(null)]
        public FieldConfiguration[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        #endregion Serializiert Proppeties

        /// <summary>
        /// Clones this field group object
        /// </summary>
        /// <returns>Same field group</returns>
        public object Clone()
        {
            FieldgroupConfiguration config = new FieldgroupConfiguration();
            if (fields != null)
            {
                // Each field is cloned through FieldConfiguration.Clone, so editing a cloned field
                // does not change this group's fields.
                config.fields = new FieldConfiguration[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                {
                    config.fields[i] = (FieldConfiguration)fields[i].Clone();
                }
            }
            config.fieldsRelated = fieldsRelated;
            config.forceOnePage = forceOnePage;
            config.itemName = itemName;
            config.multiField = multiField;
            config.mergeSet = mergeSet;
            config.mergeType = mergeType;
            if (priorizedDoctypes != null)
                config.priorizedDoctypes = (string[])priorizedDoctypes.Clone();
            if (mergetypes != null)
            {
                // Merge types and export doc types are copied into new arrays, so changing an
                // element in the clone does not reach this group.
                config.mergetypes = new MergeType[mergetypes.Length];
                for (int i = 0; i < mergetypes.Length; i++)
                {
                    config.mergetypes[i] = mergetypes[i];
                }
            }
            if (exportForDoctypes != null)
            {
                config.exportForDoctypes = new string[exportForDoctypes.Length];
                for (int i = 0; i < exportForDoctypes.Length; i++)
                {
                    config.exportForDoctypes[i] = exportForDoctypes[i];
                }
            }
            return config;
        }

        /// <summary>
        /// Determines is the same as the other element.
        /// </summary>
        /// <param name="other">the other element</param>
        /// <returns>Returns true if yes</returns>
        public bool Equals(FieldgroupConfiguration other)
        {
            if (this == null && other == null) return true;
            if (this == null) return false;
            if (other == null) return false;
            // A null field array and an empty one are not equal.
            if (Fields == null && other.Fields != null) return false;
            if (Fields != null && other.Fields == null) return false;
            if (Fields != null)
            {
                // Fields are compared position by position. The same fields in a different order
                // make the groups unequal.
                if (Fields.Length != other.Fields.Length) return false;
                for (int i = 0; i < Fields.Length; i++)
                {
                    if (!Fields[i].Equals(other.Fields[i])) return false;
                }
            }
            if (!FieldsRelated.Equals(other.FieldsRelated)) return false;
            if (!ForceOnePage.Equals(other.ForceOnePage)) return false;
            if (ItemName != other.ItemName) return false;
            if (Mergetypes == null && other.Mergetypes != null) return false;
            if (Mergetypes != null && other.Mergetypes == null) return false;
            // Merge types are compared in order. For example, [FirstValid, FirstResult] does not
            // equal [FirstResult, FirstValid].
            if (Mergetypes != null && other.Mergetypes != null)
            {
                if (Mergetypes.Length != other.Mergetypes.Length) return false;
                for (int i = 0; i < Mergetypes.Length; i++)
                {
                    if (!Mergetypes[i].Equals(other.Mergetypes[i])) return false;
                }
            }
            if (!MultiField.Equals(other.MultiField)) return false;
            return true;
        }
    }
}
