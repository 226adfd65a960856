/*
 * Provides two script data connections that look up or validate values in supplier-style data,
 * plus a small holder of named database connections. ClientDataValidation copies receiver master
 * data once, in Initialize, into position-aligned in-memory columns and sorted zip and city lists.
 * Its QueryResults, ValueExist and Validate read only those copies, so Initialize has to run
 * first. SqlDBValidation instead turns column definitions into SQL text, escaping quoted values,
 * and hands it to a DBValidation object that its own Initialize creates against a SqlLite database
 * under ScriptPath plus Path. Both assign the last successful row set to QueryResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Data;
using valreza.Core.DataConnection;
using valreza.Core.Exceptionhandling.Exceptions;
using valreza.Data.MasterData.Contracts;

namespace valreza.Recognition
{
    #region validation code using the client master data which are already loaded

    /// <summary>
    /// Column values are held per column name in columns, and position i of every column belongs to
    /// the same receiver; GetResults relies on this when it cuts rows out across all columns.
    /// </summary>
    [Serializable]
    internal class ClientDataValidation : Recognition.ScriptDataConnection.ScriptDataConnectionBase
    {
        /// <summary>
        /// Distinct zip codes longer than one character, sorted so that ValueExist can
        /// binary-search them; Validate scans the same array linearly.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        string[] zipcodes = null;
        /// <summary>
        /// Distinct city names longer than one character, sorted for the binary search in
        /// ValueExist.
        /// </summary>
        private string[] cities;
        private bool firstColumnContainsDescription;
        /// <summary>
        /// Receivers last returned by the data provider; Initialize fails when this is still null
        /// after asking the provider.
        /// </summary>
        private IEnumerable<valreza.CaptureThis.Common.Addresses.Receiver> data;

        public override string ToString()
        {
            return "Client Supplier " + this.Name;
        }

        public void ClearCache()
        {
            // Empties the last query result in place rather than replacing it.
            if (this.QueryResult != null)
            {
                this.QueryResult.Clear();
            }
        }

        public string[] this[string ColumnName]
        {
            get
            {
                // Returns the whole stored array of a column; an unknown name throws
                // KeyNotFoundException from the dictionary.
                return this.columns[ColumnName].SortedColumn;
            }
        }

        /// <summary>
        /// Returns the positions where the column holds exactly the given value.
        /// </summary>
        /// <param name="Value">Value that will be checked</param>
        /// <param name="Column">Column to search.</param>
        /// <returns>Returns the indices where the column has exactly the value.</returns>
        private List<int> GetIndices(string Value, string Column)
        {
            List<int> results = new List<int>();
            int counter = 0;
            // Compares ordinally with exact case and collects every match, so a Zip column of
            // "10115", "80331", "10115" searched for "10115" gives positions 0 and 2.
            foreach (string s in this.columns[Column].SortedColumn)
            {
                if (s == Value)
                {
                    results.Add(counter);
                }
                counter++;
            }
            return results;
        }

        private Dictionary<string, string[]> GetResults(List<int> indices)
        {
            // Cuts the given positions out of every column, giving a row set in column form:
            // positions 0 and 2 yield, for each column name, a two-element array holding that
            // column's values at those positions.
            Dictionary<string, string[]> results = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, ColumnContainer> item in this.columns)
            {
                string[] values = new string[indices.Count];
                int count = 0;
                foreach (int i in indices)
                {
                    values[count] = item.Value.SortedColumn[i];
                    count++;
                }
                results.Add(item.Key, values);
            }
            return results;
        }

        public override IDataOutput QueryResults(string query)
        {
            // The greedy pattern takes everything from the first to the last single quote, quotes
            // included, so "where City='Bonn'" yields "'Bonn'". The column is picked by
            // case-sensitive substrings of the query. Anything unrecognised falls back to Zip, and
            // both SupplierId and Number map to the SupplierId column.
            string strValue = Regex.Match(query, "'.*'").Value;
            string strColumn = "Zip";
            if (query.IndexOf("where City") > -1)
                strColumn = "City";
            else if (query.IndexOf("where SupplierId") > -1)
                strColumn = "SupplierId";
            else if (query.IndexOf("where Phone") > -1)
                strColumn = "Phone";
            else if (query.IndexOf("where Number") > -1)
                strColumn = "SupplierId";

            // At least one character must sit between the quotes: no match gives an empty string
            // and "''" has length 2, and both return a false output.
            if (strValue.Length > 2)
            {
                strValue = strValue.Substring(1, strValue.Length - 2);
                // For Zip and City this checks the filtered sorted lists first, so a one-character
                // zip or city is never found here even though the full column holds it.
                if (ValueExist(strValue, strColumn, ""))
                {
                    List<int> indices = GetIndices(strValue, strColumn);
                    if (indices.Count > 0)
                    {
                        Dictionary<string, string[]> results = GetResults(indices);
                        // The matched rows are kept in QueryResult until the next successful query
                        // or ClearCache.
                        this.QueryResult = results;
                        return new ScriptDataConnection.DataOutput(true, results);
                    }
                }
            }

            return new ScriptDataConnection.DataOutput(false);
        }

        /// <summary>
        /// Is used when a Top Database must query the client database
        /// </summary>
        public override IDataOutput QueryResults(IDataInput DataInput)
        {
            // Always throws; lookups from another connection are not served by this class.
            throw new NotSupportedException("QueryResults");
        }

        /// <summary>
        /// Convert the value to Uppercase - when used from a Top Database this is set to false 
        /// </summary>
        [valreza.AF.Common.Attributes.SerializeToScript(false)]
        public bool UpperCase
        {
            get
            {
                // Defaults to true through the field initializer; only Validate reads it.
                return this.upperCase;
            }
            set
            {
                this.upperCase = value;
            }
        }

        public override bool ValueExist(string Value, string Column, string table)
        {
            if (Column == "Zip")
            {
                // Array.Sort in Initialize and Array.BinarySearch both use the default string
                // comparer, so the search order matches the sort order; a non-negative index means
                // found.
                if (Array.BinarySearch(zipcodes, Value) > -1)
                {
                    return true;
                }
                else return false;
            }
            else if (Column == "City")
            {
                if (Array.BinarySearch(cities, Value) > -1)
                {
                    return true;
                }
                else return false;
            }
            else
                return ValueExist(Value, this.columns[Column].SortedColumn);
        }

        public override IDataOutput Validate(IDataInput DataInput)
        {
            // The cast also yields null for an input of another IDataInput type, so such inputs
            // are reported as a missing argument.
            if ((DataInput as Recognition.ScriptDataConnection.DataInput) == null) throw new ArgumentNullException("DataInput");
            if (DataInput.ColumnDefinition == null) throw new ArgumentException(valreza_Recognition.DataFileValidationInputColumnException);

            string zipValue = "";
            bool exist;

            {
                // Only the first definition named Zip is used; its text is upper-cased when
                // UpperCase is set, which is the default.
                foreach (Recognition.ScriptDataConnection.DataValidationColumnDefinition datadef in DataInput.ColumnDefinition)
                {
                    if (datadef.ColumnName == "Zip")
                    {
                        zipValue = upperCase ? datadef.QueryText.ToUpper() : datadef.QueryText;
                        break;
                    }
                }
            }

            // No Zip definition, or an empty query text for it, ends validation with an
            // ArgumentException before any lookup.
            if (zipValue == "") throw new ArgumentException(valreza_Recognition.TopSupplierMissingZipCodeException);

            // Scans the distinct zip list linearly and reports only whether the value exists,
            // without returning rows.
            exist = this.ValueExist(zipValue, zipcodes);

            return new ScriptDataConnection.DataOutput(exist);
        }

        /// <summary>
        /// Linear, ordinal and case-sensitive scan; an empty array returns false.
        /// </summary>
        private bool ValueExist(string value, string[] Column)
        {
            foreach (string s in Column)
            {
                if (s == value) return true;
            }
            return false;
        }

        bool upperCase = true;
        string path = string.Empty;

        /// <summary>
        /// Returns the basepath of this connection for the scripts
        /// </summary>
        [valreza.AF.Common.Attributes.SerializeToScript(false)]
        [System.ComponentModel.Browsable(true)]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "The path to the database file", 0)]
        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                // An empty string is replaced by the application's startup folder; null is stored
                // as given.
                if (value == "") value = System.Windows.Forms.Application.StartupPath;
                this.path = value;
            }
        }

        /// <summary>
        /// Maps each column name to its values; Initialize replaces the whole dictionary on every
        /// call.
        /// </summary>
        public Dictionary<string, ColumnContainer> columns = new Dictionary<string, ColumnContainer>();

        /// <summary>
        /// Used for single-client configurations: the same empty list backs every column and both
        /// sorted arrays are empty. Zip, city and column lookups therefore find nothing, while the
        /// connection still counts as initialized.
        /// </summary>
        private void InitializeEmpty()
        {
            List<string> data = new List<string>();
            cities = data.ToArray();
            zipcodes = data.ToArray();
            this.columns.Add("SupplierId", new ColumnContainer(data, false));
            this.columns.Add("Name1", new ColumnContainer(data, false));
            this.columns.Add("Street", new ColumnContainer(data, false));
            this.columns.Add("Country", new ColumnContainer(data, false));
            this.columns.Add("Zip", new ColumnContainer(data, false));
            this.columns.Add("City", new ColumnContainer(data, false));
            this.Initialized = true;
        }

        public override void Initialize()
        {
            // The script folder is checked outside the try block, so a missing folder surfaces as
            // DirectoryNotFoundException rather than the wrapped configuration exception.
            if (!Directory.Exists(this.ScriptPath))
            {
                throw new DirectoryNotFoundException(this.ScriptPath);
            }

            try
            {
                // A fresh dictionary lets Initialize run again without duplicate-key errors from
                // the Add calls below.
                this.columns = new Dictionary<string, ColumnContainer>();
                if (this.Configuration != null)
                {
                    // Only an explicitly single-client configuration takes the empty path; with no
                    // configuration the data is still loaded.
                    if (!this.Configuration.MultiClient)
                    {
                        InitializeEmpty();
                        return;
                    }
                }
                if (this.DataProvider != null)
                {
                    if (this.DataProvider.ContainsKey(typeof(valreza.CaptureThis.Common.Addresses.Receiver)))
                    {
                        // The receiver provider is looked up by the Receiver type; any failure
                        // here or below is caught and wrapped.
                        IMasterDataProvider<valreza.CaptureThis.Common.Addresses.Receiver> datacast = this.DataProvider[typeof(valreza.CaptureThis.Common.Addresses.Receiver)] as IMasterDataProvider<valreza.CaptureThis.Common.Addresses.Receiver>;
                        this.data = datacast.GetData();
                    }
                }

                if (this.data == null)
                {
                    throw new valreza.AF.Common.Exceptionhandling.Exceptions.DataException("Client Data provider returned no results");
                }

                List<string> supplierGuids = new List<string>();
                List<string> name1 = new List<string>();
                List<string> street = new List<string>();
                List<string> country = new List<string>();
                List<string> zip = new List<string>();
                List<string> city = new List<string>();
                // Each receiver adds exactly one entry to every list, with null fields stored as
                // empty strings, so all six columns stay the same length and aligned by position.
                foreach (valreza.CaptureThis.Common.Addresses.Receiver address in data)
                {
                    supplierGuids.Add(address.Id.ToString());
                    name1.Add(address.Name == null ? "" : address.Name);
                    street.Add(address.Street == null ? "" : address.Street);
                    country.Add(address.Country == null ? "" : address.Country);
                    zip.Add(address.Zip == null ? "" : address.Zip);
                    city.Add(address.City == null ? "" : address.City);
                }
                cities = city.ToArray();
                // Cities shorter than two characters and duplicates are dropped before sorting, so
                // "Bonn", "", "Bonn", "A" leaves just "Bonn"; zip codes get the same treatment.
                cities = cities.Where(c => c != null && c.Length > 1).Distinct().ToArray();
                Array.Sort(cities);
                zipcodes = zip.ToArray();
                zipcodes = zipcodes.Where(c => c != null && c.Length > 1).Distinct().ToArray();
                Array.Sort(zipcodes);
                // The columns keep the unfiltered lists, duplicates and empty values included, so
                // positions still match receivers.
                this.columns.Add("SupplierId", new ColumnContainer(supplierGuids, false));
                this.columns.Add("Name1", new ColumnContainer(name1, false));
                this.columns.Add("Street", new ColumnContainer(street, false));
                this.columns.Add("Country", new ColumnContainer(country, false));
                this.columns.Add("Zip", new ColumnContainer(zip, false));
                this.columns.Add("City", new ColumnContainer(city, false));

                this.Initialized = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves the connection uninitialized and is rethrown as a
                // configuration exception carrying the original as its inner exception.
                this.Initialized = false;

                throw new DataConnectionWrongConfigurationException(
                    valreza_Recognition.CreateScriptDataConnection,
                    ex
                );
            }
        }
    }
    #endregion

    #region using SQLDB
    /// <summary>
    /// Holds database connections under arbitrary keys; the setter replaces the whole dictionary
    /// rather than merging.
    /// </summary>
    [Serializable]
    public class DatabaseConnections
    {

        /// <summary>
        /// A key/database connnection pair with an arbitrary key and the database connection to use.
        /// </summary>
        private Dictionary<string, System.Data.IDbConnection> dataconnections = new Dictionary<string, System.Data.IDbConnection>();

        public Dictionary<string, System.Data.IDbConnection> DataConnections
        {
            get { return dataconnections; }
            set { dataconnections = value; }
        }
    }

    /// <summary>
    /// Every lookup goes through the DBValidation object created in Initialize. Only ValueExist
    /// checks for a missing one, returning false, so Initialize must run before QueryResults and
    /// Validate.
    /// </summary>
    [Serializable]
    public class SqlDBValidation : Recognition.ScriptDataConnection.ScriptDataConnectionBase
    {
        string userId = "sa";
        string password = "sa";
        string server = "(localhost)";
        string initialCatalog = "SupplierDataSoundex";
        bool integratedSecurity = false;
        string databaseConnString;
        string dbFileName;

        DBValidation factory = null;

        [System.ComponentModel.Browsable(false)]
        public override Dictionary<string, string[]> QueryResult
        {
            get
            {
                // The getter reports the factory's QueryResult, or null before Initialize, while
                // the setter writes dictQueryResult; a value assigned here is therefore not what
                // the getter returns.
                if (this.factory != null)
                {
                    return this.factory.QueryResult;
                }
                return null;
            }
            set
            {
                this.dictQueryResult = value;
            }
        }

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Der Benutzername für die Datenbank:", 0), valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Das Passwort für die Datenbank:", 0), valreza.AF.Common.Attributes.SerializeToScript(false)]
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

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Der Name des Datenbankservers:", 0), valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string Server
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
            }
        }

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Der Datenbank Connection String:", 0), valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string DatabaseConnString
        {
            get
            {
                return this.databaseConnString;
            }
            set
            {
                this.databaseConnString = value;
            }
        }

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Der Datenbankname:", 0), valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string InitialCatalog
        {
            get
            {
                return initialCatalog;
            }
            set
            {
                initialCatalog = value;
            }
        }

        [valreza.AF.Common.Attributes.SerializeToScript(false)]
        public bool IntegratedSecurity
        {
            get
            {
                return integratedSecurity;
            }
            set
            {
                integratedSecurity = value;
            }
        }

        [valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string DbFileName
        {
            get
            {
                return this.dbFileName;
            }
            set
            {
                this.dbFileName = value;
            }
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so that a value stays inside its '...' literal, turning O'Neil
            // into O''Neil. A null value stays null and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        public override IDataOutput QueryResults(string query)
        {
            // The query text goes to the factory unchanged; a null row set means nothing matched.
            Dictionary<string, string[]> dict = this.factory.QueryRows(query);
            if (dict != null)
            {
                this.QueryResult = dict;
                return new ScriptDataConnection.DataOutput(true, dict);
            }
            else
                return new ScriptDataConnection.DataOutput(false);
        }

        public override IDataOutput QueryResults(IDataInput DataInput)
        {
            if ((DataInput as Recognition.ScriptDataConnection.DataInput) == null) throw new ArgumentNullException("DataInput");

            // Builds a select of every defined column except the query column, each followed by
            // its SoundexColumn when set, and filters on the query column's text. With definitions
            // Zip (text 5000), City (SoundexColumn CitySx) and Name1, query column Zip and table
            // Suppliers, the text becomes "select City,CitySx,Name1 from Suppliers where
            // Zip='5000'".
            Recognition.ScriptDataConnection.DataValidationColumnDefinition[] ColumnDefinition = (DataInput as Recognition.ScriptDataConnection.DataInput).ColumnDefinition;
            string whereClause = "";

            if (!string.IsNullOrEmpty((DataInput as Recognition.ScriptDataConnection.DataInput).QueryColumn))
            {
                string sColumn = (DataInput as Recognition.ScriptDataConnection.DataInput).QueryColumn;
                string sValueNonSndx = "";
                whereClause = "";
                int counter = 0;
                foreach (Recognition.ScriptDataConnection.DataValidationColumnDefinition datadef in ColumnDefinition)
                {
                    // If several definitions share the query column's name, the text of the last
                    // one is used.
                    if (datadef.ColumnName == sColumn)
                    {
                        sValueNonSndx = datadef.QueryText; //ex. 5000
                    }
                    else
                    {
                        if (whereClause.Length > 0)
                            whereClause += ",";
                        whereClause += datadef.ColumnName;
                        if (!string.IsNullOrEmpty(datadef.SoundexColumn))
                        {
                            if (whereClause.Length > 0)
                                whereClause += ",";
                            whereClause += datadef.SoundexColumn;
                        }
                    }
                    counter++;
                }
                whereClause = "select " + whereClause + " from " + DataInput.Table + " where " + sColumn + "='" + EscapeSqlValue(sValueNonSndx) + "'";

                return this.QueryResults(whereClause);
            }
            else
                return new ScriptDataConnection.DataOutput(false);
        }

        public override bool ValueExist(string Value, string Column, string table)
        {
            if (this.factory == null)
                return false;
            // Table and column names are inserted as given; only the value is escaped.
            string sql = @"Select * from " + table + " where " + Column + "='" + EscapeSqlValue(Value) + "'";
            return this.factory.RowExists(sql);
        }

        /// <summary>
        /// Returns the basepath of this connection for the scripts
        /// </summary>
        [valreza.AF.Common.Attributes.SerializeToScript(false)]
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }
        string path;

        public override IDataOutput Validate(IDataInput DataInput)
        {
            if ((DataInput as Recognition.ScriptDataConnection.DataInput) == null) throw new ArgumentNullException("DataInput");

            Recognition.ScriptDataConnection.DataValidationColumnDefinition[] ColumnDefinition = (DataInput as Recognition.ScriptDataConnection.DataInput).ColumnDefinition;
            // All definitions with a column name are joined with AND, so Zip 5000 and City Bonn on
            // table T give "select * from T where Zip='5000' AND City='Bonn'". The output is true
            // only if one row matches every value.
            string whereClause = "select * from " + DataInput.Table + " where ";
            string values = "";
            int counter = 0;

            foreach (Recognition.ScriptDataConnection.DataValidationColumnDefinition datadef in ColumnDefinition)
            {
                if (!string.IsNullOrEmpty(datadef.ColumnName))
                {
                    if (values.Length > 0)
                        values += " AND ";
                    values += datadef.ColumnName + "='" + EscapeSqlValue(datadef.QueryText) + "'";
                }
            }

            if (this.factory.RowExists(whereClause + values))
                return new ScriptDataConnection.DataOutput(true);
            else
                return new ScriptDataConnection.DataOutput(false);
        }

        public override void Initialize()
        {
            factory = new valreza.Data.DBValidation();
            // The database location is ScriptPath and Path joined by plain concatenation, so
            // ScriptPath must end with a separator: C:\scripts\ and suppliers.db give
            // C:\scripts\suppliers.db. An unset Path leaves ScriptPath alone.
            factory.Database = valreza.Data.DatabaseFactory.CreateDatabase(this.ScriptPath + path, DatabaseProvider.SqlLite);
            this.Initialized = true;
        }
        public override string ToString()
        {
            return "Sql Data " + this.Name;
        } 
    }

    #endregion

}
