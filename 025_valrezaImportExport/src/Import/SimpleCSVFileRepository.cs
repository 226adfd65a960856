/*
 * Reads CSV files into DataTables and builds client-filtered key lists from them. GetData turns a
 * context name into a file path using the optional name converter, SourcePrefix and SourcePostfix.
 * It parses the file with a CSVConfig built from this instance's separator and quote settings.
 * When a mapping file extension is set, it renames the columns and caches the table by path.
 * GetKeysForClient looks tables up only in that cache, so it returns keys only for sources this
 * object has already read that way. Keys come from one column, or from Caption=value pairs joined
 * by semicolons when several key columns are required.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Converter;
using Ninject;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// The table cache is per instance, so keys are available only from the same repository object
    /// that loaded the data.
    /// </summary>
    public class SimpleCSVFileRepository : RemoteObjectFileRepositoryBase, IRemoteObjectRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SimpleCSVFileRepository));

        #region SourcePostfix

        /// <summary>
        /// Null or blank means the default extension; the getter replaces it with ".csv" when it is
        /// read.
        /// </summary>
        private string filePostfix = null;

        public string SourcePostfix
        {
            get
            {
                // A blank value assigned later is replaced again on the next read, and each
                // replacement is logged.
                if (String.IsNullOrWhiteSpace(filePostfix))
                {
                    filePostfix = ".csv";
                    _log.InfoFormat("Use default Import Extension: '{0}'", filePostfix);
                }
                return filePostfix;
            }
            set { filePostfix = value; }
        }

        #endregion

        #region ColumnSeparator

        /// <summary>
        /// Used only when AutoDetectColumnSeparator is false; if never assigned it stays '\0'.
        /// </summary>
        private char _columnSeparator;

        public char ColumnSeparator
        {
            get { return _columnSeparator; }
            set { _columnSeparator = value; }
        }

        #endregion

        #region QuoteChar

        /// <summary>
        /// Used only when AutoDetectQuoteChar is false; if never assigned it stays '\0'.
        /// </summary>
        private char _quoteChar;

        public char QuoteChar
        {
            get { return _quoteChar; }
            set { _quoteChar = value; }
        }

        #endregion

        #region AutoDetectQuoteChar

        private bool _autoDetectQuoteChar = true;

        public bool AutoDetectQuoteChar
        {
            get { return _autoDetectQuoteChar; }
            set { _autoDetectQuoteChar = value; }
        }

        #endregion

        #region AutoDetectColumnSeparator

        private bool _autoDetectColumnSeparator = true;

        public bool AutoDetectColumnSeparator
        {
            get { return _autoDetectColumnSeparator; }
            set { _autoDetectColumnSeparator = value; }
        }

        #endregion

        #region ctor

        public SimpleCSVFileRepository() : base()
        {
        }

        #endregion

        /// <summary>
        /// The quote is preset to a double quote, and the separator keeps the default config's
        /// value. Each is replaced by the configured char only when its auto-detect flag is off.
        /// For example, AutoDetectQuoteChar=false with QuoteChar='\'' gives a single-quote config.
        /// </summary>
        private CSVConfig CreateCSVConfig()
        {
            CSVConfig config = CSVConfig.DEFAULT;
            config.QuoteChar = '\"';
            config.AutoDetectColumnSeparator = AutoDetectColumnSeparator;
            if (!AutoDetectColumnSeparator)
            {
                config.ColumnSeparator = ColumnSeparator;
            }
            config.AutoDetectQuoteChar = AutoDetectQuoteChar;
            if (!AutoDetectQuoteChar)
            {
                config.QuoteChar = QuoteChar;
            }
            config.Encoding = this.Encoding;
            return config;
        }

        /// <summary>
        /// Keyed by the resolved file path after prefix, postfix and any umlaut replacement.
        /// Entries are added only by GetData and are never removed in this class.
        /// </summary>
        private Dictionary<string, DataTable> _TableCacheBySource = new Dictionary<string, DataTable>();

        #region IRemoteObjectRepository Members

        /// <summary>
        /// Convenience overload that passes a throwaway value for the last-change output.
        /// </summary>
        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
        {
            DateTime? dummy = null;
            return GetData(context, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref dummy);
        }

        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            if (string.IsNullOrWhiteSpace(context))
            {
                throw new ArgumentNullException("context");
            }

            string sourceName = context;
            try
            {
                // The name converter is optional: TryGet yields null when none is bound, and the
                // context is then used unchanged.
                var dataSourceNameConverter = IoC_Kernel.Kernel.Instance.TryGet<IDataSourceNameConverter>();

                if (dataSourceNameConverter != null)
                {
                    sourceName = dataSourceNameConverter.GetMappedDataSourceName(sourceName, null);
                }

                // Prefix and postfix are added only when missing, so they are never doubled. For
                // example, "Users" with prefix "C:\import\" becomes "C:\import\Users.csv".
                if (!sourceName.StartsWith(SourcePrefix))
                {
                    sourceName = SourcePrefix + sourceName;
                }
                if (!sourceName.EndsWith(SourcePostfix))
                {
                    sourceName += SourcePostfix;
                }

                // If the file is missing, the umlaut-replaced spelling is tried. When both are
                // missing and IgnoreNonExistingSources is false, the read below still goes ahead
                // with the replaced name, and a resulting FileNotFoundException is handled by the
                // first catch.
                if (!File.Exists(sourceName))
                {
                    sourceName = sourceName.ReplaceUmlaut();
                    if (!File.Exists(sourceName))
                    {
                        if (IgnoreNonExistingSources)
                        {
                            var message = "Datei '" + sourceName + "' existiert nicht!";
                            _log.Warn(message);
                            return null;
                        }
                    }
                }
                CSVConfig config = CreateCSVConfig();

                CSVtoDataTableConverter csvToDataTable = new CSVtoDataTableConverter();

                string sourceForImport = sourceName;

                DataTable resultDataTable = csvToDataTable.ReadFromFile(sourceForImport, config);
                // The table takes the caller's context name, not the file path.
                resultDataTable.TableName = context;

                // Without a mapping extension the raw table is returned and not cached, so
                // GetKeysForClient cannot find it later.
                if (String.IsNullOrWhiteSpace(MappingFileExtension))
                {
                    return resultDataTable;
                }

                // Unlike the name converter, this one is resolved with Get, so a missing binding
                // fails here and reaches the general catch, which logs and rethrows.
                IDataTableColumnNameConverter columnNameConverter = IoC_Kernel.Kernel.Instance.Get<IDataTableColumnNameConverter>();

                // The mapping file sits beside the CSV with a changed extension. For example,
                // Users.csv with ".map" gives Users.map.
                string mappingFileName = Path.ChangeExtension(sourceForImport, MappingFileExtension);
                DataTable converted = columnNameConverter.RenameColumns(resultDataTable, mappingFileName);
                // Cached under the resolved path, which GetKeysForClient rebuilds as its cache
                // key.
                StoreInTableCache(sourceName, converted);
                return converted;
            }
            catch (FileNotFoundException nEf)
            {
                string message = String.Format("Datei '{0}' existiert nicht! {1}", sourceName, nEf.Message);
                if (IgnoreNonExistingSources)
                {
                    _log.WarnFormat(message);
                    return null;
                }
                _log.Error(message);
                throw;
            }
            catch (Exception nEr)
            {
                // Any other failure is logged with the path and rethrown unchanged.
                string message = String.Format("Fehler beim Auslesen der Datei: '{0}' ERR: {1}", sourceName, nEr.Message);
                _log.Error(message);
                throw;
            }
        }

        /// <summary>
        /// The first table stored for a path wins. Later reads of the same source return fresh data
        /// but leave the cached copy as it was.
        /// </summary>
        private void StoreInTableCache(String sourceName, DataTable tableToStrore)
        {
            if (_TableCacheBySource.ContainsKey(sourceName))
            {
                return;
            }
            _TableCacheBySource.Add(sourceName, tableToStrore);
        }

        /// <summary>
        /// Returns null for unknown paths, which GetKeysForClient treats as a source that was not
        /// loaded.
        /// </summary>
        private DataTable GetTableFromCache(String sourceName)
        {
            if (!_TableCacheBySource.ContainsKey(sourceName))
            {
                return null;
            }
            return _TableCacheBySource[sourceName];
        }

        public bool EnableDifferenceSync { get; set; }

        /// <summary>
        /// Throws for a blank source name or an empty key list. Every other failure to find the
        /// table or its columns ends in an empty list, except unexpected exceptions, which are
        /// logged and rethrown.
        /// </summary>
        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, bool allKeyColumnsMustBePresent, params string[] keyColumnNames)
        {
            #region check access
            if (String.IsNullOrWhiteSpace(sourceName))
            {
                throw new ArgumentNullException("sourceName");
            }
            if (keyColumnNames == null || keyColumnNames.Length == 0)
            {
                throw new ArgumentException("At least one key column name must be specified.", "keyColumnNames");
            }
            #endregion

            try
            {
                // filePostfix is read directly, so it holds ".csv" only after SourcePostfix has
                // been read or set, as GetData does.
                string cacheKey = _tablePrefix + sourceName + filePostfix;
                DataTable dataTable = GetTableFromCache(cacheKey);
                List<string> result;

                if (dataTable == null)
                {
                    // workaround - Umlaute im Dateinamen werden durch 'Ue' ersetzt!
                    cacheKey = cacheKey.ReplaceUmlaut();
                    dataTable = GetTableFromCache(cacheKey);

                    if (dataTable == null)
                    {
                        _log.Debug("Table '" + cacheKey + "' was not found in cache.");
                        return new List<string>();
                    }
                }
                List<DataColumn> keyDataColumns = new List<DataColumn>();
                // Blank names are skipped. Each name is trimmed and looked up as written, then in
                // its umlaut-replaced form.
                foreach (string keyColumnName in keyColumnNames)
                {
                    if (string.IsNullOrWhiteSpace(keyColumnName))
                    {
                        continue;
                    }
                    string keyColumnNameParsed = keyColumnName.Trim();
                    DataColumn curColumn = dataTable.Columns[keyColumnNameParsed];
                    if (curColumn == null)
                    {
                        curColumn = dataTable.Columns[keyColumnNameParsed.ReplaceUmlaut()];
                    }

                    if (curColumn == null)
                    {
                        _log.Debug("Table " + dataTable.TableName + " does not contain keyColumn '" + keyColumnName + "'");
                        // In strict mode a missing column aborts with OperationCanceledException,
                        // which the catch below turns into an empty list.
                        if (allKeyColumnsMustBePresent)
                        {
                            throw new OperationCanceledException("Table " + dataTable.TableName + " does not contain keyColumn '" + keyColumnName + "'");
                        }
                    }
                    else
                    {
                        // The caption keeps the name as the caller passed it, untrimmed, and
                        // CreateMultiKeysForClient uses it as the label in each key. This also
                        // changes the column of the cached table.
                        curColumn.Caption = keyColumnName;
                        keyDataColumns.Add(curColumn);
                        // When not every column is required, the first match ends the search, so
                        // only strict mode can produce composite keys.
                        if (!allKeyColumnsMustBePresent
                            && keyDataColumns.Count >= 1)
                        {
                            break;
                        }
                    }
                }
                if (keyDataColumns.Count == 0)
                {
                    _log.Debug("Table " + dataTable.TableName + " does not contain any usable key column.");
                    return new List<string>();
                }

                // Composite keys are used only when more than one key column was found.
                if (keyDataColumns.Count > 1)
                {
                    result = CreateMultiKeysForClient(dataTable, keyDataColumns, clientExternalNumber, isGlobal);
                    return result;
                }
                result = CreateKeysForClient(dataTable, keyDataColumns, clientExternalNumber, isGlobal);
                return result;

            }
            catch (OperationCanceledException oEx)
            {
                // This is logged as a warning only when missing sources are ignored and the
                // message names the sanitized source and reports an invalid object name. Either
                // way the caller gets an empty list instead of an exception.
                string message = oEx.Message;
                if (IgnoreNonExistingSources && message.Contains(sourceName.RemoveSqlSpecialChars())
                    && (message.Contains("Invalid object name") || message.Contains("Ungültiger Objektname"))
                   )
                {
                    _log.Warn(oEx.Message);
                }
                else
                {
                    _log.Error(oEx.Message);
                }
                return new List<string>();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the distinct values of the first key column. Cells are cast with as string, so
        /// non-string values, including DBNull, become null and collapse into a single null entry.
        /// </summary>
        private List<String> CreateKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            List<String> tmpKeys = new List<String>();
            DataColumn keyColumn = keyDataColumns[0];

            DataColumn mandantColum = null;
            // For client-specific calls, the first table column, in column order, whose lowercased
            // name is in this list becomes the client column. If none matches, all rows are used.
            if (!isGlobal)
            {
                List<string> mandantColumnNames = new List<string> { "CompanyOrgnisationvalreZa3".ToLower(), "CompanyOrgnisationalUnit3".ToLower(), "FirmaOrganisationseinheit3".ToLower(), "FirmaOrganisationsebene3".ToLower()
                                                              , "Company OrgnizationvalreZa 3".ToLower(), "Company OrgnizationalUnit 3".ToLower(), "Firma Organisationseinheit 3".ToLower(), "Firma Organisationsebene 3".ToLower()
                                                              , "Mandant".ToLower() };
                mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => mandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }
            if (mandantColum == null)
            {
                tmpKeys.AddRange(dataTable.AsEnumerable().Select(x => x[keyColumn] as string));
            }
            else
            {
                tmpKeys.AddRange(dataTable.AsEnumerable().Where(x =>
                    {
                        // DBNull prints as an empty string, so rows with no client value are
                        // shared by every client. For example, client "12" keeps rows with "12" or
                        // a blank client cell and drops rows with "13".
                        var curMandantColumValue = (x[mandantColum] ?? "").ToString();
                        return String.Equals(curMandantColumValue, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase)
                            || String.IsNullOrWhiteSpace(curMandantColumValue);
                    }).Select(x => x[keyColumn] as string));
            }
            return tmpKeys.Distinct().ToList();
        }

        /// <summary>
        /// Builds one key per filtered row by joining Caption=value for each key column with
        /// semicolons. For example, columns Id and Code with values 5 and A give "Id=5;Code=A".
        /// Values go through String.Format, so DBNull gives an empty value.
        /// </summary>
        private List<String> CreateMultiKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            List<String> tmpKeys = new List<String>();

            DataColumn mandantColum = null;
            // The client column is chosen as in the single-key case, from a longer list of
            // accepted names.
            if (!isGlobal)
            {
                // This list holds the names of the single-key list plus the shorter names
                // such as "OrgnisationvalreZa3".
                List<string> mandantColumnNames = new List<string> { "OrgnisationvalreZa3".ToLower(), "OrgnisationalUnit3".ToLower(), "Organisationseinheit3".ToLower(), "Organisationsebene3".ToLower()
                                                              , "CompanyOrgnisationvalreZa3".ToLower(), "CompanyOrgnisationalUnit3".ToLower(), "FirmaOrganisationseinheit3".ToLower(), "FirmaOrganisationsebene3".ToLower()
                                                              , "Company OrgnizationvalreZa 3".ToLower(), "Company OrgnizationalUnit 3".ToLower(), "Firma Organisationseinheit 3".ToLower(), "Firma Organisationsebene 3".ToLower()
                                                              , "Mandant".ToLower() };
                mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => mandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }
            EnumerableRowCollection<DataRow> dataRows;
            if (mandantColum == null)
            {
                dataRows = dataTable.AsEnumerable();
            }
            else
            {
                // Same client filter as the single-key case: matching client value, compared
                // case-insensitively, or a blank cell.
                dataRows = dataTable.AsEnumerable().Where(x =>
                {
                    var curMandantColumValue = (x[mandantColum] ?? "").ToString();
                    return String.Equals(curMandantColumValue, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase)
                        || String.IsNullOrWhiteSpace(curMandantColumValue);
                });
            }
            foreach (var row in dataRows)
            {
                StringBuilder curKey = new StringBuilder();
                foreach (DataColumn keyColumn in keyDataColumns)
                {
                    if (curKey.Length > 0)
                    {
                        curKey.Append(";");
                    }
                    curKey.Append(String.Format("{0}={1}", keyColumn.Caption, row[keyColumn]));
                }
                tmpKeys.Add(curKey.ToString());
            }
            // Rows with identical key values produce a single entry.
            List<string> resultKeyList = tmpKeys.Distinct().ToList();
            return resultKeyList;
        }

        #endregion
    }
}
