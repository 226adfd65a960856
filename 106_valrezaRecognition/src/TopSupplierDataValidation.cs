/*
 * Loads supplier master data once and answers lookups against it in memory. Initialize reads
 * Sender records from the provider registered for that type and turns each field into a column of
 * strings, where position i in every column belongs to the same supplier. It also builds sorted,
 * de-duplicated zip and city arrays for binary search. QueryResults picks a column and a quoted
 * value out of a query string, finds the matching positions, returns every column's values at
 * those positions and keeps them in QueryResult. Validate checks only whether the zip code in the
 * input is known. Every lookup needs a successful Initialize first, because data, dataProvider,
 * zipcodes, cities and columns are filled there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Core.DataConnection;
using valreza.Recognition.Exceptions;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.CaptureThis.Common.Addresses;
using valreza.Data.MasterData;
using valreza.Data.MasterData.Contracts;
using System.ComponentModel;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Core.Exceptionhandling.Exceptions;
using valreza.Recognition.Configuration;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.Recognition.ScriptDataConnection;
using valreza.Resources;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Recognition
{
    /// <summary>
    /// Top supplier data validation
    /// </summary>
    [Serializable]
    internal class TopSupplierDataValidation : ScriptDataConnectionBase
    {
        /// <summary>
        /// Maps column names to column values and is rebuilt from scratch by either Initialize
        /// overload. QueryResults and ValueExist index it by name, so a name that is not present
        /// throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, ColumnContainer> columns = new Dictionary<string, ColumnContainer>();
        
        /// <summary>
        /// When true, which is the default, Validate upper-cases the zip text before the lookup.
        /// </summary>
        private bool upperCase = true;


        /// <summary>
        /// Holds distinct zip codes longer than one character, sorted by Initialize so that
        /// ValueExist can use Array.BinarySearch.
        /// </summary>
        [Browsable(false)]
        private string[] zipcodes;
        /// <summary>
        /// Holds distinct city names longer than one character, sorted for the same binary search.
        /// </summary>
        private string[] cities;
        private string path = String.Empty;
        private string columnDelimiter = "{TAB}";
        private bool firstColumnContainsDescription;
        private string[] columnNames;
        private int[] textfileColumnIndicies;
        /// <summary>
        /// Built in Initialize from the distinct zips, the zip and city pairs of suppliers that
        /// have both, and the distinct cities.
        /// </summary>
        public ZipCityContainer zipCityContainer = null;

        public override string ToString()
        {
            return "TopSupplier " + Name;
        }

        /// <summary>
        /// Clears the cached query results.
        /// </summary>
        public void ClearCache()
        {
            // Each successful QueryResults call sets QueryResult; clearing it drops the last
            // result set.
            if (QueryResult != null) QueryResult.Clear();
        }

        /// <summary>
        /// Collects every position in the column's SortedColumn whose entry equals Value exactly,
        /// with case-sensitive comparison. For entries ["A","B","A"] and Value "A" it yields [0,
        /// 2].
        /// </summary>
        private List<int> GetIndices(string Value, string Column)
        {
            List<int> result = new List<int>();
            int index = 0;
            foreach (string val in columns[Column].SortedColumn)
            {
                if (val == Value) result.Add(index);
                index++;
            }
            return result;
        }

        /// <summary>
        /// Builds one array per column holding the entries at the given positions, in the order of
        /// indices, so result[col][k] comes from the k-th match. With indices [0, 2], every column
        /// contributes its first and third entry.
        /// </summary>
        private Dictionary<string, string[]> GetResults(List<int> indices)
        {
            Dictionary<string, string[]> result = new Dictionary<string, string[]>();
            foreach (var column in columns)
            {
                string[] results = new string[indices.Count];
                int count = 0;
                foreach (int index in indices)
                {
                    results[count] = column.Value.SortedColumn[index];
                    count++;
                }
                result.Add(column.Key, results);
            }
            return result;
        }
        /// <summary>
        /// Takes the first supplier with that reference id and passes it, together with type, to
        /// the provider. Returns null when no supplier matches.
        /// </summary>
        public override IEnumerable<ValidationData> GetValidation(string supplierRefId, int type)
        {
            var sender = data.FirstOrDefault(d => d.SupplierRefId == supplierRefId);
            if (sender != null)
            {
                var validations = dataProvider.GetValidation(sender, type);
                return validations;
            }
            return null;
        }

        public override IDataOutput QueryResults(string query)
        {

            // The pattern is greedy, so it takes everything from the first to the last single
            // quote, quotes included. With no quote in the query, queryValue is empty.
            string queryValue = Regex.Match(query, @"\'.*\'").Value;
            // Zip is the fallback column. The tests below run in order and are case-sensitive, and
            // the first phrase found in the query chooses the column.
            string column = "Zip";
            if (query.IndexOf("where City") > -1)
            {
                column = "City";
            }
            else if (query.IndexOf("where SupplierId") > -1)
            {
                column = "SupplierId";
            }
            else if (query.IndexOf("where Phone") > -1)
            {
                column = "Phone";
            }
            else if (query.IndexOf("where Vatid") > -1)
            {
                column = "Vatid";
            }
            else if (query.IndexOf("where TaxNumber") > -1)
            {
                column = "TaxNumber";
            }
            else if (query.IndexOf("from Validations ") > -1)
            {
                // Only the text inside the first pair of quotes is used here. The match 'R1' and
                // 'x' becomes R1' and 'x' once the leading quote is dropped, and then R1 once it
                // is cut at the next quote.
                queryValue = queryValue.Substring(1, queryValue.Length - 1);
                queryValue = queryValue.Substring(0, queryValue.IndexOf("'"));
                var sender = data.FirstOrDefault(d => d.SupplierRefId == queryValue);
                if (sender != null)
                {
                    // Only InvoiceNo validations of type 1 are fetched, and their values are
                    // returned under the single key Value. An unknown id or an empty list gives a
                    // negative result.
                    var validations = dataProvider.GetValidation(sender, 1, "InvoiceNo");
                    if (validations != null && validations.Any())
                    {
                        Dictionary<string, string[]> result = new Dictionary<string, string[]>();
                        result.Add("Value", validations.Select(d => d.Value).ToArray());
                        this.QueryResult = result;
                        return new DataOutput(true, result);
                    }
                    return new DataOutput(false);
                }
                return new DataOutput(false);
            }
            // A length above 2 means at least one character sits between the quotes; a bare ''
            // gives a negative result.
            if (queryValue.Length > 2)
            {
                //remove single quotes
                queryValue = queryValue.Substring(1, queryValue.Length - 2);
                // ValueExist is a pre-check before the position scan. For Zip and City it searches
                // the distinct arrays, so a one-character zip or city never passes here even if it
                // appears in the column.
                if (ValueExist(queryValue, column, ""))
                {
                    var indices = GetIndices(queryValue, column);
                    if (indices.Count > 0)
                    {
                        var result = GetResults(indices);
                        this.QueryResult = result;
                        return new DataOutput(true, result);
                    }
                }
            }
            return new DataOutput(false);
        }
        public override IDataOutput QueryResults(IDataInput DataInput)
        {
            throw new NotImplementedException("QueryResults");
        }

        [SerializeToScript]
        public bool UpperCase
        {
            get { return upperCase; }
            set { upperCase = value; }
        }

        /// <summary>
        /// Zip and City use binary search on the arrays sorted in Initialize, where a non-negative
        /// index means the value was found. Every other column falls back to a linear exact-match
        /// scan.
        /// </summary>
        public override bool ValueExist(string Value, string Column, string table)
        {
            if (Column == "Zip")
            {
                if (Array.BinarySearch(zipcodes, Value) > -1)
                {
                    return true;
                }
                return false;
            }
            else
                if (Column == "City")
                {
                    if (Array.BinarySearch(cities, Value) > -1)
                    {
                        return true;
                    }
                    return false;
                }
            return ValueExist(Value, columns[Column].SortedColumn);
        }

        public override IDataOutput Validate(IDataInput DataInput)
        {

            // The input must be the concrete DataInput type; any other type is rejected as if it
            // were null.
            if ((DataInput as DataInput) == null) throw new ArgumentNullException("DataInput");
            if (DataInput.ColumnDefinition == null) throw new ArgumentException(valreza_Recognition.DataFileValidationInputColumnException);
            string zipValue = "";
            {
                // Only the first definition named Zip counts, and its QueryText is upper-cased
                // when UpperCase is set.
                foreach (DataValidationColumnDefinition col in DataInput.ColumnDefinition)
                {
                    if (col.ColumnName == "Zip")
                    {
                        zipValue = upperCase ? col.QueryText.ToUpper() : col.QueryText;
                        break;
                    }
                }
            }
            // A missing Zip definition, or one with empty text, raises an exception instead of
            // returning a negative result.
            if (zipValue == "") throw new ArgumentException(valreza_Recognition.TopSupplierMissingZipCodeException);

            // A linear exact-match scan of the distinct zip array, so the result is true only for
            // a known zip longer than one character.
            var zipExists = ValueExist(zipValue, zipcodes);

            return new DataOutput(zipExists);
        }

        /// <summary>
        /// Compares every entry exactly and case-sensitively; a null array counts as not found.
        /// </summary>
        private bool ValueExist(string value, string[] Column)
        {
            if (Column == null) return false;
            foreach (string columnValue in Column)
            {
                if (columnValue == value) return true;
            }
            return false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the path to the database file.
        /// </summary>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(StringConfiguration), UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationPath, UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationPath, "The path to the database file", 0)]
        public string Path
        {
            get { return path; }
            set
            {
                // Only an empty string is replaced by the application's startup folder; null is
                // stored as given.
                if (value == "") value = System.Windows.Forms.Application.StartupPath;
                path = value;
            }
        }

        /// <summary>
        /// Determines if the first column contains the column description.
        /// </summary>
        [SerializeToScript]
        [Browsable(true)]
        public bool FirstColumnContainsDescription
        {
            get { return firstColumnContainsDescription; }
            set { firstColumnContainsDescription = value; }
        }



        /// <summary>
        /// Determines the columns delimiter of the input file.
        /// </summary>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(StringConfiguration), UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationFileData, UiTextbirojtKeys.ConfigurationHelpPageKeyDefinitionSupplierInformationFileData, "The column delimiter", 0)]
        public string ColumnDelimiter
        {
            get { return columnDelimiter; }
            set { columnDelimiter = value; }
        }


        /// <summary>
        /// The workflow column names
        /// </summary>
        [Browsable(false)]
        public string[] ColumnNames
        {
            get { return columnNames; }
            set { columnNames = value; }
        }


        /// <summary>
        /// The textfile column indicies
        /// </summary>
        [Browsable(false)]
        public int[] TextFileColumnIndicies
        {
            get { return textfileColumnIndicies; }
            set { textfileColumnIndicies = value; }
        }

        #endregion Properties

        private IEnumerable<Sender> data;

        private IMasterDataProvider<Sender> dataProvider;

        /// <summary>
        /// Exposes a column's SortedColumn by name; an unknown name throws KeyNotFoundException.
        /// </summary>
        public string[] this[string ColumnName]
        {
            get { return columns[ColumnName].SortedColumn; }
        }

        /// <summary>
        /// Initializes the top supplier data set validation from the given columns.
        /// </summary>
        /// <param name="inputColumns">The input columns</param>
        public void Initialize(Dictionary<string, List<string>> inputColumns)
        {
            // ColumnNames must be set before this call and must have no empty entries. The keys of
            // inputColumns, not ColumnNames, become the column names.
            if (inputColumns == null) throw new ArgumentNullException("Cannot initialize the Top Supplier Data. Input is null");
            if (inputColumns.Count == 0) throw new InitializeScriptException("The Top Supplier input does not contain any columns", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
            if (columnNames == null || columnNames.Length == 0) throw new InitializeScriptException("The top supplier column definition is null or empty.", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
            foreach (string colName in columnNames)
            {
                if (String.IsNullOrEmpty(colName)) throw new InitializeScriptException("One column in the column definitions is null or empty.", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
            }
            columns = new Dictionary<string, ColumnContainer>();

            // A lastCount of 0 marks the first column. This is reliable only because empty columns
            // are rejected before the comparison. Every column must have the first column's row
            // count, so counts of 5, 5 and 4 fail on the third column.
            int lastCount = 0;
            // build the columns. Check for simultaneous row count
            foreach (var kv in inputColumns)
            {
                if (kv.Value == null) throw new InitializeScriptException("The value for the column " + kv.Key + " is null", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
                if (kv.Value.Count == 0) throw new InitializeScriptException("The input columns for the Top Supplier cannot be empty", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
                var curCount = kv.Value.Count;
                if (curCount != lastCount && lastCount != 0) throw new InitializeScriptException("The value count for the column " + kv.Key + " is not equal with the first column", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
                lastCount = kv.Value.Count;
                // Only columns is replaced here; zipcodes, cities, data and Initialized keep what
                // the parameterless Initialize set.
                columns.Add(kv.Key, new ColumnContainer(kv.Value, false));
            }
        }


        #region Initialize

        public override void Initialize()
        {
            try
            {
                // A repeated call only offers a debugger break hook, then reloads everything.
                if (Initialized)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedAndShortcutIsPressed("TopSupplierDataValidation.Initialize");
                }
                // The provider is found by the Sender type. If none is registered, data keeps its
                // old value, which on a first call is null and leads to the exception below.
                if (this.DataProvider != null)
                {
                    if (DataProvider.ContainsKey(typeof(Sender)))
                    {
                        dataProvider = this.DataProvider[typeof(Sender)] as IMasterDataProvider<Sender>;
                        data = dataProvider.GetData();
                    }
                }
                if (data == null)
                {
                    // This is thrown inside the try, so callers receive it wrapped in
                    // DataConnectionWrongConfigurationException.
                    throw new DataException("Supplier Data provider returned no results", null, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
                }
                var refIds = new List<string>();
                var names = new List<string>();
                var streets = new List<string>();
                var countries = new List<string>();
                var zips = new List<string>();
                var cityNames = new List<string>();
                var vatIds = new List<string>();
                var phones = new List<string>();
                var phoneFuzzies = new List<string>();
                var faxs = new List<string>();
                var faxFuzzies = new List<string>();
                var bankCodes = new List<string>();
                var accountNos = new List<string>();
                var emails = new List<string>();
                var websites = new List<string>();
                var taxNumbers = new List<string>();
                var zipCityCombis = new List<ZipCityCombination>();

                // Each field adds exactly one entry per supplier, with null turned into an empty
                // string, so position i in every list refers to the same supplier. GetResults
                // relies on that alignment. SupplierRefId is added as given.
                foreach (var sender in data)
                {
                    refIds.Add(sender.SupplierRefId);
                    names.Add(sender.Name == null ? "" : sender.Name);
                    streets.Add(sender.Street == null ? "" : sender.Street);
                    countries.Add(sender.Country == null ? "" : sender.Country);
                    zips.Add(sender.Zip == null ? "" : sender.Zip);
                    cityNames.Add(sender.City == null ? "" : sender.City);
                    vatIds.Add(sender.VatId == null ? "" : sender.VatId);
                    // Only suppliers that have both a zip and a city contribute a zip and city
                    // pair.
                    if (!string.IsNullOrEmpty(sender.City) && !string.IsNullOrEmpty(sender.Zip))
                    {
                        zipCityCombis.Add(new ZipCityCombination(sender.Country, sender.Zip, sender.City, "", "9999"));
                    }
                    phones.Add(sender.Phone == null ? "" : sender.Phone);
                    // The fuzzy form strips punctuation, spaces and brackets, and also a leading
                    // 00 or + followed by two digits whose first digit is not zero. For example,
                    // "+12 (0) 345-67" becomes "034567". The fax below uses the same pattern.
                    phoneFuzzies.Add(sender.Phone == null ? "" : Regex.Replace(sender.Phone, @"\.|-|&|,| |\:|\>|\*|'|\<|!|\(|\)|^(00|\+)[1-9][0-9]|\/", ""));
                    faxs.Add(sender.Fax == null ? "" : sender.Fax);
                    faxFuzzies.Add(sender.Fax == null ? "" : Regex.Replace(sender.Fax, @"\.|-|&|,| |\:|\>|\*|'|\<|!|\(|\)|^(00|\+)[1-9][0-9]|\/", ""));
                    websites.Add(sender.Website == null ? "" : sender.Website);
                    emails.Add(sender.Email == null ? "" : sender.Email);
                    taxNumbers.Add(sender.TaxNo == null ? "" : sender.TaxNo);
                    // Bank code and account number lose all spaces, so "123 45" is stored as
                    // "12345".
                    bankCodes.Add(sender.BankCode == null ? "" : sender.BankCode.Replace(" ", ""));
                    accountNos.Add(sender.AccountNo == null ? "" : sender.AccountNo.Replace(" ", ""));
                }
                // Entries shorter than two characters and duplicates are left out of the lookup
                // arrays, while the full lists still go into the columns.
                zipcodes =  zips.Where(c => c != null && c.Length > 1).Distinct().ToArray();
                cities = cityNames.Where(c => c != null && c.Length > 1).Distinct().ToArray();
                zipCityContainer = new ZipCityContainer(zipcodes, zipCityCombis, cities);
                // Sorting is required because ValueExist searches these arrays with
                // Array.BinarySearch.
                Array.Sort(zipcodes);
                Array.Sort(cities);
                columns = new Dictionary<string, ColumnContainer>();
                // These keys are the names QueryResults and ValueExist use, so renaming one breaks
                // every lookup that refers to it.
                columns.Add("SupplierId", new ColumnContainer(refIds, false));
                columns.Add("Name1", new ColumnContainer(names, false));
                columns.Add("Street", new ColumnContainer(streets, false));
                columns.Add("Country", new ColumnContainer(countries, false));
                columns.Add("Zip", new ColumnContainer(zips, false));
                columns.Add("City", new ColumnContainer(cityNames, false));
                columns.Add("Vatid", new ColumnContainer(vatIds, false));
                columns.Add("Phone", new ColumnContainer(phones, false));
                columns.Add("PhoneFuzzy", new ColumnContainer(phoneFuzzies, false));
                columns.Add("Fax", new ColumnContainer(faxs, false));
                columns.Add("FaxFuzzy", new ColumnContainer(faxFuzzies, false));
                columns.Add("BankCode", new ColumnContainer(bankCodes, false));
                columns.Add("AccountNo", new ColumnContainer(accountNos, false));
                columns.Add("EMail", new ColumnContainer(emails, false));
                columns.Add("Website", new ColumnContainer(websites, false));
                columns.Add("TaxNumber", new ColumnContainer(taxNumbers, false));
                this.Initialized = true;
            }
            catch (Exception ex)
            {
                // Any failure, including missing data, leaves the object marked as not initialized
                // and is rethrown wrapped, with the original as the inner exception.
                this.Initialized = false;
                throw new DataConnectionWrongConfigurationException(valreza_Recognition.CreateScriptDataConnection, ex, ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution);
            }
        }

        #endregion

    }

}
