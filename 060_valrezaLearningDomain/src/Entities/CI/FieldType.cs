using System.Linq;
using System;
using valreza.Learning.Domain.ValueObjects.CI;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Type of a field (date, amount, text, a format or special format ...); the first field type
    /// of a field decides its .NET value type.
    /// </summary>
    [Serializable]
    public class FieldType : EntityBase, ICloneable
    {
        public virtual string Name { get; set; }

        public virtual bool IsReadOnly { get; set; }

        public virtual int NormalizationContainerId { get; set; }

        public virtual int ValueListId { get; set; }

        /// <summary>
        /// The value list of ValueListId once it is loaded.
        /// </summary>
        public virtual valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList LinkedValueList { get; set; }

        public virtual List<CiRule> Normalizations { get; set; } = new List<CiRule>();

        public virtual List<CiRule> Validations { get; set; } = new List<CiRule>();

        /// <summary>
        /// ValueType by its assembly-qualified name, as profile files store it, or by the name of a
        /// SimpleDotNetType of the System namespace.
        /// </summary>
        public virtual string ValueTypeName
        {
            get => ValueType?.AssemblyQualifiedName;
            set => ValueType = string.IsNullOrEmpty(value) ? null : Type.GetType(value) ?? Type.GetType("System." + value);
        }

        public virtual string InternalName { get; set; }

        public virtual FieldTypeCategory Category { get; set; }

        public virtual Type ValueType { get; set; }

        /// <summary>
        /// The plain text type, which takes any value ("Text", or "TextText" as older profiles name it).
        /// </summary>
        public virtual bool IsText()
        {
            return InternalName == "Text" || InternalName == "TextText";
        }

        /// <summary>
        /// Whether this type can be added to a field that has the chosen types: it is not among
        /// them yet, and the values of all types of one field are of the same .NET type.
        /// </summary>
        public virtual bool CanBeChosenForField(IEnumerable<FieldType> chosenFieldTypes)
        {
            var chosen = chosenFieldTypes?.ToList() ?? new List<FieldType>();
            if (chosen.Any(type => ReferenceEquals(type, this) || (Id > 0 && type.Id == Id)))
                return false;
            return chosen.All(type => type.ValueType == ValueType);
        }

        public virtual object Clone()
        {
            var clone = (FieldType)MemberwiseClone();
            clone.Category = (FieldTypeCategory)Category?.Clone();
            return clone;
        }
        public virtual string DisplayNameTranslationCSV { get; set; }

        /// <summary>
        /// How fields of this type were recognised in older versions.
        /// </summary>
#pragma warning disable 618
        public virtual valreza.CaptureThis.Common.Recognition.FieldRecognitionType FieldRecognitionType { get; set; }
#pragma warning restore 618

        /// <summary>
        /// True for a special format field type with special formats assigned.
        /// </summary>
        public virtual bool HasSpecialFormats
        {
            get
            {
                var specialFormatFieldType = this as SpecialFormatFieldType;
                return specialFormatFieldType != null && specialFormatFieldType.AssignedSpecialFormats != null && specialFormatFieldType.AssignedSpecialFormats.Count > 0;
            }
        }

        /// <summary>
        /// The translated name for the current culture; the name when there are no translations.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                var container = new valreza.Translation.Domain.DisplayNameTranslationContainerCSVConverter().FromCSV(DisplayNameTranslationCSV);
                var text = container?.TextForCurrentCulture;
                return string.IsNullOrEmpty(text) ? Name : text;
            }
        }
    }
}
