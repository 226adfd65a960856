/*
 * Reads one CSV file into a DataTable and extracts client-filtered key values from it. The file
 * path is always SourcePrefix followed directly by SourcePostfix, so sourceName never chooses the
 * file. GetData copies the separator, quote, auto-detection and encoding settings into a CsvReader
 * and returns its import; GetKeysForClient reloads the file through GetData on every call and
 * picks a client column by name. The two auto-detection flags are kept exclusive by their setters,
 * so whichever is set true last wins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import;

namespace valreza.ImportExport
{
    public class SimpleCSVFileRepository : RemoteObjectFileRepositoryBase
    {
        #region p

        private static readonly ILog _log = LogManager.GetLogger(typeof(SimpleCSVFileRepository));
       
        /// <summary>
        /// The column separator.
        /// </summary>
        private char _colSeparator = CsvReader.DEFAULT_ColumnSeparator;
        /// <summary>
        /// Both characters start from the CsvReader defaults until the factory or a caller
        /// overrides them.
        /// </summary>
        private char _quoteChar = CsvReader.DEFAULT_QuoteChar;

        /// <summary>
        /// Starts off while quote-char detection starts on, matching the exclusivity the two
        /// setters enforce.
        /// </summary>
        private bool _autoDetectColumnSeparator = false;


        #endregion




        #region ctors

        public SimpleCSVFileRepository()
            : base()
        {
        }
        #endregion

        #region IRemoteObjectRepository Members

        /// <summary>
        /// Overload that discards the last-change value.
        /// </summary>
        public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
        {
            DateTime? refLastChange = null;
            return this.GetData(sourceName, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref refLastChange);
        }

        /// <summary>
        /// With IgnoreNonExistingSources set, a missing file or an exception while checking yields
        /// null and a warning; without it the reader is created with no check. The client number,
        /// date and global flag do not affect the read, and the last-change value is not assigned.
        /// </summary>
        public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {

            if (this.IgnoreNonExistingSources)
            {
                try
                {
                    // The existence check concatenates the strings directly, like the reader below,
                    // so both use the same path.
                    if (!File.Exists(this.SourcePrefix + this.SourcePostfix))
                    {
                        // The warning names only the postfix part of the path.
                        _log.WarnFormat("File '{0}' is not existing. Datasync will be ignored. You can dissable this checkbox inside the profile", this.SourcePostfix);
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    _log.WarnFormat("An exception occurs which seems to be indicating a file which doesn't exists. More details:'{0}'", ex);
                    return null;
                }
            }

            // All reader settings are copied before Import so the profile values apply to this
            // read.
            CsvReader simpleCsvReader = new CsvReader(this.SourcePrefix + this.SourcePostfix);

            simpleCsvReader.ColumnSeparator = this.ColumnSeparator;
            simpleCsvReader.QuoteChar = this.QuoteChar;
            simpleCsvReader.AutoDetectQuoteChar = this.AutoDetectQuoteChar;
            simpleCsvReader.AutoDetectSeparator = this.AutoDetectColumnSeparator;
            simpleCsvReader.Encoding = this.Encoding;

            return simpleCsvReader.Import();
        }

        public bool EnableDifferenceSync { get; set; }

        /// <summary>
        /// Returns null when the file is missing and missing sources are ignored, after logging
        /// every .csv file found recursively under SourcePrefix; any exception there, such as a
        /// missing directory, also gives null.
        /// </summary>
        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, bool allKeyColumnsMustBePresent, params string[] keyColumnNames)
        {
            if (this.IgnoreNonExistingSources)
            {
                try
                {
                    if (!File.Exists(this.SourcePrefix + this.SourcePostfix))
                    {
                        _log.InfoFormat("File '{0}' is not existing. Datasync will be ignored. You can dissable this checkbox inside the profile. Existing files are"
                        , this.SourcePostfix);

                        var di = new DirectoryInfo(this.SourcePrefix);
                        var files = di.GetFiles("*.csv", SearchOption.AllDirectories);
                        files.Where(a => a != null).ToList().ForEach(a => _log.InfoFormat("ExsitingFile:{0}", a.FullName));
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    _log.InfoFormat("An exception occurs which seems to be indicating a file which doesn't exists. More details:'{0}'", ex);
                    return null;

                }
            }

            // The table is read again on each call; the date argument has no effect on the read.
            DataTable dataTable = this.GetData(sourceName, clientExternalNumber,
                                               DateTime.Now, isGlobal);

            string mandantColumnName = "";
            // IndexOf must be at least 0, so a match at any position counts, such as
            // "MandantNr" at index 0.
            DataColumn[] columns = dataTable.Columns
                                            .Cast<DataColumn>()
                                            .Where(col => "MandantNr;MANDANTNR".IndexOf(col.ColumnName, StringComparison.OrdinalIgnoreCase) >= 0)
                                            .ToArray();

            // Because a name counts when it occurs anywhere inside that text, shorter names such
            // as "Mandant" or "Nr" are also taken as client columns.
            int columnCount = columns.Length;
            // With several candidates a warning lists them and the first in column order is used.
            if (columnCount > 1)
            {
                var s = String.Join(", ", columns.Select(c => c.ColumnName).ToArray());
                string msg1 = $"Die Datei '{this.SourcePostfix}' hat {columnCount} Spalten, welche mit MandantNr bezeichnet werden könnten: {s}";
                _log.Warn(msg1);
                mandantColumnName = columns[0].ColumnName;
            }
            else
            {
                mandantColumnName = columns.FirstOrDefault()?.ColumnName;
            }

            // Only the first key name is used; a blank first name falls back to the table's first
            // primary-key column, and no names at all leave an empty column name.
            string keyColumnName = (keyColumnNames.Length > 0)
                                       ? string.IsNullOrWhiteSpace(keyColumnNames[0])
                                             ? dataTable.PrimaryKey[0].ColumnName
                                             : keyColumnNames[0]
                                       : string.Empty;

            // Without a client column every row's key is returned.
            bool noMandantColumnDefined = string.IsNullOrEmpty(mandantColumnName);

            // Rows match on an exact, case-insensitive client value; rows with a blank client
            // value are not included, unlike the LDAP repository.
            IEnumerable<string> enumerable = from rows in dataTable.AsEnumerable()
                                             where (noMandantColumnDefined
                                                    ||
                                                    String.Equals(rows.Field<string>(mandantColumnName),
                                                                  clientExternalNumber,
                                                                  StringComparison.InvariantCultureIgnoreCase))
                                             select rows.Field<string>(keyColumnName);

            // Duplicates are removed; a null key from a DBNull cell is kept once.
            List<string> keys = enumerable.Distinct().ToList();

            return keys;
        }
        #endregion

        public char ColumnSeparator
        {
            get
            {
                return this._colSeparator;
            }
            set
            {
                this._colSeparator = value;
            }
        }

        public char QuoteChar
        {
            get
            {
                return this._quoteChar;
            }
            set
            {
                this._quoteChar = value;
            }
        }

        private string _readmeMailAddress;
        private bool _autoDetectQuoteChar = true;

        /// <summary>
        /// if a readme mail address is defined the readme (error logging) mails are send to this address
        /// </summary>
        public string ReadmeMailAddress
        {
            // Reading a blank address only writes a debug line; the value is returned as stored.
            get
            {
                if (string.IsNullOrWhiteSpace(this._readmeMailAddress))
                {
                    _log.Debug("ReadmeMailAddress is empty");
                }
                return this._readmeMailAddress;
            }
            set
            {
                this._readmeMailAddress = value;
            }
        }

        /// <summary>
        /// Setting true also switches column-separator detection off; setting false leaves it
        /// alone. Example: set this true, then AutoDetectColumnSeparator true, and only separator
        /// detection stays on.
        /// </summary>
        public bool AutoDetectQuoteChar
        {
            get
            {
                return this._autoDetectQuoteChar;
            }
            set
            {
                this._autoDetectQuoteChar = value;
                if (value)
                {
                    _log.Debug("AutoDetectQuoteChar deactivated ColumnSeparator (possible it is overridden again)");
                    this._autoDetectColumnSeparator = false;
                }
            }
        }

        /// <summary>
        /// Mirror of AutoDetectQuoteChar: true here clears quote-char detection, so the last flag
        /// set true wins.
        /// </summary>
        public bool AutoDetectColumnSeparator
        {
            get
            {
                return this._autoDetectColumnSeparator;
            }
            set
            {
                this._autoDetectColumnSeparator = value;
                if (value)
                {
                    _log.Debug("AutoDetectColumnSeparator deactivated AutoDetectQuoteChar (possible it is overridden again)");
                    this._autoDetectQuoteChar = false;
                }
            }
        }
    }
}
