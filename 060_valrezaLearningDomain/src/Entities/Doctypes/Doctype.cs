using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    [Serializable]
    public class Doctype : EntityBase
    {
        private DisplayNameTranslationContainer _displayNameTranslationContainer;

        public virtual string Description { get; set; }

        /// <summary>
        /// The value written for this document type in exports (empty: its name).
        /// </summary>
        public virtual string ExportValue { get; set; }

        public virtual List<int> ActiveFieldIds { get; set; } = new List<int>();

        public virtual string DisplayNameTranslationCSV
        {
            get => new DisplayNameTranslationContainerCSVConverter().ToCSV(DisplayNameTranslationContainer);
            set => DisplayNameTranslationContainer = new DisplayNameTranslationContainerCSVConverter().FromCSV(value);
        }

        public virtual DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get => _displayNameTranslationContainer ?? (_displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(Name, false));
            set => _displayNameTranslationContainer = value;
        }

        public virtual string DisplayName => DisplayNameTranslationContainer.TextForCurrentCulture;

        public virtual string Name { get; set; }
        public virtual string InternalName { get; set; }
        public virtual List<Field> ActiveFields { get; set; } = new List<Field>();
        public virtual StandardDoctype StandardDoctype { get; set; }
        public virtual List<int> ActiveTableIds { get; set; } = new List<int>();

        /// <summary>
        /// Doctype id under which the settings of global tables (valid for every doctype) are kept.
        /// </summary>
        public const int GlobalDoctypeId = 0;

        /// <summary>
        /// Makes the field active on this document type (once).
        /// </summary>
        public virtual void AddField(Field field)
        {
            if (!ActiveFields.Contains(field)) ActiveFields.Add(field);
            if (!ActiveFieldIds.Contains(field.Id)) ActiveFieldIds.Add(field.Id);
        }

        /// <summary>
        /// Takes the field off the active fields of this document type.
        /// </summary>
        public virtual void RemoveField(Field field)
        {
            ActiveFields.Remove(field);
            ActiveFieldIds.Remove(field.Id);
        }

        /// <summary>
        /// Whether the other document type holds the same values (names, description, export
        /// value, display name translations, standard doctype); the field and table lists are
        /// compared by their own editors.
        /// </summary>
        public virtual bool CompareTo(Doctype other)
        {
            if (other == null)
                return false;
            return Name == other.Name && InternalName == other.InternalName && Description == other.Description &&
                   ExportValue == other.ExportValue && StandardDoctype == other.StandardDoctype &&
                   DisplayNameTranslationCSV == other.DisplayNameTranslationCSV;
        }

        /// <summary>
        /// Copies the values that CompareTo compares onto the target, not its field and table lists.
        /// </summary>
        public virtual void WriteDataToNoFields(Doctype target)
        {
            target.Name = Name;
            target.InternalName = InternalName;
            target.Description = Description;
            target.ExportValue = ExportValue;
            target.StandardDoctype = StandardDoctype;
            target.DisplayNameTranslationCSV = DisplayNameTranslationCSV;
        }

        /// <summary>
        /// Copies all values onto the target, with copies of the field and table lists.
        /// </summary>
        public virtual void WriteDataTo(Doctype target)
        {
            WriteDataToNoFields(target);
            target.ActiveFieldIds = new List<int>(ActiveFieldIds);
            target.ActiveFields = new List<Field>(ActiveFields);
            target.ActiveTableIds = new List<int>(ActiveTableIds);
        }

        /// <summary>
        /// A copy with its own field and table lists and its own display name translations.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Doctype)MemberwiseClone();
            clone.ActiveFieldIds = new List<int>(ActiveFieldIds);
            clone.ActiveTableIds = new List<int>(ActiveTableIds);
            clone.ActiveFields = new List<Field>(ActiveFields);
            clone.DisplayNameTranslationCSV = DisplayNameTranslationCSV;
            return clone;
        }
    }
}
