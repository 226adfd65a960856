using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.CI;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Links a field to the value list columns used to recognise it, together with its
    /// organisational level.
    /// </summary>
    public class FieldRecognitionConfiguration
    {
        public Field Field { get; set; }
        /// <summary>
        /// Never null on a new instance, so callers can add columns straight away.
        /// </summary>
        public ValueListColumnRecognitionConfigurationList ColumnConfigurations { get; set; } = new ValueListColumnRecognitionConfigurationList();
        public int OrganizationvalreZa { get; set; }

        public override string ToString()
        {
            return "Field: " + Field?.InternalName;
        }
    }

    public class FieldRecognitionConfigurationList : List<FieldRecognitionConfiguration>, IFieldTypeRecognitionConfiguration
    {
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string[] SplitFieldTypeInternalNames { get; set; }

        private SpecialFormatFieldType[] _fieldTypes;
        /// <summary>
        /// Built once on first access and then cached. Entries or column types changed later are
        /// not reflected until a new list is created.
        /// </summary>
        public SpecialFormatFieldType[] FieldTypes
        {
            get
            {
                if (this._fieldTypes == null)
                {
                    this._fieldTypes = this.GetFieldTypes();
                }

                return this._fieldTypes;
            }
        }

        /// <summary>
        /// predefined FieldType Array is neccessary for this case: <br />
        /// Table with InvoiceItems:<br />
        /// Description (Value List Column)<br />
        /// UNION ALL<br />
        /// Amount (Value List Column)<br />
        /// =&gt; Both columns use the FieldType Uid <br />
        /// <br />
        /// But only the Description is also one of the FieldsRecognitionConfigurations <br />
        /// =&gt; The FieldType Amount is not in GetFieldTypes()
        /// 
        /// </summary>
        private readonly SpecialFormatFieldType[] _predefinedFieldTypes;

        public FieldRecognitionConfigurationList()
        {
        }

        public FieldRecognitionConfigurationList(SpecialFormatFieldType[] predefinedFieldTypes)
        {
            this._predefinedFieldTypes = predefinedFieldTypes;
        }

        /// <summary>
        /// Collects every column field type across all configurations, with duplicates removed by
        /// InternalName. Predefined types come first in the union and win when names match.
        /// </summary>
        protected virtual SpecialFormatFieldType[] GetFieldTypes()
        {
            var fieldTypesWithOccurences =
                this.SelectMany(f => f.ColumnConfigurations.Select(c => c.FieldType))
                .Distinct(new FieldTypeEqualityComparer())
                .ToList();

            if (this._predefinedFieldTypes != null)
            {
                return this._predefinedFieldTypes.Union(fieldTypesWithOccurences, new FieldTypeEqualityComparer()).ToArray();
            }
            else
            {
                return fieldTypesWithOccurences.ToArray();
            }
        }

        private class FieldTypeEqualityComparer : IEqualityComparer<SpecialFormatFieldType>
        {
            /// <summary>
            /// Compares by InternalName only. Two null types, or two types whose names are both
            /// null, count as equal.
            /// </summary>
            public bool Equals(SpecialFormatFieldType x, SpecialFormatFieldType y)
            {
                return x?.InternalName == y?.InternalName;
            }

            public int GetHashCode(SpecialFormatFieldType obj)
            {
                // A null type and a null name both hash to 0, which agrees with Equals treating
                // them as equal.
                return obj?.InternalName?.GetHashCode() ?? 0;
            }
        }
    }
}
