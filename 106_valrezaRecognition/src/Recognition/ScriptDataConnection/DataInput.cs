/*
 * Holds the query parameters (table name, column definitions and query column) handed as an
 * IDataInput to a script data connection's Validate or QueryResults; it does no work itself.
 */
using System;
using valreza.Core.DataConnection;

namespace valreza.Recognition.Recognition.ScriptDataConnection
{
    [Serializable]
    public class DataInput : IDataInput
    {
        private string table;

        /// <summary>
        /// Table to use for the query
        /// </summary>
        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>
        /// Each entry links a database column to a recognition field; null until assigned.
        /// </summary>
        private DataValidationColumnDefinition[] columnDefinition;
        /// <summary>
        /// Column Definitions
        /// </summary>
        public DataValidationColumnDefinition[] ColumnDefinition
        {
            get { return columnDefinition; }
            set { columnDefinition = value; }
        }

        private string queryColumn;

        /// <summary>
        /// Gets or sets the query column.
        /// </summary>
        /// <value>
        /// The query column.
        /// </value>
        public string QueryColumn
        {
            get { return queryColumn; }
            set { queryColumn = value; }
        }
    }
}
