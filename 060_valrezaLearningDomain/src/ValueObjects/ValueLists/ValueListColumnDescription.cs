using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.Data;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    /// <summary>
    /// One column of a value list: its name, role and how it takes part in recognition and display.
    /// </summary>
    [Serializable]
    public class ValueListColumnDescription : ICloneable
    {
        public string Displayname { get; set; }

        public bool DisplayForSearch { get; set; }

        public bool IgnoreCase { get; set; }

        public bool ShowInAdminConfig { get; set; }

        public List<int> FieldTypeIds { get; set; } = new List<int>();

        public DisplayNameTranslationContainer DisplayNameTranslationContainer { get; set; } = new DisplayNameTranslationContainer();

        public string ColumnName { get; set; }

        /// <summary>
        /// Internal name of the field that this column is linked to.
        /// </summary>
        public string LinkedInternalNameOfField { get; set; }

        public ValueListColumnType ValueListColumnType { get; set; }

        public int GridViewColumnOrder { get; set; }

        public bool ShowValueInText { get; set; }

        public bool UseForGroup { get; set; }

        /// <summary>
        /// Null: the column type decides whether the column is used for recognition.
        /// </summary>
        public bool? UseForColumnValueForRecognition { get; set; }

        public bool? ConfigRequired { get; set; }

        public bool WriteToExport { get; set; }

        public bool IncludeNullValueInSearch { get; set; }

        /// <summary>
        /// Field whose value this column is read from (as ColumnDisplaySettings.ReferenceSourceFieldName).
        /// </summary>
        public string ReferenceSourceFieldName { get; set; }

        /// <summary>
        /// Field that this column's value is written to (as ColumnDisplaySettings.ReferenceTargetFieldName).
        /// </summary>
        public string ReferenceTargetFieldName { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// True when the other column has the same settings.
        /// </summary>
        public bool CompareTo(ValueListColumnDescription other)
        {
            return other != null && ColumnName == other.ColumnName && ValueListColumnType == other.ValueListColumnType
                && GridViewColumnOrder == other.GridViewColumnOrder && ShowValueInText == other.ShowValueInText && UseForGroup == other.UseForGroup
                && UseForColumnValueForRecognition == other.UseForColumnValueForRecognition && ConfigRequired == other.ConfigRequired;
        }

        /// <summary>
        /// Throws when the column name is empty or another column has the same name.
        /// </summary>
        public void Validate(IEnumerable<ValueListColumnDescription> otherColumns)
        {
            if (string.IsNullOrWhiteSpace(ColumnName))
                throw new InvalidOperationException("Der Spaltenname darf nicht leer sein.");
            if (otherColumns.Any(c => string.Equals(c.ColumnName, ColumnName, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("Die Spalte \"" + ColumnName + "\" ist mehrfach definiert.");
        }

        /// <summary>
        /// Throws when the open connection's table has no column of this name.
        /// </summary>
        public void ValidateDB(DBConnection dbConnection, string tableName)
        {
            DataTable columns = ((DbConnection)dbConnection.Connection).GetSchema("Columns", new[] { null, null, tableName });
            if (!columns.Rows.Cast<DataRow>().Any(r => string.Equals((string)r["COLUMN_NAME"], ColumnName, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("Die Spalte \"" + ColumnName + "\" wurde in der Tabelle \"" + tableName + "\" nicht gefunden.");
        }
    }
}
