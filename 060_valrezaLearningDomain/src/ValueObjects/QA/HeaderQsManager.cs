/*
 * Runs header quality checks that compare stored completion values with recognition values for
 * each document, writes recognition and completion rows to configured tables, and builds supplier
 * and field hit-rate statistics from those tables. The RunQs methods first call
 * HeaderQs.Initialize with this manager, then load both result lists, and hand the field-keyed
 * sets to QsResult.AddResult. Files that reach the lookups raise completeCount, and those without
 * completion also raise noCompletionCount. Inserts, the update and GetDoctypeResult run on the
 * Connection property, while the statistic queries and GetAllSupplierIds use
 * HeaderConfig.Connection.Connection. HeaderConfig supplies the table, column and filter names, so
 * it must be set first.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Supplier;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.QA
{
    /// <summary>
    /// Holds the configuration, the connection and the result sink that all methods share. Its only
    /// other state is the two counters, which nothing in this class resets, so they add up across
    /// runs on the same instance.
    /// </summary>
    public class HeaderQsManager
    {
        /// <summary>
        /// Receives the comparison outcomes. It must be assigned through QsResult before the second
        /// RunQsForFile overload runs, and before the first overload runs on a file that has
        /// completion rows, because both dereference it.
        /// </summary>
        private HeaderQsResult qsResult;
        /// <summary>
        /// Strategy that loads the recognition and completion lists. RunQsForFile calls its
        /// Initialize with this manager before each pair of GetResults calls, so it must be set
        /// before any check runs.
        /// </summary>
        public IHeaderQs HeaderQs { get; set; }
        private HeaderConfig headerConfig;
        /// <summary>
        /// Backing field for Connection, used by the insert, update and GetDoctypeResult commands.
        /// UpdateCompletionTable overwrites it with the opened HeaderConfig connection.
        /// </summary>
        private IDbConnection connection;

        public HeaderQsResult QsResult
        {
            get { return qsResult; }
            set { qsResult = value; }
        }

        public HeaderConfig HeaderConfig
        {
            get { return headerConfig; }
            set { headerConfig = value; }
        }

        /// <summary>
        /// Must be set before InsertRecognitionTable, InsertCompletionTable or GetDoctypeResult,
        /// unless UpdateCompletionTable has already assigned it on this instance.
        /// </summary>
        public IDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// Processes the .tif files of each immediate subdirectory and passes that subdirectory as
        /// the directory argument. Files directly in the given folder and in deeper levels are not
        /// visited. For a root with subfolders A and B, the files of A run with directory A, then
        /// those of B with B.
        /// </summary>
        public void RunQsForFolder(string direcotry)
        {
            string[] subdirs = Directory.GetDirectories(direcotry);
            foreach (string subdir in subdirs)
            {
                RunQsForFiles(Directory.GetFiles(subdir, "*.tif"), subdir);
            }
        }

        /// <summary>
        /// Runs the first RunQsForFile overload on each file in array order and discards its
        /// boolean. Nothing is caught, so an exception in one file stops the remaining ones.
        /// </summary>
        public void RunQsForFiles(string[] files, string directory)
        {
            foreach (string file in files)
            {
                RunQsForFile(file, directory);
            }
        }

        /// <summary>
        /// Loads both result lists for one file, turns them into field-keyed result sets and
        /// compares them. Returns true only if QsResult.CorrectFiles contains the file name after
        /// the comparison. Returns false without touching QsResult when no completion rows exist.
        /// </summary>
        public bool RunQsForFile(string fileName, string directory)
        {
            // A missing HeaderConfig fails here, before HeaderQs is used. HeaderQs must also be
            // set, because the next call dereferences it.
            if (headerConfig == null) throw new Exception("Keine config definiert für die qs.");

            HeaderQs.Initialize(this, fileName, headerConfig);
            // Recognition rows come from RecognitionTable and completion rows from
            // CompletionTable, both for the same file name.
            List<RecognitionResult> recognitionResults = HeaderQs.GetResults(headerConfig.RecognitionTable, fileName, headerConfig, SetType.Recognition);
            List<RecognitionResult> completionResults = HeaderQs.GetResults(headerConfig.CompletionTable, fileName, headerConfig, SetType.Completion);
            // The counter is raised before the completion check, so completeCount also includes
            // files that then return false for missing completion.
            completeCount++;
            if (completionResults == null || completionResults.Count == 0)
            {
                noCompletionCount++;
                return false;
            }

            RecognitionResultSetBase resultSetCompletion = new RecognitionResultSetBase();
            foreach (RecognitionResult result in completionResults)
            {
                resultSetCompletion.Fields.Add(result.FieldName, result);
            }
            RecognitionResultSetBase resultSetRecognition = new RecognitionResultSetBase();
            // A null recognition list becomes an empty set rather than null. CompareResults
            // therefore still runs, and the file is compared against no recognised fields.
            foreach (RecognitionResult result in recognitionResults ?? new List<RecognitionResult>())
            {
                resultSetRecognition.Fields.Add(result.FieldName, result);
            }
            // Passes the stored recognition as the input-time set and null as the production set.
            CompareResults(resultSetCompletion, resultSetRecognition, null, fileName, directory);

            // A null CorrectFiles list makes the file count as not correct.
            if (qsResult.CorrectFiles != null && qsResult.CorrectFiles.Contains(fileName))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Compares the completion against a recognition set supplied by the caller and passes the
        /// stored recognition table rows as the production set. Unlike the first overload, it
        /// records files without completion in QsResult.MissingCompletion.
        /// </summary>
        public bool RunQsForFile(string fileName, string directory, RecognitionResultSetBase resultsRecognitionCurrent)
        {
            if (headerConfig == null) throw new Exception("Keine config definiert für die qs.");

            HeaderQs.Initialize(this, fileName, headerConfig);
            Initialize();

            List<RecognitionResult> recognitionResults = HeaderQs.GetResults(headerConfig.RecognitionTable, fileName, headerConfig, SetType.Recognition);
            List<RecognitionResult> completionResults = HeaderQs.GetResults(headerConfig.CompletionTable, fileName, headerConfig, SetType.Completion);
            completeCount++;
            if (completionResults == null || completionResults.Count == 0)
            {
                noCompletionCount++;
                qsResult.MissingCompletion.Add(fileName);
                return false;
            }

            RecognitionResultSetBase resultSetCompletion = new RecognitionResultSetBase();
            foreach (RecognitionResult result in completionResults)
            {
                resultSetCompletion.Fields.Add(result.FieldName, result);
            }
            // Stays null when the table lookup returned null. The loop below then iterates an
            // empty list, so Fields is never accessed on a null set, and CompareResults receives a
            // null production set.
            RecognitionResultSetBase resultSetRecognition = recognitionResults == null ? null : new RecognitionResultSetBase();
            foreach (RecognitionResult result in recognitionResults ?? new List<RecognitionResult>())
            {
                resultSetRecognition.Fields.Add(result.FieldName, result);
            }
            // If resultsRecognitionCurrent is null, CompareResults returns at once and nothing is
            // recorded. The method then returns false unless an earlier run already put the name
            // into CorrectFiles.
            CompareResults(resultSetCompletion, resultsRecognitionCurrent, resultSetRecognition, fileName, directory);

            if (qsResult.CorrectFiles != null && qsResult.CorrectFiles.Contains(fileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vergleichen der Completion mit der Recognition Statistik
        /// </summary>
        /// <param name="resultsCompletion"></param>
        /// <param name="resultsRecognition">Recognition zum eingabezeitpunkt</param>
        /// <param name="resultsRecognitionProduction">nachträgliche von der F.I. gemachte Recognition</param>
        /// <param name="fileName"></param>
        /// <param name="directory"></param>
        private void CompareResults(RecognitionResultSetBase resultsCompletion, RecognitionResultSetBase resultsRecognition, RecognitionResultSetBase resultsRecognitionProduction, string fileName, string directory)
        {
            // Either missing set means no comparison is recorded. The production set may be null
            // and is passed through unchanged.
            if (resultsCompletion == null || resultsRecognition == null) return;

            qsResult.AddResult(resultsRecognition, resultsCompletion, resultsRecognitionProduction, directory, fileName);
        }

        #region data access rec


        /// <summary>
        /// Replaces the row of one document in tableName. The id is the file name without
        /// extension, so "C:\scan\4711.tif" gives "4711". Rows with that id are deleted, then a new
        /// row is inserted unless results is null, so a null results only removes the row.
        /// </summary>
        public void InsertRecognitionTable(Dictionary<string, RecognitionResult> results, string fileName, string tableName)
        {
            // The table and id column names are concatenated into the SQL; only the id value is
            // bound as a parameter.
            string sql = Database.AdjustSqlCommandForOracle("Delete FROM " + tableName + " WHERE (" + headerConfig.IdColumnName + " =@value);", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("value", Path.GetFileNameWithoutExtension(fileName), connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
            if (results == null) return;

            string command = "Insert into " + tableName;
            // The column list starts with the id and supplier columns, then each relation's
            // column. When ValidSuffix is non-empty, a companion column with the fixed "_Valid"
            // ending follows; ValidSuffix only switches it on. Relations A and B give
            // (Id,Sup,A,A_Valid,B,B_Valid).
            string cols = "(" + headerConfig.IdColumnName + "," + headerConfig.SupplierColumn + ",";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                cols += relation.ColumnName + ",";

                if (!string.IsNullOrEmpty(headerConfig.ValidSuffix))
                    cols += relation.ColumnName + "_Valid,";
            }
            // TrimEnd drops the trailing comma left by the loop before the list is closed.
            cols = cols.TrimEnd(',') + ")";

            // The supplier value comes from the result keyed "SupplierRefId". A missing key or
            // null text stores an empty string.
            string supplierId = "";
            if (results.ContainsKey("SupplierRefId"))
                supplierId = results["SupplierRefId"].Text;

            List<DbParameter> parameters = new List<DbParameter>();
            parameters.Add(Database.GetDbParameter("docid", Path.GetFileNameWithoutExtension(fileName), connection));
            parameters.Add(Database.GetDbParameter("supid", supplierId ?? "", connection));
            // Placeholders follow the column order: @docid, @supid, then @p0, @p1 and so on, one
            // index per value. In the example above A gets @p0, A_Valid @p1, B @p2 and B_Valid
            // @p3.
            string values = " Values(@docid,@supid";
            int index = 0;

            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                // A relation without a matching result still gets a value: empty text and a false
                // validity.
                RecognitionResult res = null;
                if (results.ContainsKey(relation.Fieldname))
                    res = results[relation.Fieldname];

                bool valid = false;
                string text = "";
                if (res != null)
                {
                    text = res.Text;
                    valid = res.Validity.IsSafe();
                }
                // Amounts are parsed with ConvertAmount under culture 1031 and written back in
                // that culture. Then every '.' is removed and every ',' becomes '.', so "1234,56"
                // is stored as "1234.56". Text that cannot be parsed is stored as an empty string.
                if (relation.FieldType == AF.Common.Recognition.FieldType.Amount)
                {
                    decimal? d = text.ConvertAmount(new CultureInfo(1031));
                    if (d != null)
                        text = d.Value.ToString(new CultureInfo(1031));
                    else
                        text = "";
                    text = text.Replace(".", "");
                    text = text.Replace(",", ".");
                }

                values += ",@p" + index;
                parameters.Add(Database.GetDbParameter("p" + index, text ?? "", connection));
                index++;
                if (!string.IsNullOrEmpty(headerConfig.ValidSuffix))
                {
                    values += ",@p" + index;
                    // The validity flag is stored as bool.ToString(), that is "True" or "False".
                    parameters.Add(Database.GetDbParameter("p" + index, valid.ToString(), connection));
                    index++;
                }

            }

            // Parameters are added in list order, which matches the @docid, @supid, @p0 and later
            // placeholders.
            sql = Database.AdjustSqlCommandForOracle(command + cols + values + ");", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                foreach (DbParameter p in parameters)
                    cmd.Parameters.Add(p);
                cmd.ExecuteNonQueryWithRetry();
            }
        }


        /// <summary>
        /// Same delete-then-insert as the dictionary overload, but always on
        /// HeaderConfig.RecognitionTable. It reads fields through resultSet.GetResult, wraps column
        /// names in square brackets and writes no supplier column.
        /// </summary>
        public void InsertRecognitionTable(RecognitionResultSetBase resultSet, string fileName)
        {
            string sql = Database.AdjustSqlCommandForOracle("Delete FROM " + headerConfig.RecognitionTable + " WHERE (" + headerConfig.IdColumnName + " =@value);", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("value", Path.GetFileNameWithoutExtension(fileName), connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
            if (resultSet == null) return;

            string command = "Insert into " + headerConfig.RecognitionTable;
            string cols = "(" + headerConfig.IdColumnName + ",";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                // Square brackets allow column names with spaces. With ValidSuffix set, column A
                // yields [A],[A_Valid].
                cols += "[" + relation.ColumnName + "],";

                if (!string.IsNullOrEmpty(headerConfig.ValidSuffix))
                    cols += "[" + relation.ColumnName + "_Valid],";
            }
            cols = cols.TrimEnd(',') + ")";

            List<DbParameter> parameters = new List<DbParameter>();
            parameters.Add(Database.GetDbParameter("docid", Path.GetFileNameWithoutExtension(fileName), connection));
            // @docid is followed directly by @p0 because there is no supplier placeholder in this
            // variant.
            string values = " Values(@docid";
            int index = 0;

            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                RecognitionResult res = resultSet.GetResult(relation.Fieldname);
                bool valid = false;
                string text = "";
                if (res != null)
                {
                    text = res.Text;
                    valid = res.Validity.IsSafe();
                }
                if (relation.FieldType == AF.Common.Recognition.FieldType.Amount)
                {
                    decimal? d = text.ConvertAmount(new CultureInfo(1031));
                    if (d != null)
                        text = d.Value.ToString(new CultureInfo(1031));
                    else
                        text = "";
                    text = text.Replace(".", "");
                    text = text.Replace(",", ".");
                }

                values += ",@p" + index;
                parameters.Add(Database.GetDbParameter("p" + index, text ?? "", connection));
                index++;
                if (!string.IsNullOrEmpty(headerConfig.ValidSuffix))
                {
                    values += ",@p" + index;
                    parameters.Add(Database.GetDbParameter("p" + index, valid.ToString(), connection));
                    index++;
                }

            }

            // The parameter list and placeholders stay aligned because both are built in the same
            // loop with the same index.
            sql = Database.AdjustSqlCommandForOracle(command + cols + values + ");", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                foreach (DbParameter p in parameters)
                    cmd.Parameters.Add(p);
                cmd.ExecuteNonQueryWithRetry();
            }
        }


        /// <summary>
        /// Updates the existing completion row of the document instead of replacing it. Only fields
        /// that have a result in resultSet are written; the others keep their stored values. A null
        /// resultSet does nothing and does not open the connection.
        /// </summary>
        public void UpdateCompletionTable(RecognitionResultSetBase resultSet, string fileName)
        {
            if (resultSet == null) return;

            // Opens the configured connection and makes it the Connection used by this call and by
            // later insert and lookup calls on this instance.
            headerConfig.Connection.OpenConnection();
            this.connection = headerConfig.Connection.Connection;
            string command = "Update " + headerConfig.CompletionTable + " SET ";
            string sets = "";

            // This loop only builds the SET list. The parameter values are bound in the second
            // loop under the same GetResult check, so both loops pick the same fields.
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                RecognitionResult res = resultSet.GetResult(relation.Fieldname);
                bool valid = false;
                string text = "";
                if (res != null)
                {
                    text = res.Text;
                    valid = res.Validity.IsSafe();

                    if (relation.FieldType == AF.Common.Recognition.FieldType.Amount)
                    {
                        decimal? d = text.ConvertAmount(new CultureInfo(1031));
                        if (d != null)
                            text = d.ToString();
                        else
                            text = "";
                        text = text.Replace(".", "");
                        text = text.Replace(",", ".");
                    }
                    text = text.Replace("'", "''");
                    if (!string.IsNullOrEmpty(sets)) sets += ",";
                    // Each field is bound to a parameter named after its field name with spaces
                    // removed. Field "Net Amount" on column NetAmt gives " NetAmt =@NetAmount".
                    sets += " " + relation.ColumnName + " =@" + relation.Fieldname.Replace(" ", "");
                }
            }

            // The row is selected by the file name without extension, bound as @docid.
            string sql = Database.AdjustSqlCommandForOracle(command + sets + " where "
                                                                                        + headerConfig.IdColumnName + " = @docid", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter idParameter = Database.GetDbParameter("docid", Path.GetFileNameWithoutExtension(fileName), connection);
                cmd.Parameters.Add(idParameter);
                foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
                {
                    RecognitionResult res = resultSet.GetResult(relation.Fieldname);
                    bool valid = false;
                    string text = "";
                    if (res != null)
                    {
                        text = res.Text;
                        valid = res.Validity.IsSafe();
                        if (relation.FieldType == AF.Common.Recognition.FieldType.Amount)
                        {
                            // Amounts are bound as decimals, not as normalised text. Text that
                            // ConvertAmount cannot parse is stored as 0.
                            decimal? d = text.ConvertAmount(new CultureInfo(1031));
                            if (d != null)
                            {
                                DbParameter par = Database.GetDbParameter(relation.Fieldname.Replace(" ", ""), d.Value, connection);
                                cmd.Parameters.Add(par);
                            }
                            else
                            {
                                DbParameter par = Database.GetDbParameter(relation.Fieldname.Replace(" ", ""), 0m, connection);
                                cmd.Parameters.Add(par);
                            }
                        }
                        else if (relation.FieldType == AF.Common.Recognition.FieldType.Date)
                        {
                            // Dates are parsed with Convert.ToDateTime under the current culture.
                            // Text that cannot be parsed throws a FormatException, and the update
                            // does not run.
                            DateTime d = Convert.ToDateTime(text);
                            DbParameter par = Database.GetDbParameter(relation.Fieldname.Replace(" ", ""), d, connection);
                            cmd.Parameters.Add(par);
                        }
                        else
                        {
                            // All other field types are bound as the raw recognised text.
                            DbParameter par = Database.GetDbParameter(relation.Fieldname.Replace(" ", ""), text, connection);
                            cmd.Parameters.Add(par);
                        }
                    }
                }
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Replaces the completion row of the document in HeaderConfig.CompletionTable, using
        /// bracketed field columns and no validity or supplier columns. Amounts get the same text
        /// normalisation as in the recognition inserts. A null resultSet only deletes the row.
        /// </summary>
        public void InsertCompletionTable(RecognitionResultSetBase resultSet, string fileName)
        {
            string sql = Database.AdjustSqlCommandForOracle("Delete FROM " + headerConfig.CompletionTable + " WHERE (" + headerConfig.IdColumnName + " =@value);", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("value", Path.GetFileNameWithoutExtension(fileName), connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
            if (resultSet == null) return;

            string command = "Insert into " + headerConfig.CompletionTable;
            string cols = "(" + headerConfig.IdColumnName + ",";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                cols += "[" + relation.ColumnName + "],";
            }
            cols = cols.TrimEnd(',') + ")";

            List<DbParameter> parameters = new List<DbParameter>();
            parameters.Add(Database.GetDbParameter("docid", Path.GetFileNameWithoutExtension(fileName), connection));
            string values = " Values(@docid";
            int index = 0;

            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                RecognitionResult res = resultSet.GetResult(relation.Fieldname);
                bool valid = false;
                string text = "";
                if (res != null)
                {
                    text = res.Text;
                    valid = res.Validity.IsSafe();
                }
                if (relation.FieldType == AF.Common.Recognition.FieldType.Amount)
                {
                    decimal? d = text.ConvertAmount(new CultureInfo(1031));
                    if (d != null)
                        text = d.Value.ToString(new CultureInfo(1031));
                    else
                        text = "";
                    text = text.Replace(".", "");
                    text = text.Replace(",", ".");
                }
                // With relations A and B the statement ends in "Values(@docid,@p0,@p1);", one
                // placeholder per relation.
                values += ",@p" + index;
                parameters.Add(Database.GetDbParameter("p" + index, text ?? "", connection));
                index++;
            }

            sql = Database.AdjustSqlCommandForOracle(command + cols + values + ");", connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                foreach (DbParameter p in parameters)
                    cmd.Parameters.Add(p);
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Reads one column of one document and wraps it as an input-screen result with
        /// CompletionText set. Unlike the insert methods, filename is bound as given and not
        /// stripped of its extension, so it must already match the stored id.
        /// </summary>
        public RecognitionResult GetDoctypeResult(string tablename, string filename, string fieldname)
        {
            if (string.IsNullOrEmpty(tablename)) throw new ArgumentNullException(nameof(tablename));
            if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException(nameof(filename));
            if (string.IsNullOrEmpty(fieldname)) throw new ArgumentNullException(nameof(fieldname));

            RecognitionResult result = null;

            string sql = "SELECT " + fieldname + " FROM " + tablename + " WHERE " + headerConfig.IdColumnName + "=@docid";
            // When CheckOutColumn is configured, only rows where that column equals 1 are read.
            if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
                sql += (" AND " + headerConfig.CheckOutColumn + "=1");
            sql += ";";
            sql = Database.AdjustSqlCommandForOracle(sql, connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, connection))
            {
                DbParameter parameter = Database.GetDbParameter("docid", filename, connection);
                cmd.Parameters.Add(parameter);

                Object obj = cmd.ExecuteScalarWithRetry();
                // Both a missing row and a NULL value lead to a null return.
                if (obj != null && obj != DBNull.Value)
                {
                    result = new RecognitionResult(RecognitionSource.InputScreen, -1, fieldname, null);
                    result.CompletionText = obj.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Number of files that reached the completion lookup in either RunQsForFile overload on
        /// this instance.
        /// </summary>
        public int completeCount { get; set; }
        /// <summary>
        /// The part of completeCount whose completion list was null or empty.
        /// </summary>
        public int noCompletionCount { get; set; }

        /// <summary>
        /// Lists the distinct supplier values of the completion table. Rows are filtered to
        /// DoctypeValue when DoctypeColumn is set and to checked-out rows when CheckOutColumn is
        /// set. NULL and empty values are skipped.
        /// </summary>
        public List<string> GetAllSupplierIds()
        {
            List<string> result = new List<string>();

            try
            {
                string sql = "SELECT DISTINCT " + headerConfig.SupplierColumn + " FROM " + headerConfig.CompletionTable;

                string where = "";
                if (!string.IsNullOrEmpty(headerConfig.DoctypeColumn))
                {
                    where = headerConfig.DoctypeColumn + "='" + (headerConfig.DoctypeValue ?? "").Replace("'", "''") + "' ";
                }
                if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
                {
                    if (!string.IsNullOrEmpty(where))
                    {
                        where += " and " + headerConfig.CheckOutColumn + "='1' ";
                    }
                    else
                    {
                        where = headerConfig.CheckOutColumn + "='1'";
                    }
                }
                if (!string.IsNullOrEmpty(where))
                {
                    sql += " WHERE " + where;
                }
                sql += ";";
                // Uses HeaderConfig.Connection.Connection, not the Connection property.
                sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection.Connection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object obj = reader[headerConfig.SupplierColumn];
                            string id = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;
                            if (!string.IsNullOrEmpty(id)) result.Add(id);
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Die Methode berechnet die Prozentzahlen der Supplierzuordnung anhand der Lernstatistik.
        /// </summary>
        /// <param name="supplierStatisticId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="routedSuppliers">weitere Suppliers die als roueted gezählt werden</param>
        /// <returns></returns>
        public decimal CalculateSupplierPercent(string supplierStatisticId, DateTime startDate, DateTime endDate, List<string> routedSuppliers)
        {
            // Joins completion and recognition rows by id for the completion supplier
            // supplierStatisticId. anzahl counts the joined rows; kreditoren_korrekt counts rows
            // whose recognised supplier equals the completed one or is in routedSuppliers. The
            // result is corr / count * 100, so 10 rows with 7 matches and 1 routed row give 80.
            // routedSuppliers must not be null, and no matching rows return 0.
            if (string.IsNullOrEmpty(supplierStatisticId)) throw new ArgumentNullException(nameof(supplierStatisticId));

            SupplierStatisticResult statResult = null;

            string select = "SELECT c." + headerConfig.SupplierColumn + ",COUNT(*) as anzahl,";
            string validSuffix = headerConfig.ValidSuffix;
            string when = "SUM(CASE WHEN ";
            string then = " THEN 1 ELSE 0 END) AS ";
            string corrects = null;
            if (routedSuppliers.Count == 0)
            {
                corrects = when + "c." + headerConfig.SupplierColumn + "=r." + headerConfig.SupplierColumn + " " + then + "kreditoren_korrekt";
            }
            else
            {
                corrects = when + "c." + headerConfig.SupplierColumn + "=r." + headerConfig.SupplierColumn + " ";
                foreach(var routedsup in routedSuppliers)
                {
                    // Each routed supplier adds an OR on the recognised supplier, quoted with
                    // doubled apostrophes. The CASE yields 1 per row, so a row counts once even
                    // when several conditions hold.
                    corrects +="OR r." + headerConfig.SupplierColumn + "='" +  (routedsup ?? "").Replace("'", "''") + "' ";
                }
                corrects +=  then + "kreditoren_korrekt";
            }


            // Both tables are read WITH (NOLOCK), so rows written at the same time can be included
            // in the counts.
            string from = " FROM " + headerConfig.CompletionTable + " c with (NOLOCK)";
            string from2 = ", " + headerConfig.RecognitionTable + " r with (NOLOCK)";
            // The tables are joined on the id column, and the completion supplier is bound as
            // @supid.
            string where = " where c." + headerConfig.IdColumnName + "=r. " + headerConfig.IdColumnName + " and c." + headerConfig.SupplierColumn + "=@supid";
            if (!string.IsNullOrEmpty(headerConfig.DateColumn))
            {
                where += (" AND (c." + headerConfig.DateColumn + ">=@mindate AND c." + headerConfig.DateColumn + "<=@maxdate)");
            }
            if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
            {
                where += (" and c." + headerConfig.CheckOutColumn + " = '1'");
            }
            if (!string.IsNullOrEmpty(headerConfig.DoctypeColumn))
            {
                where += (" AND c." + headerConfig.DoctypeColumn + "='" + (headerConfig.DoctypeValue ?? "").Replace("'", "''") + "' ");
            }
            string group = " GROUP BY c." + headerConfig.SupplierColumn;
            string order = " ORDER BY anzahl desc";
            string sql = select + corrects + from + from2 + where + group + order;

            sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection.Connection))
            {
                DbParameter parameter = Database.GetDbParameter("supid", supplierStatisticId, headerConfig.Connection.Connection);
                cmd.Parameters.Add(parameter);

                parameter = Database.GetDbParameter("mindate", startDate, headerConfig.Connection.Connection);
                cmd.Parameters.Add(parameter);

                parameter = Database.GetDbParameter("maxdate", endDate, headerConfig.Connection.Connection);
                cmd.Parameters.Add(parameter);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    // Grouping is by the completion supplier, which @supid fixes, so at most one
                    // row comes back.
                    if (reader.Read())
                    {
                        // Any returned group has a count of at least 1. kreditoren_korrekt is 0
                        // when nothing matches, which gives a percentage of 0.
                        int corr = int.Parse(reader["kreditoren_korrekt"].ToString());
                        int count = int.Parse(reader["anzahl"].ToString());
                        return ((decimal)corr / (decimal)count) * 100;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Builds statistics for one completion supplier. Besides the supplier hit rate, it counts
        /// per relation the rows where the completion and recognition columns agree; with
        /// ValidSuffix, the suffixed recognition column must also equal 1. It also counts
        /// komplett_valide, the rows where all of these hold. Returns null when no rows match.
        /// </summary>
        public SupplierStatisticResult BuildSupplierStatisticResult(string supplierStatisticId, DateTime startDate, DateTime endDate)
        {
            if (string.IsNullOrEmpty(supplierStatisticId)) throw new ArgumentNullException(nameof(supplierStatisticId));

            SupplierStatisticResult statResult = null;

            string select = "SELECT c." + headerConfig.SupplierColumn + ",COUNT(*) as anzahl,";
            string validSuffix = headerConfig.ValidSuffix;
            string fieldIds = "";
            string when = "SUM(CASE WHEN ";
            string then = " THEN 1 ELSE 0 END) AS ";

            string fieldValids = "";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                // For relations A and B with ValidSuffix "_V", the select gets SUM(CASE WHEN
                // c.A=r.A AND r.A_V=1 THEN 1 ELSE 0 END) AS A, the same for B, and one SUM joining
                // both conditions with AND, named komplett_valide.
                string field = "c." + relation.ColumnName + "=r." + relation.ColumnName + " ";
                if (!string.IsNullOrEmpty(validSuffix))
                {
                    field += " AND r." + relation.ColumnName + validSuffix + "=1";
                }
                if (!string.IsNullOrEmpty(fieldIds)) fieldIds += ",";
                fieldIds += when + field + then + relation.ColumnName;

                if (!string.IsNullOrEmpty(fieldValids)) fieldValids += " AND ";
                fieldValids += field;
            }
            fieldValids = when + fieldValids + then + "komplett_valide";
            string corrects = null;
            corrects = when + "c." + headerConfig.SupplierColumn + "=r." + headerConfig.SupplierColumn + " " + then + "kreditoren_korrekt";


            string from = " FROM " + headerConfig.CompletionTable + " c with (NOLOCK)";
            string from2 = ", " + headerConfig.RecognitionTable + " r with (NOLOCK)";
            string where = " where c." + headerConfig.IdColumnName + "=r. " + headerConfig.IdColumnName + " and c." + headerConfig.SupplierColumn + "=@supid";
            if (!string.IsNullOrEmpty(headerConfig.DateColumn))
            {
                where += (" AND (c." + headerConfig.DateColumn + ">=@mindate AND c." + headerConfig.DateColumn + "<=@maxdate)");
            }
            if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
            {
                where += (" and c." + headerConfig.CheckOutColumn + " = '1'");
            }
            if (!string.IsNullOrEmpty(headerConfig.DoctypeColumn))
            {
                where += (" AND (c." + headerConfig.DoctypeColumn + "='" + (headerConfig.DoctypeValue ?? "").Replace("'", "''") + "') ");
            }
            string group = " GROUP BY c." + headerConfig.SupplierColumn;
            string order = " ORDER BY anzahl desc";
            string sql = select + fieldIds + "," + fieldValids + "," + corrects + from + from2 + where + group + order;

            sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection.Connection))
            {
                DbParameter parameter = Database.GetDbParameter("supid", supplierStatisticId, headerConfig.Connection.Connection);
                cmd.Parameters.Add(parameter);
                // The date parameters are bound only when the date condition was added to the SQL.
                if (!string.IsNullOrEmpty(headerConfig.DateColumn))
                {
                    parameter = Database.GetDbParameter("mindate", startDate, headerConfig.Connection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("maxdate", endDate, headerConfig.Connection.Connection);
                    cmd.Parameters.Add(parameter);
                }
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    if (reader.Read())
                    {
                        //Überprüfen ob der Zeitraum ausreicht, falls nein kann der Zeitraum nicht gesetzt werden.
                        DateTime compTime = new DateTime(1753, 1, 1);
                        statResult = new SupplierStatisticResult();
                        string supId = reader[headerConfig.SupplierColumn].ToString();
                        int corr = int.Parse(reader["kreditoren_korrekt"].ToString());
                        int count = int.Parse(reader["anzahl"].ToString());
                        int valids = int.Parse(reader["komplett_valide"].ToString());
                        statResult.SupplierPercent = ((decimal)corr / (decimal)count) * 100;
                        // FileCount and the field percentages are filled only when startDate is
                        // after the compTime cut-off. For an earlier start only SupplierPercent is
                        // set, and FieldStatisticResults stays as created.
                        if (startDate > compTime)
                        {
                            statResult.FileCount = count;
                            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
                            {
                                FieldStatisticResult fResult = new FieldStatisticResult();
                                // Reader columns are looked up by the column name without square
                                // brackets. "[Net Amount]" becomes "Net Amount", the name that the
                                // bracketed SELECT alias produces.
                                string fId = relation.ColumnName.Replace("[", "");
                                fId = fId.Replace("]", "");
                                int piid = int.Parse(reader[fId].ToString());
                                // Math.Round rounds halves to even by default: 5 of 8 rows gives
                                // 62.5, rounded to 62, while 7 of 8 gives 87.5, rounded to 88.
                                // SupplierPercent is not rounded.
                                fResult.Percent = Math.Round(((decimal)piid / (decimal)count) * 100);
                                statResult.FieldStatisticResults.Add(relation.Fieldname, fResult);
                            }

                        }
                    }
                }
            }
            return statResult;
        }
        /// <summary>
        /// Builds per-supplier statistics for all completion rows that have a supplier. When the
        /// range covers everything, meaning a start at or before the cut-off and an end at
        /// DateTime.MaxValue, it delegates to the parameterless overload, which fills no field
        /// percentages.
        /// </summary>
        public Dictionary<string, SupplierStatisticResult> BuildSupplierStatisticResults(DateTime startDate, DateTime endDate)
        {
            if (startDate <= new DateTime(1753, 1, 1) && endDate >= DateTime.MaxValue)
                return BuildSupplierStatisticResults();
            Dictionary<string, SupplierStatisticResult> statResults = new Dictionary<string, SupplierStatisticResult>();

            string select = "SELECT c." + headerConfig.SupplierColumn + ",COUNT(*) as anzahl,";
            string validSuffix = headerConfig.ValidSuffix;
            string fieldIds = "";
            string when = "SUM(CASE WHEN ";
            string then = " THEN 1 ELSE 0 END) AS ";

            string fieldValids = "";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                string field = "c." + relation.ColumnName + "=r." + relation.ColumnName + " ";
                if (!string.IsNullOrEmpty(validSuffix))
                {
                    field += " AND r." + relation.ColumnName + validSuffix + "=1";
                }
                if (!string.IsNullOrEmpty(fieldIds)) fieldIds += ",";
                fieldIds += when + field + then + relation.ColumnName;

                if (!string.IsNullOrEmpty(fieldValids)) fieldValids += " AND ";
                fieldValids += field;
            }
            fieldValids = when + fieldValids + then + "komplett_valide";
            string corrects = null;
            corrects = when + "c." + headerConfig.SupplierColumn + "=r." + headerConfig.SupplierColumn + " " + then + "kreditoren_korrekt";


            string from = " FROM " + headerConfig.CompletionTable + " c with (NOLOCK)";
            string from2 = ", " + headerConfig.RecognitionTable + " r with (NOLOCK)";
            // IS NOT NULL replaces the single-supplier filter, so one row per supplier comes back,
            // ordered by descending row count.
            string where = " where c." + headerConfig.IdColumnName + "=r. " + headerConfig.IdColumnName + " and c." + headerConfig.SupplierColumn + " IS NOT NULL ";
            if (!string.IsNullOrEmpty(headerConfig.DateColumn))
            {
                where += (" AND (c." + headerConfig.DateColumn + ">=@mindate AND c." + headerConfig.DateColumn + "<=@maxdate)");
            }
            if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
            {
                where += (" and c." + headerConfig.CheckOutColumn + " = '1'");
            }
            if (!string.IsNullOrEmpty(headerConfig.DoctypeColumn))
            {
                where += (" AND (c." + headerConfig.DoctypeColumn + "='" + (headerConfig.DoctypeValue ?? "").Replace("'", "''") + "') ");
            }
            string group = " GROUP BY c." + headerConfig.SupplierColumn;
            string order = " ORDER BY anzahl desc";
            string sql = select + fieldIds + "," + fieldValids + "," + corrects + from + from2 + where + group + order;

            sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection.Connection))
            {
                if (!string.IsNullOrEmpty(headerConfig.DateColumn))
                {
                    DbParameter parameter = Database.GetDbParameter("mindate", startDate, headerConfig.Connection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("maxdate", endDate, headerConfig.Connection.Connection);
                    cmd.Parameters.Add(parameter);
                }
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // Entries are keyed by the supplier value as text, one per grouped
                        // supplier, and are added in the query's order.
                        string supId = reader[headerConfig.SupplierColumn].ToString();
                        SupplierStatisticResult statResult = new SupplierStatisticResult();
                        statResults.Add(supId, statResult);

                        int count = int.Parse(reader["anzahl"].ToString());
                        int valids = int.Parse(reader["komplett_valide"].ToString());
                        int corr = int.Parse(reader["kreditoren_korrekt"].ToString());
                        statResult.SupplierPercent = ((decimal)corr / (decimal)count) * 100;
                        statResult.FileCount = count;
                        foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
                        {
                            FieldStatisticResult fResult = new FieldStatisticResult();
                            string fId = relation.ColumnName.Replace("[", "");
                            fId = fId.Replace("]", "");
                            // The field percentage is the share of the supplier's rows where that
                            // field matched. 3 of 4 rows gives 75.
                            int pi = int.Parse(reader[fId].ToString());
                            fResult.Percent = Math.Round(((decimal)pi / (decimal)count) * 100);
                            statResult.FieldStatisticResults.Add(relation.Fieldname, fResult);
                        }

                    }
                }
            }
            return statResults;
        }

        /// <summary>
        /// Variant without a date filter that fills only SupplierPercent and FileCount per
        /// supplier. The field sums are still selected but are not read into the result.
        /// </summary>
        public Dictionary<string, SupplierStatisticResult> BuildSupplierStatisticResults()
        {
            Dictionary<string, SupplierStatisticResult> statResults = new Dictionary<string, SupplierStatisticResult>();

            string select = "SELECT c." + headerConfig.SupplierColumn + ",COUNT(*) as anzahl,";
            string validSuffix = headerConfig.ValidSuffix;
            string fieldIds = "";
            string when = "SUM(CASE WHEN ";
            string then = " THEN 1 ELSE 0 END) AS ";

            string fieldValids = "";
            foreach (ColumnFieldRelation relation in headerConfig.ColumnFieldRelations)
            {
                // Column names that contain a space are bracketed, so Net Amount becomes c.[Net
                // Amount]=r.[Net Amount]. Names without a space are used as they are.
                string field = "c." + (relation.ColumnName.Contains(' ') ? "[" : "") + relation.ColumnName + (relation.ColumnName.Contains(' ') ? "]" : "")
                    + "=r." + (relation.ColumnName.Contains(' ') ? "[" : "") + relation.ColumnName + (relation.ColumnName.Contains(' ') ? "]" : "") + " ";
                if (!string.IsNullOrEmpty(validSuffix))
                {
                    field += " AND r." + (relation.ColumnName.Contains(' ') ? "[" : "") + relation.ColumnName + (relation.ColumnName.Contains(' ') ? "]" : "") + validSuffix + "=1";
                }
                if (!string.IsNullOrEmpty(fieldIds)) fieldIds += ",";
                fieldIds += when + field + then + (relation.ColumnName.Contains(' ') ? "[" : "") + relation.ColumnName + (relation.ColumnName.Contains(' ') ? "]" : "");

                if (!string.IsNullOrEmpty(fieldValids)) fieldValids += " AND ";
                fieldValids += field;
            }
            fieldValids = when + fieldValids + then + "komplett_valide";
            string corrects = null;
            corrects = when + "c." + headerConfig.SupplierColumn + "=r." + headerConfig.SupplierColumn + " " + then + "kreditoren_korrekt";


            string from = " FROM " + headerConfig.CompletionTable + " c with (NOLOCK)";
            string from2 = ", " + headerConfig.RecognitionTable + " r with (NOLOCK)";
            string where = " where c." + headerConfig.IdColumnName + "=r. " + headerConfig.IdColumnName + " and c." + headerConfig.SupplierColumn + " IS NOT NULL ";
            if (!string.IsNullOrEmpty(headerConfig.CheckOutColumn))
            {
                where += (" and c." + headerConfig.CheckOutColumn + " = '1'");
            }
            if (!string.IsNullOrEmpty(headerConfig.DoctypeColumn))
            {
                where += (" AND c." + headerConfig.DoctypeColumn + "='" + (headerConfig.DoctypeValue ?? "").Replace("'", "''") + "' ");
            }
            string group = " GROUP BY c." + headerConfig.SupplierColumn;
            string order = " ORDER BY anzahl desc";
            string sql = select + fieldIds + "," + fieldValids + "," + corrects + from + from2 + where + group + order;

            sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        string supId = reader[headerConfig.SupplierColumn].ToString();
                        SupplierStatisticResult statResult = new SupplierStatisticResult();
                        statResults.Add(supId, statResult);

                        int count = int.Parse(reader["anzahl"].ToString());
                        int corr = int.Parse(reader["kreditoren_korrekt"].ToString());
                        // For 4 rows with 3 matching suppliers, SupplierPercent is 75; the value
                        // is not rounded.
                        statResult.SupplierPercent = ((decimal)corr / (decimal)count) * 100;
                        statResult.FileCount = count;
                    }
                }
            }
            return statResults;
        }


        #endregion
    }
}
