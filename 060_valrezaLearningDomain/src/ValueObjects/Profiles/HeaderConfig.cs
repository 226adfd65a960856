/*
 * Describes how header fields are mapped to database tables and columns: which connection to use,
 * which tables hold recognition and completion data, and which columns carry supplier, date, id
 * and doctype. ColumnFieldRelations links columns to fields. Clone deep-copies the connection and
 * each relation, and CompareTo checks field-by-field equality. GlobalQsConfig relies on both
 * methods for its own Clone and CompareTo.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Profiles
{
    [Serializable]
    public class HeaderConfig : ICloneable
    {
        private DBConnection connection;
        private string validSuffix;
        private bool active;
        private bool updateTable;
        private string supplierColumn;
        private string checkOutColumn;
        private string recognitionTable;
        private string completionTable;
        private string currentRecognition;
        private string dateColumn;
        private string idColumnName;
        private string doctypeColumn;
        private string doctypeValue;
        /// <summary>
        /// Starts as an empty list, so callers can add relations without creating it first.
        /// </summary>
        private List<ColumnFieldRelation> columnFieldRelations = new List<ColumnFieldRelation>();
        public DBConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }
        public string ValidSuffix
        {
            get { return validSuffix; }
            set { validSuffix = value; }
        }
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        public bool UpdateTable
        {
            get { return updateTable; }
            set { updateTable = value; }
        }

        public string SupplierColumn
        {
            get { return supplierColumn; }
            set { supplierColumn = value; }
        }
        public string CheckOutColumn
        {
            get { return checkOutColumn; }
            set { checkOutColumn = value; }
        }
        public string RecognitionTable
        {
            get { return recognitionTable; }
            set { recognitionTable = value; }
        }
        public string CompletionTable
        {
            get { return completionTable; }
            set { completionTable = value; }
        }

        public string CurrentRecognition
        {
            get { return currentRecognition; }
            set { currentRecognition = value; }
        }
        public List<ColumnFieldRelation> ColumnFieldRelations
        {
            get { return columnFieldRelations; }
            set { columnFieldRelations = value; }
        }

        public string DateColumn
        {
            get { return dateColumn; }
            set { dateColumn = value; }
        }

        /// <summary>
        /// These two auto-properties are not copied by Clone or checked by CompareTo. A clone
        /// therefore has them null, and configs that differ only here compare as equal.
        /// </summary>
        public string DirCompletion { get; set; }
        public string DirRecognition { get; set; }

        public string IdColumnName
        {
            get { return idColumnName; }
            set { idColumnName = value; }
        }

        public string DoctypeColumn
        {
            get { return doctypeColumn; }
            set { doctypeColumn = value; }
        }

        public string DoctypeValue
        {
            get { return doctypeValue; }
            set { doctypeValue = value; }
        }

        /// <summary>
        /// Clone method implementation
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies the strings and flags by value. The connection and each relation are cloned
            // separately, so the copy shares no mutable objects with this instance.
            var config = new HeaderConfig();
            config.active = active;
            config.checkOutColumn = checkOutColumn;
            config.columnFieldRelations = new List<ColumnFieldRelation>();
            // Null entries are kept as null at the same position. This keeps the clone's list
            // aligned index by index with the source, which CompareTo relies on.
            foreach (ColumnFieldRelation v in this.columnFieldRelations)
            {
                if (v != null)
                    config.columnFieldRelations.Add((ColumnFieldRelation)v.Clone());
                else
                    config.columnFieldRelations.Add(null);
            }
            config.completionTable = completionTable;
            if (connection != null)
                config.connection = (DBConnection)connection.Clone();
            else
                config.connection = null;
            config.currentRecognition = currentRecognition;
            config.dateColumn = dateColumn;
            config.idColumnName = idColumnName;
            config.recognitionTable = recognitionTable;
            config.supplierColumn = supplierColumn;
            config.updateTable = updateTable;
            config.validSuffix = validSuffix;
            config.doctypeValue = doctypeValue;
            config.doctypeColumn = doctypeColumn;

            return config;
        }

        /// <summary>
        /// CompareTo Compare method implementation
        /// </summary>
        /// <param name="headerConfig"></param>
        /// <returns></returns>
        internal bool CompareTo(HeaderConfig headerConfig)
        {
            if (headerConfig == null) return false;
            if (!(active == headerConfig.active)) return false;
            if (!(checkOutColumn == headerConfig.checkOutColumn)) return false;

            // Relations are compared by position, so the same relations in a different order count
            // as different. A null list on exactly one side fails through the XOR.
            if (columnFieldRelations == null ^ headerConfig.columnFieldRelations == null) return false;
            if (columnFieldRelations != null)
            {
                if (!(columnFieldRelations.Count == headerConfig.columnFieldRelations.Count)) return false;
                for (int i = 0; i < columnFieldRelations.Count; i++)
                {
                    if (!columnFieldRelations[i].CompareTo(headerConfig.columnFieldRelations[i])) return false;
                }
            }
            if (!(completionTable == headerConfig.completionTable)) return false;
            // As with the relations, a connection on only one side fails. When both sides have
            // one, the comparison is delegated to the connection's own CompareTo.
            if (connection == null ^ headerConfig.connection == null) return false;
            if (connection != null)
            {
                if (!connection.CompareTo(headerConfig.connection)) return false;
            }

            if (!(currentRecognition == headerConfig.currentRecognition)) return false;
            if (!(dateColumn == headerConfig.dateColumn)) return false;
            if (!(idColumnName == headerConfig.idColumnName)) return false;
            if (!(recognitionTable == headerConfig.recognitionTable)) return false;
            if (!(supplierColumn == headerConfig.supplierColumn)) return false;
            if (!(updateTable == headerConfig.updateTable)) return false;
            if (!(validSuffix == headerConfig.validSuffix)) return false;

            if (!(doctypeColumn == headerConfig.doctypeColumn)) return false;
            if (!(doctypeValue == headerConfig.doctypeValue)) return false;

            return true;
        }
    }
}
