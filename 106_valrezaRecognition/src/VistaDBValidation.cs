/*
 * Validates and looks up data in a VistaDB database by building SQL text from column definitions
 * and running it through a DBValidation object. Initialize must run first, because it creates that
 * object with a database built from ScriptPath plus path and the password, and every other method
 * uses it. Input values go into single-quoted literals with embedded quotes doubled. Result rows
 * come back as a dictionary from column name to values and are kept in QueryResult.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Core.DataConnection;
using valreza.Data;
using valreza.Recognition.ScriptDataConnection;
using valreza.Recognition.Recognition.ScriptDataConnection;
using System;
using System.Collections.Generic;
using valreza.Recognition.ConfigurationForms;
using valreza.Resources;
using valreza.Data.Logging;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Recognition
{
    /// <summary>
    /// Represents the vista database logic
    /// </summary>
    [Serializable]
    public class VistaDBValidation : ScriptDataConnectionBase
    {
        /// <summary>
        /// Null until Initialize runs. ValueExist checks it and its open state, while the query
        /// methods and Validate use it directly.
        /// </summary>
        private DBValidation factory = null;
        #region Methods
        public override bool ValueExist(string Value, string Column, string table)
        {
            if (factory == null || factory.State != System.Data.ConnectionState.Open) return false;
            // A value a'b becomes the literal 'a''b'. A null Value yields an empty literal, giving
            // Column=''.
            string query = "Select * from " + table + " where " + Column + "='" + (Value == null ? null : Value.Replace("'", "''")) + "'";
            return factory.RowExists(query);
        }
        public override IDataOutput QueryResults(IDataInput DataInput)
        {
            if ((DataInput as DataInput) == null) throw new ArgumentNullException("DataInput");
            DataValidationColumnDefinition[] cols = (DataInput as DataInput).ColumnDefinition;
            string query = "";
            // Without a QueryColumn nothing is queried and the result is negative.
            if (!String.IsNullOrEmpty((DataInput as DataInput).QueryColumn))
            {
                string queryColumn = (DataInput as DataInput).QueryColumn;
                string queryValue = "";
                query = "";
                int i = 0;
                // The definition named like QueryColumn supplies the search value. Every other
                // definition adds its column, and its soundex column when one is set, to the
                // select list. For example, with query column Zip (text 123), City with soundex
                // column CitySx, and Street, the query is select City,CitySx,Street from T where
                // Zip='123'.
                foreach (DataValidationColumnDefinition col in cols)
                {
                    if (col.ColumnName == queryColumn)
                    {
                        // If several definitions share the query column name, the text of the last
                        // one wins; if none matches, the value stays empty.
                        queryValue = col.QueryText;
                    }
                    else
                    {
                        if (query.Length > 0) query += ",";
                        query += col.ColumnName;
                        if (!string.IsNullOrEmpty(col.SoundexColumn))
                        {
                            if (query.Length > 0) query += ",";
                            query += col.SoundexColumn;
                        }
                    }
                    i++;
                }

                query = "select " + query + " from " + DataInput.Table + " where " + queryColumn + "='" + queryValue.Replace("'", "''") + "'";
                Dictionary<string, string[]> rows = factory.QueryRows(query);
                // Only a null result from QueryRows counts as failure. Any non-null dictionary is
                // stored in QueryResult and reported as success.
                if (rows != null)
                {
                    QueryResult = rows;
                    return new DataOutput(true, rows);
                }
                else
                {
                    return new DataOutput(false);
                }
            }
            return new DataOutput(false);
        }

        public override IDataOutput QueryResults(string query)
        {
            // Runs the caller's SQL text as given, with no quoting added.
            Dictionary<string, string[]> rows = factory.QueryRows(query);
            if (rows != null)
            {
                QueryResult = rows;
                return new DataOutput(true, rows);
            }
            else
            {
                return new DataOutput(false);
            }
        }

        public override void Initialize()
        {
            factory = new DBValidation();
            // ScriptPath and path are joined by plain concatenation, so any separator must already
            // be part of one of them.
            factory.Database = DatabaseFactory.CreateDatabase(VistaDBDatabase.BuildConnectionString(ScriptPath + path, password), DatabaseProvider.VistaDB);
            Initialized = true;
        }

        public override string ToString()
        {
            return "VistaDB Data " + Name;
        }
        #endregion

        #region Properties

        private string password;
        private string path;
        /// <summary>
        /// Gets or sets the password
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePassword, UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePassword, "Geben Sie das Passwort zur Datenbank an:", 0)]
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Gets or sets the pathe
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePath, UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePath, "Geben Sie den Pfad zur Datenbank an:", 0)]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        #endregion

        /// <summary>
        /// Validates the datainput
        /// </summary>
        /// <param name="DataInput"></param>
        /// <returns></returns>
        public override IDataOutput Validate(IDataInput DataInput)
        {
            if ((DataInput as DataInput) == null) throw new ArgumentNullException("DataInput");
            DataValidationColumnDefinition[] cols = (DataInput as DataInput).ColumnDefinition;
            // Each definition with a column name adds an equality condition, and the conditions
            // are joined with AND. For example, Zip 123 and City X give select * from T where
            // Zip='123' AND City='X'. The result is true when at least one row matches.
            string query = "select * from " + DataInput.Table + " where ";
            string queryText = "";
            int i = 0;
            foreach (DataValidationColumnDefinition col in cols)
            {
                // Definitions with an empty column name add no condition.
                if (!string.IsNullOrEmpty(col.ColumnName))
                {
                    if (queryText.Length > 0) queryText += " AND ";
                    queryText += col.ColumnName + "='" + col.QueryText.Replace("'", "''") + "'";
                }
            }
            if (factory.RowExists(query + queryText))
                return new DataOutput(true);
            else
                return new DataOutput(false);
        }
    }
}
