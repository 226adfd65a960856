/*
 * Configures one named line-item table: its input folder, database connection, completion and
 * recognition table names, filename and amount columns, and the list of columns to evaluate. Check
 * and CheckLearning validate these settings by throwing on the first missing piece. Check
 * additionally requires an existing input directory. Clone makes a deep copy, and CompareTo tests
 * equality over every field, including the auto-properties. LineItemConfigLearning is a separate
 * holder for two row and column clean-up flags.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace valreza.Learning.Domain.ValueObjects.Profiles
{
    [Serializable]
    public class LineItemConfig : ICloneable
    {
        /// <summary>
        /// Defaults to "Tabelle", so a new config has a name before one is set.
        /// </summary>
        private string lineItemName = "Tabelle";
        private List<Column> configColumns = new List<Column>();
        private bool updateTable, active;
        private string inputDir;
        private IDBConnection connection;
        private string filenameColumn;
        private string tableName;
        private string recognitionTableName;
        private string amountFieldName;

        /// <summary>
        /// Falls back to a fixed prompt text when the name is null or empty, so list displays never
        /// show a blank entry.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.lineItemName))
            {
                return "Bitte Namen konfigurieren";
            }
            return this.lineItemName;
        }

        public bool IgnoreNotExistingTables { get; set; }
        public string LineItemName
        {
            get { return lineItemName; }
            set { lineItemName = value; }
        }

        /// <summary>
        /// Checks the learning settings and throws an exeption if some are missing
        /// </summary>
        public void CheckLearning()
        {
            // The checks run in a fixed order and stop at the first failure, each with its own
            // message. The order is connection, filename column, recognition table, completion
            // table, then the columns.
            if (this.Connection == null)
            {
                throw new Exception("Please configure statistic database connection.");
            }

            // OpenConnection runs before the remaining settings are checked, so it is attempted
            // even when a later setting turns out to be missing.
            this.Connection.OpenConnection();
            if (string.IsNullOrEmpty(this.filenameColumn))
            {
                throw new Exception("Please configure statistic filename column.");
            }
            if (string.IsNullOrEmpty(this.recognitionTableName))
            {
                throw new Exception("Please configure statistic recognition table.");
            }
            if (string.IsNullOrEmpty(this.tableName))
            {
                throw new Exception("Please configure statistic completion table.");
            }

            if (this.configColumns == null || this.configColumns.Count == 0)
            {
                throw new Exception("Please configure the relevant columns for the statistic.");
            }

            // Each column needs both a ColumnName and a DbColumnName. The second message names the
            // column, so the user can find the entry to fix.
            foreach (Column c in this.configColumns)
            {
                if (string.IsNullOrEmpty(c.ColumnName))
                {
                    throw new Exception("One or more statistic database column configurations are corrupted. Please configure all column names.");
                }
                if (string.IsNullOrEmpty(c.DbColumnName))
                {
                    throw new Exception("One or more statistic database column configurations are corrupted. Please configure all database column names."
                        + Environment.NewLine + "Column: " + c.ColumnName);
                }
            }
        }

        /// <summary>
        /// Checks the learning settings and throws an exeption if some are missing
        /// </summary>
        public void Check()
        {
            // Check differs from CheckLearning in that it first requires inputDir to be set and to
            // exist on disk. After that it runs the same sequence of checks.
            if (string.IsNullOrEmpty(this.inputDir))
            {
                throw new Exception("Please configure statistic input directory.");
            }

            if (!Directory.Exists(this.inputDir))
            {
                throw new Exception("The directory '" + this.inputDir + "' does not exist.");
            }


            if (this.Connection == null)
            {
                throw new Exception("Please configure statistic database connection.");
            }

            this.Connection.OpenConnection();
            if (string.IsNullOrEmpty(this.filenameColumn))
            {
                throw new Exception("Please configure statistic filename column.");
            }
            if (string.IsNullOrEmpty(this.recognitionTableName))
            {
                throw new Exception("Please configure statistic recognition table.");
            }
            if (string.IsNullOrEmpty(this.tableName))
            {
                throw new Exception("Please configure statistic completion table.");
            }

            if (this.configColumns == null || this.configColumns.Count == 0)
            {
                throw new Exception("Please configure the relevant columns for the statistic.");
            }

            foreach (Column c in this.configColumns)
            {
                if (string.IsNullOrEmpty(c.ColumnName))
                {
                    throw new Exception("One or more stattistic database column configurations are corrupted. Please configure all column names.");
                }
                if (string.IsNullOrEmpty(c.DbColumnName))
                {
                    throw new Exception("One or more stattistic database column configurations are corrupted. Please configure all database column names."
                        + Environment.NewLine + "Column: " + c.ColumnName);
                }
            }
        }

        public bool UpdateTable
        {
            get { return updateTable; }
            set { updateTable = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public string InputDir
        {
            get { return inputDir; }
            set { inputDir = value; }
        }

        /// <summary>
        /// Typed as the interface, but Clone casts the value to ICloneable and then to
        /// DBConnection. Any assigned connection must support both casts, or cloning throws
        /// InvalidCastException.
        /// </summary>
        public IDBConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public List<Column> ConfigColumns
        {
            get { return configColumns; }
            set { configColumns = value; }
        }

        public string FileNameColumn
        {
            get { return filenameColumn; }
            set { filenameColumn = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string RecognitionTableName
        {
            get { return recognitionTableName; }
            set { recognitionTableName = value; }
        }

        public string AmountFieldname
        {
            get { return amountFieldName; }
            set { amountFieldName = value; }
        }

        public string DirRecognition { get; set; }
        public string DirCompletion { get; set; }

        /// <summary>
        /// Clone method implementation
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // IgnoreNotExistingTables, DirRecognition and DirCompletion are copied to the
            // clone as well.
            var config = new LineItemConfig();
            config.active = active;
            config.amountFieldName = amountFieldName;
            // A null column list stays null in the clone. Otherwise each Column is cloned into a
            // new list in the same order.
            if (configColumns == null)
                config.configColumns = null;
            else
            {
                config.configColumns = new List<Column>();
                foreach (Column v in this.configColumns)
                {
                    config.configColumns.Add((Column)v.Clone());
                }
            }
            if (this.connection == null)
                config.connection = null;
            else
                config.connection = (DBConnection)((ICloneable)this.connection).Clone();
            config.filenameColumn = filenameColumn;
            config.inputDir = inputDir;
            config.lineItemName = lineItemName;
            config.recognitionTableName = recognitionTableName;
            config.tableName = tableName;
            config.updateTable = updateTable;
            config.IgnoreNotExistingTables = IgnoreNotExistingTables;
            config.DirRecognition = DirRecognition;
            config.DirCompletion = DirCompletion;

            return config;
        }

        /// <summary>
        /// CompareTo Compare method implementation
        /// </summary>
        /// <param name="lineItemConfig"></param>
        /// <returns></returns>
        internal bool CompareTo(LineItemConfig lineItemConfig)
        {
            if (lineItemConfig == null) return false;
            if (!(active == lineItemConfig.active)) return false;
            if (!(amountFieldName == lineItemConfig.amountFieldName)) return false;

            // Columns are matched by index, so the same columns in a different order count as
            // different. A null list on exactly one side fails through the XOR.
            if (configColumns == null ^ lineItemConfig.configColumns == null) return false;
            if (configColumns != null)
            {
                if (!(configColumns.Count == lineItemConfig.configColumns.Count)) return false;
                for (int i = 0; i < configColumns.Count; i++)
                {
                    if (!configColumns[i].CompareTo(lineItemConfig.configColumns[i])) return false;
                }
            }
            // A connection on only one side counts as a difference. When both exist, their own
            // CompareTo decides.
            if (connection == null ^ lineItemConfig.connection == null) return false;
            if(connection != null)
            {
                if (!connection.CompareTo(lineItemConfig.connection)) return false;
            }
            if (!(filenameColumn == lineItemConfig.filenameColumn)) return false;
            if (!(inputDir == lineItemConfig.inputDir)) return false;
            if (!(lineItemName == lineItemConfig.lineItemName)) return false;
            if (!(recognitionTableName == lineItemConfig.recognitionTableName)) return false;
            if (!(tableName == lineItemConfig.tableName)) return false;
            if (!(updateTable == lineItemConfig.updateTable)) return false;
            if (!(IgnoreNotExistingTables == lineItemConfig.IgnoreNotExistingTables)) return false;
            if (!(DirRecognition == lineItemConfig.DirRecognition)) return false;
            if (!(DirCompletion == lineItemConfig.DirCompletion)) return false;
            return true;
        }
    }

    /// <summary>
    /// Both flags default to false and are not part of LineItemConfig's Clone or CompareTo.
    /// </summary>
    [Serializable]
    public class LineItemConfigLearning
    {
        private bool removeBadRows = false;
        public bool RemoveBadRows
        {
            get { return removeBadRows; }
            set { removeBadRows = value; }
        }

        private bool removeBadColumns = false;
        public bool RemoveBadColumns
        {
            get { return removeBadColumns; }
            set { removeBadColumns = value; }
        }
    }
}
