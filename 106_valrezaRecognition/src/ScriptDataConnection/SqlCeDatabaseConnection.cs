/*
 * Opens a SQL Server Compact database file stored below the script folder and runs text queries
 * against it. Each query result becomes a dictionary that maps each column name to that column's
 * values as strings. Initialize creates the database object, and QueryRows creates it lazily if
 * Initialize was never called. The last query text and its result form a one-entry cache, so the
 * same query can be answered without touching the database. QueryResults wraps the rows in a
 * DataOutput and also stores them in the inherited QueryResult.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Data;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Static;
using valreza.AF.Common.Tools;
using valreza.Core.DataConnection;
using valreza.Recognition.Recognition.ScriptDataConnection;

namespace valreza.Recognition.ScriptDataConnection
{
    [Serializable]
    public class SqlCeDatabaseConnection : ScriptDataConnectionBase
    {
        /// <summary>
        /// Null until InitializeConnection runs, either from Initialize or lazily from the first
        /// QueryRows call.
        /// </summary>
        private Database database = null;

        private string password;
        private string path;
        /// <summary>
        /// Together with query and cached this is a one-entry cache: the rows of the last
        /// successful query that returned at least one row.
        /// </summary>
        private Dictionary<string, string[]> dictQueryResult = null;
        private string query = null;
        private bool cached = false;

        public override string ToString()
        {
            return "SqlCeData " + this.Name;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Geben Sie das Passwort zur Datenbank an:")]
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Geben Sie den Pfad zur Datenbank an:")]
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        private Dictionary<string, string[]> DictQueryResult
        {
            get { return this.dictQueryResult; }
            set { this.dictQueryResult = value; }
        }

        public string Query
        {
            get { return this.query; }
            set { this.query = value; }
        }

        public bool Cached
        {
            get { return this.cached; }
            set { this.cached = value; }
        }


        public override void Initialize()
        {
            this.InitializeConnection();
        }

        private void InitializeConnection()
        {
            // The file path is the script folder and the relative Path joined with a backslash, so
            // ScriptPath "X" and Path "db.sdf" give "X\db.sdf".
            this.database = DatabaseFactory.CreateDatabase(SqlCeDatabase.BuildConnectionString(this.ScriptPath + "\\" + this.path, this.password), DatabaseProvider.MicrosoftSqlCe);
        }

        public Dictionary<string, string[]> QueryRows(string query)
        {
            // This check sits outside the try block, so a null or empty query reaches the caller
            // as an exception instead of going through ExceptionHandling.
            if (String.IsNullOrEmpty(query)) throw new ArgumentException("query");

            IDataReader resultReader = null;
            try
            {
                // A cache hit needs all three conditions: identical text, the cached flag, and a
                // stored non-null result.
                if ((query == this.query) && (this.cached) && (this.dictQueryResult != null))
                {
                    return this.dictQueryResult;
                }

                // The cache is invalidated before the query runs, so a failing query cannot leave
                // an older result marked as valid.
                this.cached = false;
                this.query = query;

                if (this.database == null) this.InitializeConnection();
            
                List<string>[] arrayColumns = null; 
                Dictionary<string, string[]> resultDict = null;
                // resultDict is still null here, so this clears the stored rows before execution.
                dictQueryResult = resultDict;

                resultReader = this.database.ExecuteReader(query);

                // Builds one list per result column; the lists are filled row by row and turned
                // into arrays at the end.
                arrayColumns = new List<string>[resultReader.FieldCount];
                resultDict = new Dictionary<string, string[]>();

                for (int i = 0; i < resultReader.FieldCount; i++)
                {
                    arrayColumns[i] = new List<string>();
                }

                bool check = false;
                while (resultReader.Read())
                {
                    check = true;
                    for (int i = 0; i < resultReader.FieldCount; i++)
                    {
                        // Null values are stored as empty strings, so every column array has
                        // exactly one entry per row and the arrays stay aligned by index.
                        if (resultReader[i] != null)
                        {
                            arrayColumns[i].Add(resultReader[i].ToString());
                        }
                        else
                        {
                            arrayColumns[i].Add("");
                        }
                    }
                }

                for (int i = 0; i < resultReader.FieldCount; i++)
                {
                    // Keys come from GetName. If the query returns two columns with the same name,
                    // Add throws, the general catch handles it, and the method returns null.
                    resultDict.Add(resultReader.GetName(i), arrayColumns[i].ToArray());
                }

                dictQueryResult = resultDict;
                cached = true;

                // A query with no rows returns null and clears the stored rows. The cached flag
                // stays true, but the next identical query still runs again because
                // dictQueryResult is null.
                if (check)
                {
                    return resultDict;
                }
                else
                {
                    dictQueryResult = null;
                    return null;
                }
            }
            catch (DataException dataException)
            {
                // Database errors are passed to the shared handler with the path for context, and
                // the caller gets null just as for an empty result.
                valreza.Recognition.Static.ExceptionHandling.HandleException(dataException, "", path, this.ExceptionDelegate);
                return null;
            }
            catch (Exception ex)
            {
                valreza.Recognition.Static.ExceptionHandling.HandleException(ex, "", path, this.ExceptionDelegate);
                return null;
            }
            finally
            {
                // The reader is disposed on every path; on a cache hit it was never created and is
                // still null.
                if (resultReader != null) resultReader.Dispose();
                resultReader = null;
            }          
        }

        public override valreza.Core.DataConnection.IDataOutput QueryResults(string query)
        {
            // Null stands for an error, an empty result or a rejected query alike, and each of
            // these becomes an unsuccessful DataOutput without rows.
            Dictionary<string, string[]> res = this.QueryRows(query);
            if (res != null)
            {
                this.QueryResult = res;
                return new DataOutput(true, res);
            }
            return new DataOutput(false);
        }
    }
}
