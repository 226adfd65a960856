/*
 * Loads CSV files as DataTables for master-data import and derives key lists from them. A file
 * path is built in one of two ways. The data-source-row GetData uses ImportPath, the file name
 * prefix and suffix, and the extension. The context-based GetData uses SourcePrefix, a possibly
 * mapped context name and SourcePostfix. Both feed the private GetData, which parses the file with
 * settings from CreateCSVConfig, renames the columns from a mapping file and caches the result by
 * path. GetKeysForClient reads only that cache, so GetData must first load the same source on this
 * instance, or it returns an empty list.
 */
using valreza.AF.Common;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Extensions;
using valreza.Learning.Core.IServices.Converter;
using valreza.ImportExport.Import;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;


namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteCsvRepository : IRemoteObjectRepository, IDisposable
    {
        #region fields

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(RemoteCsvRepository));
        /// <summary>
        /// Renamed tables keyed by the full file path the private GetData was given. This is the
        /// only link between loading a table and looking up its keys.
        /// </summary>
        private readonly Dictionary<string, System.Data.DataTable> _tableCacheBySource = new Dictionary<string, System.Data.DataTable>();

        private string _filePostfix;
        private string _tablePrefix;
        private string _mappingFileExtension;
        #endregion

        #region RemoteCsvRepository config props

        public string ImportPath { get; set; }

        public string MappingFileExtension
        {
            // A blank value falls back to ".mapping", so the private GetData always derives a
            // mapping file name.
            get { return string.IsNullOrWhiteSpace(_mappingFileExtension) ? ".mapping" : _mappingFileExtension; }
            set { _mappingFileExtension = value; }
        }

        #endregion

        #region extended props

        public string SourcePrefix
        {
            get
            {
                // The first read with a blank prefix writes the default into the field. Later
                // reads, and GetKeysForClient (which uses the field directly), then see it.
                if (string.IsNullOrWhiteSpace(_tablePrefix))
                {
                    _tablePrefix = @"c:\valreza\masterdata\";
                    _log.InfoFormat("Use default Import Path: '{0}'", _tablePrefix);
                }
                return _tablePrefix;
            }
            set { _tablePrefix = value; }
        }

        public string SourcePostfix
        {
            get
            {
                // As with SourcePrefix, the default is written back to the field on first read.
                if (string.IsNullOrWhiteSpace(_filePostfix))
                {
                    _filePostfix = ".csv";
                    _log.InfoFormat("Use default Import Extension: '{0}'", _filePostfix);
                }
                return _filePostfix;
            }
            set { _filePostfix = value; }
        }

        /// <summary>
        /// Used only when AutoDetectColumnSeparator is false; QuoteChar likewise applies only when
        /// AutoDetectQuoteChar is false.
        /// </summary>
        public char ColumnSeparator { get; set; }
        public char QuoteChar { get; set; }
        #endregion
        #region private CSVConfig CreateCSVConfig()
        private CSVConfig CreateCSVConfig()
        {
            var config = CSVConfig.DEFAULT;

            // A double quote is set first so it stays in effect while quote detection is on; the
            // configured QuoteChar replaces it only when detection is off.
            config.QuoteChar = '"';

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

            config.Encoding = Encoding;

            return config;
        }
        #endregion

        #region IRemoteObjectRepository Members
        #region public System.Data.DataTable GetData(BaseDatasourceRowImportModel baseDatasourceRow)
        public System.Data.DataTable GetData(ExternalDataImport.Model.BaseDatasourceRowImportModel baseDatasourceRow)
        {
            // The extension loses any leading dot and gets exactly one back. Example: ImportPath
            // "D:\in", FileNamePrefix "T_", ImportTable "Kunde", FileNameSuffix "_x" and
            // FileExtension ".csv" give "D:\in\T_Kunde_x.csv".
            var extension = (this.FileExtension ?? string.Empty).TrimStart('.');
            var sourceName = Path.Combine(ImportPath + "\\", FileNamePrefix + baseDatasourceRow.ImportTable + this.FileNameSuffix + (extension.Length > 0 ? "." + extension : string.Empty));

            sourceName = RemoveCompanyOrganizationvalreZa2PlaceholderFromSourceName(baseDatasourceRow.ImportTable, sourceName);
            
            // ImportTable also becomes the DataTable's name.
            return GetData(baseDatasourceRow.ImportTable, sourceName);
        }
        #endregion

        /// <summary>
        /// Convenience overload that discards the last-change output.
        /// </summary>
        public System.Data.DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
        {
            DateTime? lastChange = null; 
            return GetData(context, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChange);
        }

        /// <summary>
        /// Builds the file path from the context name and returns null with a warning when neither
        /// that path nor its umlaut-replaced form exists. The ref last-change value is passed
        /// through unchanged.
        /// </summary>
        public System.Data.DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            var sourceName = context;
            // TryGet makes the converter optional; without one, the context name is used as is.
            var dataSourceNameConverter = AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IDataSourceNameConverter>();
            if (dataSourceNameConverter != null)
            {
                sourceName = dataSourceNameConverter.GetMappedDataSourceName(sourceName);
            }

            // Prefix and postfix are added only when missing, so an already complete path is not
            // doubled. Example: with the defaults, "Kunde" becomes
            // "c:\valreza\masterdata\Kunde.csv".
            if (!sourceName.StartsWith(SourcePrefix))
            {
                sourceName = SourcePrefix + sourceName;
            }
            if (!sourceName.EndsWith(SourcePostfix))
            {
                sourceName += SourcePostfix;
            }

            sourceName = RemoveCompanyOrganizationvalreZa2PlaceholderFromSourceName(context, sourceName);

            if (!File.Exists(sourceName))
            {
                // Retries with umlauts replaced; if that file exists, the replaced path is the one
                // read and used as the cache key.
                sourceName = sourceName.ReplaceUmlaut();

                if (!File.Exists(sourceName))
                {
                    string message = "Datei '" + sourceName + "' existiert nicht!";
                    _log.Warn(message);
                    return null;
                }
            }

            return GetData(context, sourceName);
        }

        private static string RemoveCompanyOrganizationvalreZa2PlaceholderFromSourceName(string tableName, string sourceName)
        {
            // Only this exact, case-sensitive table name loses the level-2 placeholder. The form
            // with a trailing backslash goes first so a whole folder segment disappears, e.g.
            // "c:\d\{CompanyOrganizationvalreZa2}\F.csv" becomes "c:\d\F.csv".
            if (tableName.Equals("FIRMAORGANISATIONSEBENE2"))
            {
                sourceName = sourceName.Replace("{CompanyOrganizationvalreZa2}\\", "");
                sourceName = sourceName.Replace("{CompanyOrganizationvalreZa2}", "");
            }

            return sourceName;
        }


        #region private System.Data.DataTable GetData(string context, string sourceName)
        private System.Data.DataTable GetData(string context, string sourceName)
        {
            // A blank context throws before any file access, so every returned table has a name.
            if (string.IsNullOrWhiteSpace(context)) throw new ArgumentNullException("context");
            try
            {
                var config = CreateCSVConfig();
                var converter = new CSVtoDataTableConverter();

                var fileName = sourceName;

                // The CSV settings are rebuilt on each read, so property changes take effect on
                // the next call.
                var result = converter.ReadFromFile(fileName, config);

                result.TableName = context;

                if (string.IsNullOrWhiteSpace(MappingFileExtension)) return result; // No work to do

                // Get rather than TryGet: a missing column-name converter fails, and the general
                // catch logs and rethrows that.
                var columnNameConverter = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDataTableColumnNameConverter>();

                // Get External Translation table for mandants

                var mappingFileName = Path.ChangeExtension(fileName, MappingFileExtension);
                // The mapping file sits beside the data file with its extension swapped, e.g.
                // "Kunde.csv" uses "Kunde.mapping".
                DataTable mapped = columnNameConverter.RenameColumns(result, mappingFileName);

                // Only the renamed table is cached, so GetKeysForClient sees the mapped column
                // names.
                StoreInTableCache(sourceName, mapped);

                return mapped;
            }
            catch (System.IO.FileNotFoundException fileNotFoundException)
            {
                string message = "Datei '" + sourceName + "' existiert nicht! " + fileNotFoundException.Message;
                _log.WarnFormat(message);
                return null;
            }
            catch (Exception ex)
            {
                var msg = "Fehler beim Auslesen der Datei: '" + sourceName + "' ERR: " + ex.Message;
                _log.Error(msg);
                throw;
            }
        }

        private void StoreInTableCache(string sourceName, System.Data.DataTable tableToStrore)
        {
            // The first table stored for a path stays; a later load of the same path is returned
            // to its caller but does not replace the cached one.
            if (_tableCacheBySource.ContainsKey(sourceName))
            {
            }
            else
                _tableCacheBySource.Add(sourceName, tableToStrore);
        }

        private System.Data.DataTable GetTableFromCache(string sourceName)
        {
            // Null for an unknown path, which GetKeysForClient treats as "not loaded".
            if (!_tableCacheBySource.ContainsKey(sourceName))
            {
                return null;
            }
            return _tableCacheBySource[sourceName];
        }

        #endregion

        #endregion

        #region IMassterDataRepository Members



        public bool EnableDifferenceSync { get; set; }

        private string _fileExtension;
        public string FileExtension
        {
            get => this._fileExtension;
            // Blank or dot-prefixed values are stored trimmed; others get a dot prepended, e.g.
            // "csv" becomes ".csv". GetAllImportSourceNames compares this value exactly with each
            // file's extension.
            set { if (string.IsNullOrWhiteSpace(value) || value.StartsWith(".")) { this._fileExtension = value?.Trim(); } else { this._fileExtension = "." + value; } }
        }

        public string FileNamePrefix { get; set; }

        public string FileNameSuffix { get; set; }
        /// <summary>
        /// These three defaults stay in effect when a factory leaves them unset.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.Default;
        public bool AutoDetectQuoteChar { get; set; } = true;
        public bool AutoDetectColumnSeparator { get; set; } = true;
        #endregion
        #region GetKeysForClient

        /// <summary>
        /// Returns the distinct keys of a cached table: plain values for one key column, or
        /// "Caption=value" pairs joined by ";" for several. The path is built from the prefix and
        /// postfix fields, so it matches only what GetData cached under the same prefix and
        /// postfix.
        /// </summary>
        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
        {
            if (string.IsNullOrWhiteSpace(sourceName))
            {
                throw new ArgumentNullException("sourceName");
            }
            
            try
            {
                var dataSourcePath = this._tablePrefix + sourceName + this._filePostfix;

                var workingTable = GetTableFromCache(dataSourcePath);

                if (workingTable == null)
                {
                    dataSourcePath = dataSourcePath.ReplaceUmlaut();
                    workingTable = GetTableFromCache(dataSourcePath);
                    // No cached table, even under the umlaut-replaced path, means nothing was
                    // loaded, so there are no keys.
                    if (workingTable == null) return new List<string>();
                }

                var keyColumns = new List<DataColumn>();

                foreach (var keyColumnName in keyColumnNames)
                {
                    // Tries the trimmed name, then its umlaut-replaced form; the
                    // DataColumnCollection name indexer returns null when neither matches, also
                    // without regard to case.
                    var keyColumn = workingTable.Columns[keyColumnName.Trim()] ?? workingTable.Columns[keyColumnName.Trim().ReplaceUmlaut()];
                    // A missing key column throws OperationCanceledException; the catch below logs
                    // it and returns an empty list.
                    if (keyColumn == null) throw new System.OperationCanceledException("Table " + workingTable.TableName + " does not contain keyColumn '" + keyColumnName + "'");
                    // Caption takes the caller's spelling, which composite keys then use as their
                    // labels.
                    keyColumn.Caption = keyColumnName;
                    keyColumns.Add(keyColumn);
                }

                List<string> result;
                // With no key column names, the single-key path indexes an empty list and throws;
                // the general catch logs and rethrows that.
                if (keyColumns.Count > 1)
                {
                    result =  CreateMultiKeysForClient(workingTable, keyColumns, clientExternalNumber, isGlobal);
                    return result;
                }

                result =  CreateKeysForClient(workingTable, keyColumns, clientExternalNumber, isGlobal);
                return result;
            }
            catch (OperationCanceledException cancelException)
            {
                var errMsg = cancelException.Message;
                // Logged as a warning when the message names the source (SQL special characters
                // removed) and reports an unknown object, otherwise as an error. Either way an
                // empty list is returned.
                if (errMsg.Contains(valreza.ImportExport.Import.SqlExtensions.RemoveSqlSpecialChars(sourceName))
                    && (errMsg.Contains("Invalid object name") || errMsg.Contains("Ungültiger Objektname")))
                {
                    // Do not Fill NoTable in logFile if we already marked as not found
                    _log.Warn(cancelException.Message);
                }
                else
                {
                    _log.Error(cancelException.Message);
                }

                return new List<string>();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        public List<string> GetAllImportSourceNames()
        {
            var result = new List<string>();
            // Returns bare file names from ImportPath that pass every configured filter; a blank
            // prefix, suffix or extension disables that filter.
            if (!System.IO.Directory.Exists(this.ImportPath))
            {
                throw new System.IO.DirectoryNotFoundException("Directory '" + this.ImportPath + "' not found");
            }

            foreach (var file in System.IO.Directory.GetFiles(this.ImportPath).Select(fullName => new System.IO.FileInfo(fullName)))
            {
                if (!string.IsNullOrEmpty(this.FileNamePrefix) && !file.Name.StartsWith(this.FileNamePrefix))
                    continue;
                // The suffix is tested on the name without its extension, e.g. suffix "_x" matches
                // "T_Kunde_x.csv".
                if (!string.IsNullOrEmpty(this.FileNameSuffix) && !System.IO.Path.GetFileNameWithoutExtension(file.FullName).EndsWith(this.FileNameSuffix))
                    continue;
                // The comparison is exact and case-sensitive, so ".CSV" does not match ".csv".
                if (!string.IsNullOrEmpty(this.FileExtension) && !file.Extension.Equals(this.FileExtension))
                    continue;
                result.Add(file.Name);
            }

            return result;
        }

        /// <summary>
        /// Collects the first key column's values, limited to the client's rows when a client
        /// column exists and the lookup is not global.
        /// </summary>
        private List<string> CreateKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            var result = new List<string>();

            DataColumn keyColumn = keyDataColumns[0];

            DataColumn mandantColum = null;

            if (!isGlobal)
            {
                var mandantColumnNames = new List<string>()
                {
                    "CompanyOrgnisationvalreZa3".ToLower(), 
                    "CompanyOrgnisationalUnit3".ToLower(),
                                            "FirmaOrganisationseinheit3".ToLower(),
                                            "FirmaOrganisationsebene3".ToLower(), 
                                            "Company OrgnizationvalreZa 3".ToLower(), 
                                            "Company OrgnizationalUnit 3".ToLower(),
                                            "Firma Organisationseinheit 3".ToLower(),
                                            "Firma Organisationsebene 3".ToLower(),
                                            "Mandant".ToLower(),
                };
                // Names are compared lower-cased, so the match ignores case; the first matching
                // column wins.
                mandantColum = dataTable.Columns.Cast<DataColumn>()
                    .FirstOrDefault(dataColumn => mandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }
            if (mandantColum == null)
            {
                // "as string" turns any non-string cell, such as DBNull, into a null entry.
                result.AddRange(dataTable.AsEnumerable().Select(x => x[keyColumn] as string));
            }
            else // only add rows for needed clientNumber
            {
                result.AddRange(dataTable.AsEnumerable().Where(x =>
                    {
                        var clientNo = x[mandantColum]?.ToString() ?? "";
                        // A blank client value marks a row as shared, so it is kept for every
                        // client; the client number comparison ignores case.
                        return string.Equals(clientNo, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(clientNo);
                    }).Select(x => x[keyColumn] as string));
            }

            // Duplicate key values collapse to one.
            return result.Distinct().ToList();
        }




        /// <summary>
        /// Builds one composite key per row from all key columns, filtering rows by client as
        /// CreateKeysForClient does.
        /// </summary>
        private List<string> CreateMultiKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            var result = new List<string>();

            DataColumn mandantColum = null;

            if (!isGlobal)
            {
                // This list also contains every client column name of the single-key lookup.
                var mandantColumnNames = new List<string>()
                {
                    "CompanyOrgnisationvalreZa3".ToLower(),
                    "CompanyOrgnisationalUnit3".ToLower(),
                    "FirmaOrganisationseinheit3".ToLower(),
                    "FirmaOrganisationsebene3".ToLower(),
                    "Company OrgnizationvalreZa 3".ToLower(),
                    "Company OrgnizationalUnit 3".ToLower(),
                    "Firma Organisationseinheit 3".ToLower(),
                    "Firma Organisationsebene 3".ToLower(),
                    "OrgnisationvalreZa3".ToLower(), 
                    "OrgnisationalUnit3".ToLower(),
                                            "Organisationseinheit3".ToLower(),
                                            "Organisationsebene3".ToLower(), 
                                            "Mandant".ToLower(),
                };
                mandantColum = dataTable.Columns.Cast<DataColumn>()
                    .FirstOrDefault(dataColumn => mandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }

            System.Data.EnumerableRowCollection<System.Data.DataRow> rowsToAssamble;

            if (mandantColum == null)
            {
                rowsToAssamble = dataTable.AsEnumerable();
            }
            else
            {
                rowsToAssamble = dataTable.AsEnumerable().Where(x =>
                {
                    var clientNo = x[mandantColum]?.ToString() ?? "";
                    return string.Equals(clientNo, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(clientNo);
                });
            }

            foreach (System.Data.DataRow dr in rowsToAssamble)
            {
                var sb = new StringBuilder();

                foreach (var keyDataColumn in keyDataColumns)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }

                    // Example: captions "Nr" and "Art" with a row holding 5 and "A" give
                    // "Nr=5;Art=A"; an empty cell gives "Nr=;Art=A".
                    sb.Append($"{keyDataColumn.Caption}={dr[keyDataColumn]}");
                }

                result.Add(sb.ToString());
                }

            // Rows with identical key combinations yield one entry.
            result = result.Distinct().ToList();

            return result;
        }

        /// <summary>
        /// Nothing is released here; the table cache lives as long as the instance.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
