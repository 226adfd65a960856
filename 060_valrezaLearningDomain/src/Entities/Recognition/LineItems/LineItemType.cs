using System;
using System.Collections.Generic;
using valreza.Translation.Domain;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// A kind of line item row (e.g. "Data") of a line item table, with its column fields.
    /// </summary>
    [Serializable]
    public class LineItemType : EntityBase, ITranslateable
    {
        public virtual bool AreColumnsFilled { get; set; }

        /// <summary>
        /// The role of the line type in its table (start, headline, data, ...), set from the
        /// internal names when the table is loaded.
        /// </summary>
        public virtual valreza.FieldDefinitions.TableLineType TableLineType { get; set; }

        /// <summary>
        /// A copy with its own column dictionary.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (LineItemType)MemberwiseClone();
            clone.Fields = new Dictionary<int, Field>(Fields);
            return clone;
        }

        /// <summary>
        /// Takes the columns (fields) of this type, e.g. as loaded from the line-item service.
        /// </summary>
        public virtual void FillColumns(IEnumerable<Field> fields)
        {
            Fields = fields.ToDictionary(x => x.Id);
            AreColumnsFilled = true;
        }

        /// <summary>
        /// The column (field) of this type with the given name; null when the type has none.
        /// </summary>
        public virtual Field GetColumn(string columnName)
        {
            return Fields.Values.FirstOrDefault(x => x.Name == columnName);
        }

        /// <summary>
        /// Adds the field as a column of this type, keyed by its id (once).
        /// </summary>
        public virtual void AddField(Field field)
        {
            Fields[field.Id] = field;
        }

        /// <summary>
        /// Adds the field as a column of this type (the same as AddField).
        /// </summary>
        public virtual void AddColumn(Field field) => AddField(field);

        private DisplayNameTranslationContainer _displayNameTranslationContainer;

        public virtual string Name { get; set; }

        public virtual string InternalName { get; set; }

        public virtual bool UseForTableColumns { get; set; } = true;

        public virtual Dictionary<int, Field> Fields { get; set; } = new Dictionary<int, Field>();

        public virtual string DisplayNameTranslationCSV
        {
            get => new DisplayNameTranslationContainerCSVConverter().ToCSV(DisplayNameTranslationContainer);
            set => DisplayNameTranslationContainer = new DisplayNameTranslationContainerCSVConverter().FromCSV(value);
        }

        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get => _displayNameTranslationContainer ?? (_displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(Name, false));
            set => _displayNameTranslationContainer = value;
        }

        public string DisplayName => DisplayNameTranslationContainer.TextForCurrentCulture;
        public virtual string InternalNameOfTable { get; set; }

        /// <summary>
        /// The internal name of the table and of the line type, as "Table.LineType" (the line type
        /// alone when it belongs to no table).
        /// </summary>
        public virtual string FullInternalName => string.IsNullOrEmpty(InternalNameOfTable) ? InternalName : InternalNameOfTable + "." + InternalName;
    }
}
