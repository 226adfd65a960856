/*
 * Runs a line-item quality check that compares a completion table with a recognition table for
 * each file or archive id, collects the outcome in a LineItemQsResult, and can write either table
 * to a database. A LineItemConfig, set directly or through one of the Create...Config methods,
 * supplies the table names, the file-name key column and the column mapping. TableQs and
 * TableCreator must be assigned before any run: each run first calls TableQs.Initialize, then lets
 * TableCreator build both tables unless the caller passes them, then CompareTables pairs rows
 * through TableQs and hands everything to QsResult.AddNewTable. A run counts as passed only when
 * its name is in QsResult.CorrectFiles afterwards. The manager, with its results and config but
 * without the database connection, is binary-serialized to QsManager.bin under the application
 * data folder and restored with Load, after which ReInitialize can reset the result.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Tools;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.QualityAssurance.LineItems.Manager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace valreza.LineItemQs.Manager
{
    /// <summary>
    /// Binary serialization stores the result, the config, both counters and the property backing
    /// fields. The connection field is marked NonSerialized, so it is null after Load, and the
    /// insert methods then get it again from the config. The static logger is not instance state
    /// and is not stored.
    /// </summary>
    [Serializable]
    // ReSharper disable once InconsistentNaming
    public class LineItemQsManager
    {
        /// <summary>
        /// Collects the results of every run made with this manager. It is created lazily by the
        /// QsResult getter without a config, or with the config by ReInitialize and Initialize.
        /// </summary>
        private LineItemQsResult qsResult;

        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemQsManager));

        /// <summary>
        /// Shared by all runs and inserts: table names, key column, column list and connection
        /// wrapper. Most methods dereference it without a null check, so it must be set before any
        /// run or insert.
        /// </summary>
        private LineItemConfig _lineItemConfig;
        [NonSerialized]
        private IDbConnection connection;

        /// <summary>
        /// Incremented once for each file or archive id that gets past the missing-table check.
        /// </summary>
        private int completeCount;
        /// <summary>
        /// Incremented when the completion table of a run is null or has no rows.
        /// </summary>
        private int noCompletionCount;

        /// <summary>
        /// TableQs abhaengig von Config erstellen
        /// </summary>
        public ITableQs TableQs { get; set; }

        /// <summary>
        /// TableCreator abhaengig von Config erstellen
        /// </summary>
        /// <value>
        /// The table creator.
        /// </value>
        public ITableCreator TableCreator { get; set; }

        /// <summary>
        /// Initialise the qs-result after serialization
        /// </summary>
        public void ReInitialize()
        {
            // Without a config the result could not get its column types, so this fails early
            // instead of building an empty result.
            if (_lineItemConfig == null)
            {
                // Any result collected so far is discarded, so call this right after Load and
                // before new runs.
                throw new ArgumentException("Bitte zuerst die Config des Managers setzen.");
            }
            // initialize qsresult with new config (for correct column types)
            qsResult = new LineItemQsResult(_lineItemConfig);
        }

        /// <summary>
        /// Das Qs-Result.
        /// </summary>
        public LineItemQsResult QsResult
        {
            // The lazily created result has no config. CompareTables assigns the manager's config
            // to QsLineItemConfig the first time it sees it unset.
            get { return qsResult ?? (qsResult = new LineItemQsResult()); }
        }

        /// <summary>
        /// Die LineItemConfig.
        /// </summary>
        public LineItemConfig LineItemConfig
        {
            // Replacing the config does not rebuild qsResult; call ReInitialize if the column
            // types must follow the new config.
            get { return _lineItemConfig; }
            set { _lineItemConfig = value; }
        }

        /// <summary>
        /// Die DB-Connection fuer das Einfuegen.
        /// </summary>
        public IDbConnection Connection { get { return connection; } set { connection = value; } }

        /// <param name="directory">Das Verzeichnis in dem die Qs ist.</param>
        public static LineItemQsManager Load(String directory)
        {
            // Only the last segment of the given path is used. For example "C:\Qs\Run7" gives
            // "<AppData>\LineItemQs\Run7\QsManager.bin", so Load and Save must get directories
            // with the same final name.
            var appData = CaptureThisPathHelper.GetAppDataPath();
            var info = new System.IO.DirectoryInfo(directory);
            var qsDir = appData + "\\LineItemQs\\" + info.Name;
            // Load does not create the folder; it reads the same path that Save writes.
            return AF.Common.Serialization.BinarySerializer.Deserialize<LineItemQsManager>(qsDir + "\\QsManager.bin");
        }

        /// <summary>
        /// Serialisiert den Manager
        /// </summary>
        /// <param name="directory">Das Verzeichnis (im AppData) in dem sich die Qs befindet.</param>
        public void Save(String directory)
        {
            // Uses the same path rule as Load: the app data path, then "LineItemQs", then the last
            // folder name of the given directory.
            var appData = CaptureThisPathHelper.GetAppDataPath();

            var info = new System.IO.DirectoryInfo(directory);
            var qsDir = appData + "\\LineItemQs\\" + info.Name;
            // The folder is created on the first save, so that serializing into a path that does
            // not exist yet can succeed.
            if (!System.IO.Directory.Exists(qsDir))
                System.IO.Directory.CreateDirectory(qsDir);

            // The whole manager is written, including all results collected so far, so a later
            // Load continues with them.
            AF.Common.Serialization.BinarySerializer.Serialize(this, qsDir + "\\QsManager.bin");
        }

        /// <summary>
        /// Erstellt CE Golden-File-Config
        /// </summary>
        public void CreateCeGoldenFileConfig()
        {
            // An existing config is reused, so settings not assigned here, such as the connection
            // or IgnoreNotExistingTables, are kept.
            if (_lineItemConfig == null)
            {
                _lineItemConfig = new LineItemConfig();
            }
            // A new list replaces any columns set before; calling several Create...Config methods
            // in a row leaves only the last column set.
            _lineItemConfig.ConfigColumns = new List<Column>();
            _lineItemConfig.TableName = "tCompResultsPos";
            _lineItemConfig.RecognitionTableName = "tRecResultsPos";
            _lineItemConfig.FileNameColumn = "refMessageEID";

            // The order of the columns here is the column order and parameter order of the INSERT
            // statements. This set has BookingCode but no UnitPrice, unlike CreateCeConfig.
            var column = new Column
            {
                ColumnName = "ArticleNumber",
                DbColumnName = "PartNumber",
                InternalName = "ArticleNo"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "Quantity",
                DbColumnName = "Quantity",
                InternalName = "Quantity"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "Discount",
                DbColumnName = "Discount",
                InternalName = "Discount"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "TotalPrice",
                DbColumnName = "TotalPrice",
                InternalName = "TotalPrice"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "BookingCode",
                DbColumnName = "BookingCode",
                InternalName = "BookingCode"
            };
            _lineItemConfig.ConfigColumns.Add(column);

        }

        /// <summary>
        /// Initialisiert den QsManager
        /// </summary>
        private void Initialize()
        {
            // Creates the result only when none exists, so results already collected are kept,
            // unlike ReInitialize.
            if (qsResult == null)
            {
                qsResult = new LineItemQsResult(_lineItemConfig);
            }

        }

        /// <summary>
        /// Runs the qs for files.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="directory">Das Verzeichnis der Qs. Wird noetig falls Bilder annotiert werden sollen.</param>
        public void RunQsForFiles(String[] files, String directory)
        {
            // A 1-based running number written to the debug output only. Each file is handled on
            // its own, and an exception from one file ends the loop.
            int i = 0;
            foreach (var file in files)
            {
                i++;
                Debug.WriteLine(i);
                RunQsForFile(file, directory);
            }
        }
        /// <summary>
        /// Builds both tables with TableCreator. TableQs.Initialize has to run first, because both
        /// tables are created for the id it was given.
        /// </summary>
        public bool RunQsForArchiveId(String archiveId)
        {

            // Wird von TableQs und TableCreator verwendet
            // Wird auch beim Check per Datenbank verwendet...
            TableQs.Initialize(this, archiveId);

            // The completion table comes from TableName with SetType.completion, and the
            // recognition table from RecognitionTableName with SetType.hot.
            var tableCompletion = TableCreator.CreateTable(_lineItemConfig.TableName, archiveId, _lineItemConfig, SetType.completion);
            var tableRecognition = TableCreator.CreateTable(_lineItemConfig.RecognitionTableName, archiveId, _lineItemConfig, SetType.hot);

            return RunQsForArchiveIdCore(archiveId, tableCompletion, tableRecognition);


        }
        /// <summary>
        /// Same check with tables the caller already built; TableCreator is not used.
        /// </summary>
        public bool RunQsForArchiveId(String archiveId, LineItemDataTable completionTable, LineItemDataTable recognitionTable)
        {

            // Wird von TableQs und TableCreator verwendet
            // Wird auch beim Check per Datenbank verwendet...
            TableQs.Initialize(this, archiveId);



            return RunQsForArchiveIdCore(archiveId, completionTable, recognitionTable);


        }

        /// <summary>
        /// Shared by both RunQsForArchiveId overloads. It returns true either when a table is
        /// missing and the config says to ignore this, or when the id ends up in CorrectFiles.
        /// </summary>
        private bool RunQsForArchiveIdCore(string archiveId, LineItemDataTable completionTable, LineItemDataTable recognitionTable)
        {
            if (completionTable == null || recognitionTable == null)
            {

                // When a table is missing and IgnoreNotExistingTables is false, the run goes on
                // and counts like any other.
                if (_lineItemConfig.IgnoreNotExistingTables)
                    return true;

            }

            completeCount++;

            // Unlike RunQsForFile, an empty or missing completion table is still compared here, so
            // it reaches the result.
            if (completionTable == null || completionTable.Rows.Count == 0)
            {
                noCompletionCount++;
            }

            // "TMP" is passed as the directory, where RunQsForFile passes the real QS directory.
            CompareTables(completionTable, recognitionTable, archiveId, "TMP");

            // The qsResult field is not null here, because CompareTables read the QsResult getter,
            // which creates it.
            if (qsResult.CorrectFiles != null && qsResult.CorrectFiles.Contains(archiveId))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Runs the qs for file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="directory">Das Verzeichnis der Qs. Wird noetig falls Bilder annotiert werden sollen.</param>
        public bool RunQsForFile(String fileName, String directory)
        {

            // Wird von TableQs und TableCreator verwendet
            TableQs.Initialize(this, fileName);

            // TableQs.Initialize above must come first, because TableCreator builds both tables
            // for that file.
            var tableCompletion = TableCreator.CreateTable(_lineItemConfig.TableName, fileName, _lineItemConfig, SetType.completion);
            var tableRecognition = TableCreator.CreateTable(_lineItemConfig.RecognitionTableName, fileName, _lineItemConfig, SetType.hot);
            // If either table is missing and the config ignores that case, the file counts as
            // passed and nothing is counted or compared.
            if ((tableCompletion == null) || (tableRecognition == null))
                if (_lineItemConfig.IgnoreNotExistingTables)
                    return true;

            // A missing table with ignore switched off falls through to here and is counted.
            completeCount++;
            if (tableCompletion == null || tableCompletion.Rows.Count == 0)
            {
                // A file without completion rows is counted, returns false, and is never added to
                // the result.
                noCompletionCount++;
                return false;
            }
            // The directory is passed on so that the result can annotate images of this file.
            CompareTables(tableCompletion, tableRecognition, fileName, directory);
            // Whether the file is correct is decided by AddNewTable; this only checks whether the
            // name is in CorrectFiles.
            if (qsResult.CorrectFiles != null && qsResult.CorrectFiles.Contains(fileName))
            {
                return true;
            }
            return false;
        }

        /// <param name="tableCompletion">The table completion.</param>
        /// <param name="tableRecognition">The table recognition.</param>
        /// <param name="fileName">Dateiname und Name der Datei zum Annotieren falls directory angegeben wird.</param>
        /// <param name="directory">Das Verzeichnis der Qs. Wird noetig falls Bilder annotiert werden sollen.</param>
        public void CompareTables(LineItemDataTable tableCompletion, LineItemDataTable tableRecognition, String fileName, String directory)
        {
            // wenn debug an dann extensiven Output per log
            if (_log.IsDebugEnabled)
            {
                // Row dumps are built only when debug logging is enabled, so normal runs do not
                // pay for formatting every row.
                LineItemRowPrinter printer = new LineItemRowPrinter();
                if (tableRecognition != null)
                {
                    _log.Debug("Recognition");
                    _log.Debug(printer.LineItemDataRowToString(tableRecognition.Rows));
                }

                if (tableCompletion != null)
                {
                    _log.Debug("Completion");
                    _log.Debug(printer.LineItemDataRowToString(tableCompletion.Rows));
                }
            }


            // The row pairing is delegated entirely to TableQs. Its dictionary is passed unchanged
            // to AddNewTable.
            Dictionary<LineItemDataRow, LineItemDataRow> linkedRowPairs = TableQs.CreateLinkedRows(tableCompletion, tableRecognition);

            // Set only if still empty, so a result loaded or created with its own config keeps it.
            if (QsResult.QsLineItemConfig == null) QsResult.QsLineItemConfig = _lineItemConfig;
            QsResult.AddNewTable(tableRecognition, tableCompletion, linkedRowPairs, directory, fileName);
        }

        /// <summary>
        /// Ruft den Vergleich der beiden Tabellen auf.
        /// </summary>
        /// <param name="tableCompletion">The table completion.</param>
        /// <param name="tableRecognition">The table recognition.</param>
        public Dictionary<LineItemDataRow, LineItemDataRow> CompareTables(LineItemDataTable tableCompletion, LineItemDataTable tableRecognition)
        {
            // Pairs rows only. Nothing is added to QsResult and no counter changes, so callers can
            // test a pairing without touching the collected result.
            var linkedRowPairs = TableQs.CreateLinkedRows(tableCompletion, tableRecognition);
            return linkedRowPairs;


        }

        /// <summary>
        /// Checks the linked row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="tableRecognition">The table recognition.</param>
        /// <param name="linkedRowPairs">The linked rows.</param>
        /// <param name="columns">The columns.</param>
        public void CheckLinkedRow(LineItemDataRow row, LineItemDataTable tableRecognition, Dictionary<LineItemDataRow, LineItemDataRow> linkedRowPairs, params Column[] columns)
        {
            // Each completion row is linked at most once; a row already paired keeps its partner.
            if (linkedRowPairs.ContainsKey(row))
                return;
            // Rows are compared only on the ColumnName values of the given columns. The Column
            // objects themselves are not used further.
            String[] columnNames = columns.Select(x => x.ColumnName).ToArray();
            // Greedy first match: it takes the first recognition row, in table order, that is not
            // yet a value in the dictionary and matches on all named columns. For example, with
            // completion rows A and B and recognition rows X and Y that all match, checking A
            // first links A to X, and checking B then links B to Y. ContainsValue scans the whole
            // dictionary for each candidate.
            var linkedRow = tableRecognition.Rows.FirstOrDefault(c => (!linkedRowPairs.ContainsValue(c)) && c.Compare(row, columnNames));
            if (linkedRow != null)
            {
                // The key is the completion row and the value is the recognition row, so a later
                // call cannot reuse this recognition row.
                linkedRowPairs.Add(row, linkedRow);
            }
        }

        /// <summary>
        /// Inserts the completion table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="fileName">Name of the file.</param>
        // ReSharper disable once InconsistentNaming
        public void InsertCompletionTable(LineItemDataTable table, String fileName)
        {
            // this procedure also exists in TableCreator:
            // ReSharper disable once DuplicateStatements
            if (connection == null)
            {
                // The connection is resolved in order: the field first, then the config's
                // connection wrapper, which is opened first if it has no connection yet. The
                // result is stored in the field, so later inserts reuse it.
                if (_lineItemConfig.Connection == null)
                {
                    // Without a connection set on the manager or on the config there is nothing to
                    // write to, so the method stops before running any SQL.
                    throw new Exception("Keine Datenbankverbindung definiert.");
                }
                if (_lineItemConfig.Connection.Connection == null)
                {
                    _lineItemConfig.Connection.OpenConnection();
                    connection = _lineItemConfig.Connection.Connection;
                }
                connection = _lineItemConfig.Connection.Connection;
            }
            // ReSharper restore DuplicateStatements
            if (connection.State != ConnectionState.Open)
            {
                // A stored connection may have been closed since it was last used, so its state is
                // checked on every call.
                connection.Open();
            }
            // The key is the file name without folder and extension, with every "_1" removed. For
            // example "C:\in\4711_1.pdf" gives "4711".
            var newFilename = Path.GetFileNameWithoutExtension(fileName).Replace("_1", "");

            String sql;
            String insert1;
            String insert2;
            // All earlier rows for this key are deleted first, so that calling the method again
            // replaces the file's rows instead of adding duplicates.
            sql = Database.AdjustSqlCommandForOracle(
                "Delete FROM " + _lineItemConfig.TableName + " WHERE (" + _lineItemConfig.FileNameColumn + " = @value);",
                connection);
            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("value", newFilename, connection);
                cmd.Parameters.Add(parameter);
                IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);

            }
            // A null table leaves the file with no rows in the table; only the delete has run.
            if (table == null)
            {
                return;
            }
            insert1 = "Insert into " + _lineItemConfig.TableName;
            // The key column always comes first and is bound to @value0. The config columns follow
            // in ConfigColumns order.
            insert2 = "(" + _lineItemConfig.FileNameColumn + ",";
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            foreach (var column in _lineItemConfig.ConfigColumns)
            {
                insert2 += column.DbColumnName + ",";
            }
            insert2 = insert2.TrimEnd(',') + ")";
            // Each row starts again from this prefix. Taking parameterValues.Count before each Add
            // gives the next free index, so with five columns the statement ends
            // "Values(@value0,@value1,@value2,@value3,@value4,@value5);".
            var insertValues = " Values(@value0";
            foreach (var row in table.Rows)
            {
                var values = insertValues;
                var parameterValues = new List<String> { newFilename };
                foreach (var column in _lineItemConfig.ConfigColumns)
                {
                    // A column that is missing from the row is written as an empty string.
                    var cell = row[column.ColumnName];
                    String value = "";
                    if (cell != null)
                    {
                        value = cell.Text;
                        // Cell text is cut to its first 300 characters.
                        if (value.Length > 300)
                        {
                            value = value.Substring(0, 300);
                        }
                    }
                    // Only these four InternalName values are treated as amounts; every other
                    // column is written as text.
                    if (column.InternalName == "Discount" || column.InternalName == "Quantity" ||
                        column.InternalName == "TotalPrice" || column.InternalName == "UnitPrice")
                    {
                        // The text is parsed with German culture (LCID 1031). Text that cannot be
                        // parsed is written as an empty string.
                        var amount = value.ConvertAmount(new CultureInfo(1031));
                        if (amount.HasValue)
                        {
                            // A value formatted with the German culture uses a comma as decimal
                            // separator and no group separator, so if the text parses to 1234.5
                            // this gives "1234,5". Removing dots changes nothing, and the comma
                            // swap below gives "1234.5".
                            value = amount.Value.ToString(new CultureInfo(1031));
                        }
                        else
                        {
                            value = "";
                        }
                        value = value.Replace(".", "");
                        value = value.Replace(",", ".");
                    }

                    values += ",@value" + parameterValues.Count;
                    parameterValues.Add(value);
                }
                // A separate INSERT command is built and run for each row, and every value is
                // bound as a string parameter.
                sql = Database.AdjustSqlCommandForOracle(insert1 + insert2 + values + ");", connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, connection))
                {
                    for (int i = 0; i < parameterValues.Count; i++)
                    {
                        cmd.Parameters.Add(Database.GetDbParameter("value" + i, parameterValues[i], connection));
                    }
                    // Rows inserted before a failing row stay written. The earlier delete is not
                    // undone.
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
        }

        /// <summary>
        /// Inserts the recognition table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="fileName">Name of the file.</param>
        public void InsertRecognitionTable(LineItemDataTable table, String fileName)
        {
            // this procedure also exists in TableCreator:
            // ReSharper disable once DuplicateStatements
            if (connection == null)
            {
                // Connection handling is the same as in InsertCompletionTable: field first, then
                // the config wrapper, opened if needed, and the result is cached in the field.
                if (_lineItemConfig.Connection == null)
                {
                    // Without any connection the method stops before the delete runs.
                    throw new Exception("Keine Datenbankverbindung definiert.");
                }
                if (_lineItemConfig.Connection.Connection == null)
                {
                    _lineItemConfig.Connection.OpenConnection();
                    connection = _lineItemConfig.Connection.Connection;
                }
                connection = _lineItemConfig.Connection.Connection;
            }
            // ReSharper restore DuplicateStatements
            if (connection.State != ConnectionState.Open)
            {
                // A stored connection may have been closed in the meantime, so it is opened again
                // when needed.
                connection.Open();
            }
            // Same key as for the completion table, so both tables hold a file's rows under the
            // same key value.
            var newFilename = Path.GetFileNameWithoutExtension(fileName).Replace("_1", "");
            String sql;
            String insert1;
            String insert2;
            // Clears this file's earlier rows in RecognitionTableName before writing, so that
            // calling again replaces them.
            sql = Database.AdjustSqlCommandForOracle(
                "Delete FROM " + _lineItemConfig.RecognitionTableName + " WHERE (" + _lineItemConfig.FileNameColumn + " = @value);",
                connection);
            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("value", newFilename, connection);
                cmd.Parameters.Add(parameter);
                IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
            }
            // With a null table the recognition rows for the file are only deleted.
            if (table == null)
            {
                return;
            }
            insert1 = "Insert into " + _lineItemConfig.RecognitionTableName;
            // Column list: the key column first, then each DbColumnName in config order.
            insert2 = "(" + _lineItemConfig.FileNameColumn + ",";
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            foreach (var column in _lineItemConfig.ConfigColumns)
            {
                insert2 += column.DbColumnName + ",";
            }
            insert2 = insert2.TrimEnd(',') + ")";
            // @value0 holds the key; each config column adds the next index.
            var insertValues = " Values(@value0";
            foreach (var row in table.Rows)
            {
                var values = insertValues;
                var parameterValues = new List<String> { newFilename };
                foreach (var column in _lineItemConfig.ConfigColumns)
                {
                    // A missing cell becomes an empty string.
                    var cell = row[column.ColumnName];

                    String value = "";
                    if (cell != null)
                    {
                        // Cell text longer than 300 characters is cut to 300.
                        value = cell.Text;
                        if (value.Length > 300)
                        {
                            value = value.Substring(0, 300);
                        }
                    }
                    // The same amount normalisation as for completion rows, so values in both
                    // tables can be compared in the database.
                    if (column.InternalName == "Discount" || column.InternalName == "Quantity" ||
                        column.InternalName == "TotalPrice" || column.InternalName == "UnitPrice")
                    {
                        // Text that cannot be parsed as a German-culture amount becomes an empty
                        // string.
                        var amount = value.ConvertAmount(new CultureInfo(1031));
                        if (amount.HasValue)
                        {
                            value = amount.Value.ToString(new CultureInfo(1031));
                        }
                        else
                        {
                            value = "";
                        }
                        value = value.Replace(".", "");
                        value = value.Replace(",", ".");
                    }

                    values += ",@value" + parameterValues.Count;
                    parameterValues.Add(value);
                }
                // One parameterized INSERT is run per recognition row.
                sql = Database.AdjustSqlCommandForOracle(insert1 + insert2 + values + ");", connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, connection))
                {
                    for (int i = 0; i < parameterValues.Count; i++)
                    {
                        cmd.Parameters.Add(Database.GetDbParameter("value" + i, parameterValues[i], connection));
                    }
                    // Each row is written on its own; a failure leaves earlier rows in place.
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
        }

        /// <summary>
        /// Runs the qs for folder.
        /// </summary>
        /// <param name="direcotry">The direcotry.</param>
        public void RunQsForFolder(string direcotry)
        {
            // Only .pdf files directly in the folder are checked; subfolders are not searched. The
            // folder is also passed on as the QS directory for annotation.
            RunQsForFiles(Directory.GetFiles(direcotry, "*.pdf"), direcotry);
        }

        /// <summary>
        /// Runs the qs for input folder.
        /// </summary>
        public void RunQsForInputFolder()
        {
            // Needs a config with InputDir set, because the property is read without a null check.
            RunQsForFolder(LineItemConfig.InputDir);
        }


        /// <summary>
        /// Same table names and key column as CreateCeGoldenFileConfig, but with five columns that
        /// include UnitPrice and leave out BookingCode.
        /// </summary>
        public void CreateCeConfig()
        {
            if (_lineItemConfig == null)
            {
                _lineItemConfig = new LineItemConfig();
            }
            // Any columns set earlier are replaced by this list.
            _lineItemConfig.ConfigColumns = new List<Column>();
            _lineItemConfig.TableName = "tCompResultsPos";
            _lineItemConfig.RecognitionTableName = "tRecResultsPos";
            _lineItemConfig.FileNameColumn = "refMessageEID";

            // Column order here sets the INSERT column order.
            var column = new Column
            {
                ColumnName = "ArticleNumber",
                DbColumnName = "PartNumber",
                InternalName = "ArticleNo"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "Quantity",
                DbColumnName = "Quantity",
                InternalName = "Quantity"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "UnitPrice",
                DbColumnName = "UnitPrice",
                InternalName = "UnitPrice"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "Discount",
                DbColumnName = "Discount",
                InternalName = "Discount"
            };
            _lineItemConfig.ConfigColumns.Add(column);
            column = new Column
            {
                ColumnName = "TotalPrice",
                DbColumnName = "TotalPrice",
                InternalName = "TotalPrice"
            };
            _lineItemConfig.ConfigColumns.Add(column);

        }

        /// <summary>
        /// Sets eight columns with the two-argument Column constructor. The table names and key
        /// column are set to the literal values below.
        /// </summary>
        public void CreateVMFConfig()
        {
            if (_lineItemConfig == null)
            {
                _lineItemConfig = new LineItemConfig();
            }
            // Earlier columns are dropped, and other config settings are kept.
            _lineItemConfig.ConfigColumns = new List<Column>();
            _lineItemConfig.TableName = "UN_SET";
            _lineItemConfig.RecognitionTableName = "UN_SET";
            _lineItemConfig.FileNameColumn = "UN_SET";

            _lineItemConfig.ConfigColumns.Add(new Column("ArticleNo", "ArticleNo"));
            _lineItemConfig.ConfigColumns.Add(new Column("Description", "Description"));
            _lineItemConfig.ConfigColumns.Add(new Column("Quantity", "Quantity"));
            _lineItemConfig.ConfigColumns.Add(new Column("UnitPrice", "UnitPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("TotalPrice", "TotalPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("Discount", "Discount"));
            _lineItemConfig.ConfigColumns.Add(new Column("BC", "BookingCode"));
            _lineItemConfig.ConfigColumns.Add(new Column("IsWage", "IsWage"));
        }
        /// <summary>
        /// Sets twelve columns with the two-argument constructor. Table name and recognition table
        /// name are the same value.
        /// </summary>
        public void CreateMaintenanceConfig()
        {
            if (_lineItemConfig == null)
            {
                _lineItemConfig = new LineItemConfig();
            }
            // A fresh list, so only these entries apply after the call.
            _lineItemConfig.ConfigColumns = new List<Column>();
            _lineItemConfig.TableName = "Invoice Line Items";
            _lineItemConfig.RecognitionTableName = "Invoice Line Items";
            _lineItemConfig.FileNameColumn = "UN_SET";

            _lineItemConfig.ConfigColumns.Add(new Column("Artikelnummer", "ArticleNo"));
            _lineItemConfig.ConfigColumns.Add(new Column("Beschreibung", "Description"));
            _lineItemConfig.ConfigColumns.Add(new Column("Quantity", "Quantity"));
            _lineItemConfig.ConfigColumns.Add(new Column("UnitPrice", "UnitPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("TotalPrice", "TotalPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("Discount", "Discount"));
            _lineItemConfig.ConfigColumns.Add(new Column("TaxRate", "TaxRate"));
            _lineItemConfig.ConfigColumns.Add(new Column("Unit", "Unit"));
            _lineItemConfig.ConfigColumns.Add(new Column("BC-Kategorie", "BookingCode"));
            _lineItemConfig.ConfigColumns.Add(new Column("Discount", "Discount"));
            _lineItemConfig.ConfigColumns.Add(new Column("RabattProzent", "DiscountRate"));
            _lineItemConfig.ConfigColumns.Add(new Column("Category", "Category"));
        }
        /// <summary>
        /// Sets six columns with the two-argument constructor, using the same table names and key
        /// column as CreateMaintenanceConfig.
        /// </summary>
        public void CreateGlasConfig()
        {
            if (_lineItemConfig == null)
            {
                _lineItemConfig = new LineItemConfig();
            }
            // Replaces any earlier column list; the connection and other settings in the config
            // stay as they were.
            _lineItemConfig.ConfigColumns = new List<Column>();
            _lineItemConfig.TableName = "Invoice Line Items";
            _lineItemConfig.RecognitionTableName = "Invoice Line Items";
            _lineItemConfig.FileNameColumn = "UN_SET";

            _lineItemConfig.ConfigColumns.Add(new Column("Artikelnummer", "ArticleNo"));
            _lineItemConfig.ConfigColumns.Add(new Column("Anzahl", "Quantity"));
            _lineItemConfig.ConfigColumns.Add(new Column("Einzelpreis", "UnitPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("Gesamtpreis", "TotalPrice"));
            _lineItemConfig.ConfigColumns.Add(new Column("Rabatt", "Discount"));
            _lineItemConfig.ConfigColumns.Add(new Column("Kategorie", "BookingCode"));
        }

    }
}
