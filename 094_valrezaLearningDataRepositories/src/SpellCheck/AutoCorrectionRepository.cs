/*
 * Reads and writes three tables used for automatic text correction. AutoCorrectionDictionary and
 * RepalcementDictionary both hold Id, Word and CorrectTo rows, and AutoCorrectionConfig holds one
 * set of boolean switches. Each method that builds SQL follows the same path: write SQL Server
 * style text, pass it through Database.AdjustSqlCommandForOracle for the current connection, bind
 * any parameters made by Database.GetDbParameter for that connection, and run it through the
 * command helpers. Rows from either dictionary are turned into AutoCorrectionEntry objects by the
 * shared GetWordCorrections(IDataReader) mapper. Write methods log an exception and rethrow it,
 * while the read methods have no handler of their own.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories.SpellCheck
{
    /// <summary>
    /// One repository serves both dictionary tables and the config table; the word-correction and
    /// replacement methods differ only in the table name they put into their SQL.
    /// </summary>
    public class AutoCorrectionRepository : RepositoryBase, IAutoCorrectionRepository
    {
        /// <summary>
        /// A single static logger is shared by all instances; it records every exception caught by
        /// the write methods before that exception is rethrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutoCorrectionRepository));

        /// <summary>
        /// The unit of work goes to RepositoryBase, and every query here is built on the
        /// DBConnection and its underlying Connection, which that base exposes.
        /// </summary>
        public AutoCorrectionRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        #region words corrections

        /// <summary>
        /// Adds one row to AutoCorrectionDictionary and returns the new Id; both strings must be
        /// non-null and non-empty, or ArgumentNullException is thrown before any SQL runs.
        /// </summary>
        public int InsertWordCorrection(string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            if (string.IsNullOrEmpty(correctTo))
                throw new ArgumentNullException("correctTo");

            // The trailing SELECT scope_Identity() makes the batch return the identity of the row
            // just inserted, which the scalar path below reads as the result.
            string sqlCommand = "INSERT INTO AutoCorrectionDictionary(Word,CorrectTo,LastChangeOn)VALUES (@word,@correctTo,@lastChangeOn);SELECT scope_Identity();";

            // The SQL is rewritten for the connection before any parameters are attached, so the
            // parameter names used below must match the adjusted text.
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                object v = null;
                DbParameter parameter = null;
                int insertedId = 0;

                // The command is disposed when the block ends, whichever branch produced the id,
                // including when an exception leaves the block.
                using (IDbCommand command = Statics.GetCommand(sqlCommand, this.DBConnection))
                {
                    v = word;
                    parameter = Database.GetDbParameter("word", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = correctTo;
                    parameter = Database.GetDbParameter("correctTo", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // LastChangeOn is stamped with local time from DateTime.Now, not UTC, so rows
                    // written from machines in different time zones are not directly comparable.
                    parameter = Database.GetDbParameter("lastChangeOn", System.DateTime.Now, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // The helper may return an output parameter for this connection; whether it
                    // does decides which of the two ways of reading the new id is taken.
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);

                    // With an output parameter, the statement runs as a non-query and the id is
                    // read from that parameter afterwards; without one, ExecuteScalarWithRetry
                    // returns the first column of the SELECT scope_Identity() result, and
                    // Convert.ToInt32 turns the numeric value it returns into an int.
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQueryWithRetry();
                        insertedId = Convert.ToInt32(parameter.Value);
                    }
                    else
                        insertedId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                }


                return insertedId;

            }
            catch (Exception exc)
            {
                // The exception is logged here and rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Overwrites Word, CorrectTo and LastChangeOn of the row with the given Id. An Id that
        /// matches no row runs without error, because the affected row count is not checked.
        /// </summary>
        public void UpdateWordCorrection(int id, string word, string correctTo)
        {
            // Ids of zero or below are rejected with ArgumentNullException naming "id"; callers
            // catching by exception type must expect that type here.
            if (id <= 0)
                throw new ArgumentNullException("id");

            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            if (string.IsNullOrEmpty(correctTo))
                throw new ArgumentNullException("correctTo");

            string sqlCommand = "UPDATE AutoCorrectionDictionary SET Word=@word,CorrectTo=@correctTo,LastChangeOn=@lastChangeOn WHERE Id=@id;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                DbParameter parameter = null;
                object v = null;
                using (IDbCommand command = Statics.GetCommand(sqlCommand, this.DBConnection))
                {
                    // Parameters are bound by name, so adding id before the SET values does not
                    // have to follow the order in which they appear in the SQL text.
                    parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = word;
                    parameter = Database.GetDbParameter("word", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = correctTo;
                    parameter = Database.GetDbParameter("correctTo", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("lastChangeOn", System.DateTime.Now, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry();
                }

            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Removes the AutoCorrectionDictionary row with the given Id; a missing Id deletes nothing
        /// and raises no error.
        /// </summary>
        public void DeleteWordCorrection(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");


            string sqlCommand = "DELETE FROM AutoCorrectionDictionary WHERE Id=@id;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sqlCommand, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);

                    command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Loads the whole AutoCorrectionDictionary table and hands the reader to the shared
        /// mapper, so the list comes back sorted and empty, never null, when the table has no rows.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordCorrections()
        {
            List<AutoCorrectionEntry> wordCorrections = null;
            string sqlCommand = "SELECT * FROM AutoCorrectionDictionary;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    // The mapper consumes the reader fully while it is still open; the using
                    // blocks then close the reader and the command in that order.
                    wordCorrections = GetWordCorrections(reader);
                }
            }

            return wordCorrections;
        }

        /// <summary>
        /// Maps every remaining row of an already-executed reader into an AutoCorrectionEntry. It
        /// is also used for RepalcementDictionary results, so any table passed in must have Id,
        /// Word and CorrectTo columns.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordCorrections(IDataReader reader)
        {

            List<AutoCorrectionEntry> wordCorrections = new List<AutoCorrectionEntry>();
            // These starting values are never used, because each row assigns all three fields
            // before an entry is built.
            int id = -5;
            string word = "";
            string correctTo = "";

            while (reader.Read())
            {
                // Columns are read by name, so the SELECT * column order does not matter, but a
                // column missing from the row would throw.
                object idRaw = (reader as IDataRecord)["Id"];
                // A NULL Id becomes -1, which callers can tell apart from real Ids because the
                // other methods reject any Id below 1.
                id = (idRaw != null && idRaw != DBNull.Value) ? Convert.ToInt32(idRaw) : -1;

                object wordRaw = (reader as IDataRecord)["Word"];
                // Trailing whitespace is trimmed, so a padded value such as "teh   " comes back as
                // "teh"; a NULL column gives null rather than an empty string.
                word = (wordRaw != null && wordRaw != DBNull.Value) ? wordRaw.ToString().TrimEnd() : null;

                object correctToRaw = (reader as IDataRecord)["CorrectTo"];
                correctTo = (correctToRaw != null && correctToRaw != DBNull.Value) ? correctToRaw.ToString().TrimEnd() : null;

                wordCorrections.Add(new AutoCorrectionEntry(id, word, correctTo));
            }

            // The list is sorted with the default comparer for AutoCorrectionEntry, so the order
            // returned depends on how that type compares, not on the database order.
            wordCorrections.Sort();

            return wordCorrections;
        }

        /// <summary>
        /// Returns the AutoCorrectionDictionary entry with the given Id, or null when no row
        /// matches; Ids below 1 throw ArgumentNullException.
        /// </summary>
        public AutoCorrectionEntry GetWordCorrection(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");

            AutoCorrectionEntry wordCorrection = null;

            string word = "";
            string correctTo = "";

            // Only the first row is read; since Id is the lookup key, one row or none is expected.
            string sqlCommand = "SELECT * FROM AutoCorrectionDictionary WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    // When Read returns false, wordCorrection keeps its null value, which is how a
                    // missing Id is reported to the caller.
                    if (reader.Read())
                    {
                        object idRaw = (reader as IDataRecord)["Id"];
                        id = (idRaw != null && idRaw != DBNull.Value) ? Convert.ToInt32(idRaw) : -1;

                        object wordRaw = (reader as IDataRecord)["Word"];
                        word = (wordRaw != null && wordRaw != DBNull.Value) ? wordRaw.ToString().TrimEnd() : null;

                        object correctToRaw = (reader as IDataRecord)["CorrectTo"];
                        correctTo = (correctToRaw != null && correctToRaw != DBNull.Value) ? correctToRaw.ToString().TrimEnd() : null;

                        wordCorrection = new AutoCorrectionEntry(id, word, correctTo);
                    }
                }
            }

            return wordCorrection;
        }

        #endregion

        #region configuration

        /// <summary>
        /// Inserts AutoCorrectionConfig into the database
        /// </summary>
        /// <param name="config"></param>
        /// <returns>the inserted id</returns>
        public int InsertAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            // delete all previous records
            DeleteAutoCorrectionConfig();

            // InsertAutoCorrectionConfig deletes every config row before this insert, so after a
            // successful call the table holds only the row written here. The delete and insert are
            // separate commands, so a failing insert leaves the table empty.
            string sqlCommand = "INSERT INTO AutoCorrectionConfig(AutoCorrectionOn, AutoUseSpellCheck, CorrectShiftLock, WeekDaysUpperCase, CorrectDoubleUpperCase,LastChangeOn)VALUES (@autoCorrectionOn,@autoUseSpellCheck,@correctShiftLock,@weekDaysUpperCase,@correctDoubleUpperCase,@lastChangeOn);SELECT scope_Identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            // Declared outside the try so that the id can be returned after the command block has
            // been disposed.
            int insertedId = 0;

            try
            {
                object v = null;
                DbParameter parameter = null;

                using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Each of the five switches is bound as its own parameter, named after its
                    // column, so adding a switch means adding a column, a VALUES placeholder and a
                    // parameter together.
                    v = config.AutoCorrectionOn;
                    parameter = Database.GetDbParameter("autoCorrectionOn", v, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = config.AutoUseSpellCheck;
                    parameter = Database.GetDbParameter("autoUseSpellCheck", v, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = config.CorrectShiftLock;
                    parameter = Database.GetDbParameter("correctShiftLock", v, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = config.WeekDaysUpperCase;
                    parameter = Database.GetDbParameter("weekDaysUpperCase", v, DBConnection.Connection);
                    command.Parameters.Add(parameter);


                    v = config.CorrectDoubleUpperCase;
                    parameter = Database.GetDbParameter("correctDoubleUpperCase", v, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);

                    // The same two-way id retrieval as in InsertWordCorrection: an output
                    // parameter when the helper supplies one, otherwise the scalar result of
                    // SELECT scope_Identity().
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQueryWithRetry();
                        insertedId = Convert.ToInt32(parameter.Value);
                    }
                    else
                    {
                        insertedId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }
                    
                }

            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }

            // The returned id belongs to the freshly inserted row, so it changes on every save
            // even though the table only ever keeps one row.
            return insertedId;
        }

        /// <summary>
        /// An update is a full replace: the old row is deleted and a new one inserted, so the
        /// config's id changes each time and the return value is dropped here.
        /// </summary>
        public void UpdateAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            InsertAutoCorrectionConfig(config);
        }

        /// <summary>
        /// Deletes every row of AutoCorrectionConfig, since the statement has no WHERE clause; it
        /// is called before each config insert and when reading finds no row.
        /// </summary>
        public void DeleteAutoCorrectionConfig()
        {
            string sqlCommand = "DELETE FROM AutoCorrectionConfig;";


            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the stored config, or a default one that is also saved when the table is empty,
        /// so callers always get a non-null object.
        /// </summary>
        public AutoCorrectionConfig GetAutoCorrectionConfig()
        {
            // The object is created up front so the empty-table branch can save and return it with
            // the default values of a new AutoCorrectionConfig.
            AutoCorrectionConfig config = new AutoCorrectionConfig();
            string sqlCommand = "SELECT * FROM AutoCorrectionConfig;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    // Only the first row is read; the delete-then-insert pattern used for saving
                    // keeps the table at one row.
                    if (reader.Read())
                    {
                        object autoCorrectionOnRaw = (reader as IDataRecord)["AutoCorrectionOn"];
                        // Each switch reads NULL as false, so a row with some empty columns still
                        // gives a fully set config.
                        config.AutoCorrectionOn = (autoCorrectionOnRaw != null && autoCorrectionOnRaw != DBNull.Value) ? Convert.ToBoolean(autoCorrectionOnRaw) : false;

                        object autoUseSpellCheckRaw = (reader as IDataRecord)["AutoUseSpellCheck"];
                        config.AutoUseSpellCheck = (autoUseSpellCheckRaw != null && autoUseSpellCheckRaw != DBNull.Value) ? Convert.ToBoolean(autoUseSpellCheckRaw) : false;

                        object correctShiftLockRaw = (reader as IDataRecord)["CorrectShiftLock"];
                        config.CorrectShiftLock = (correctShiftLockRaw != null && correctShiftLockRaw != DBNull.Value) ? Convert.ToBoolean(correctShiftLockRaw) : false;

                        object weekDaysUpperCaseRaw = (reader as IDataRecord)["WeekDaysUpperCase"];
                        config.WeekDaysUpperCase = (weekDaysUpperCaseRaw != null && weekDaysUpperCaseRaw != DBNull.Value) ? Convert.ToBoolean(weekDaysUpperCaseRaw) : false;

                        object correctDoubleUpperCaseRaw = (reader as IDataRecord)["CorrectDoubleUpperCase"];
                        config.CorrectDoubleUpperCase = (correctDoubleUpperCaseRaw != null && correctDoubleUpperCaseRaw != DBNull.Value) ? Convert.ToBoolean(correctDoubleUpperCaseRaw) : false;
                    }
                    else
                    {
                        // With no row found, the table is cleared and the default config inserted,
                        // so the next read finds a stored row; this happens while the reader is
                        // still inside its using block.
                        DeleteAutoCorrectionConfig();
                        InsertAutoCorrectionConfig(config);
                    }
                }
            }

            return config;
        }


        /// <summary>
        /// Returns every AutoCorrectionDictionary entry whose Word or CorrectTo contains
        /// searchText, sorted by the shared mapper; it uses ExecuteReader directly instead of the
        /// retry variant.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordCorrectionsBySearchText(string searchText)
        {
            List<AutoCorrectionEntry> wordCorrections = null;
            // The search text is bound twice under two names rather than reusing one parameter;
            // both get the same value. The parameters are built for the provider of the current
            // connection.
            string sqlCommand = "SELECT * FROM AutoCorrectionDictionary where Word like '%' + @word1 + '%' or CorrectTo like '%' + @word2 + '%';";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                // searchText is bound as a value, so any % or _ it contains still act as LIKE
                // wildcards inside the pattern built by the SQL.
                DbParameter parameter = Database.GetDbParameter("word1", searchText, this.DBConnection.Connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("word2", searchText, this.DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (IDataReader reader = command.ExecuteReader())
                {
                    wordCorrections = GetWordCorrections(reader);
                }
            }

            return wordCorrections;
        }

        /// <summary>
        /// Runs the same contains-search as GetWordCorrectionsBySearchText against
        /// RepalcementDictionary; searchText is typed object and is passed straight to the
        /// parameter helper.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordRepalcementsBySearchText(object searchText)
        {
            List<AutoCorrectionEntry> wordCorrections = null;
            // The '%' + value + '%' concatenation uses the + string operator;
            // AdjustSqlCommandForOracle gets the chance to rewrite the text for the connection
            // before it runs.
            string sqlCommand = "SELECT * FROM RepalcementDictionary where Word like '%' + @word1 + '%' or CorrectTo like '%' + @word2 + '%';";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter parameter = Database.GetDbParameter("word1", searchText, this.DBConnection.Connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("word2", searchText, this.DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (IDataReader reader = command.ExecuteReader())
                {
                    wordCorrections = GetWordCorrections(reader);
                }
            }

            return wordCorrections;
        }

        /// <summary>
        /// Loads every RepalcementDictionary row through the shared mapper, so the result is sorted
        /// the same way as the word-correction list and empty when there are no rows.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordReplacements()
        {
            List<AutoCorrectionEntry> wordCorrections = null;
            string sqlCommand = "SELECT * FROM RepalcementDictionary;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    wordCorrections = GetWordCorrections(reader);
                }
            }

            return wordCorrections;
        }

        /// <summary>
        /// Removes the RepalcementDictionary row with the given Id after the same positive-id check
        /// as the other id-based methods.
        /// </summary>
        public void DeleteWordReplacement(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");


            string sqlCommand = "DELETE FROM RepalcementDictionary WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Runs through plain ExecuteNonQuery; any failure is still logged and rethrown
                    // by the handler below.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Looks up one RepalcementDictionary row by Id and returns null when none matches, mapping
        /// the columns exactly as GetWordCorrection does.
        /// </summary>
        public AutoCorrectionEntry GetWordRepalcement(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");

            AutoCorrectionEntry wordCorrection = null;

            string word = "";
            string correctTo = "";

            string sqlCommand = "SELECT * FROM RepalcementDictionary WHERE Id=@id;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                command.Parameters.Add(parameter);

                // The reader is opened with ExecuteReader directly; the column handling inside
                // trims values and turns NULLs into -1 or null.
                using (IDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        object idRaw = (reader as IDataRecord)["Id"];
                        id = (idRaw != null && idRaw != DBNull.Value) ? Convert.ToInt32(idRaw) : -1;

                        object wordRaw = (reader as IDataRecord)["Word"];
                        word = (wordRaw != null && wordRaw != DBNull.Value) ? wordRaw.ToString().TrimEnd() : null;

                        object correctToRaw = (reader as IDataRecord)["CorrectTo"];
                        correctTo = (correctToRaw != null && correctToRaw != DBNull.Value) ? correctToRaw.ToString().TrimEnd() : null;

                        wordCorrection = new AutoCorrectionEntry(id, word, correctTo);
                    }
                }
            }

            return wordCorrection;
        }




        /// <summary>
        /// Adds a RepalcementDictionary row and returns its new Id, using the same checks and id
        /// retrieval as InsertWordCorrection.
        /// </summary>
        public int InsertWordReplacement(string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            if (string.IsNullOrEmpty(correctTo))
                throw new ArgumentNullException("correctTo");


            // As with the dictionary insert, the trailing SELECT scope_Identity() supplies the new
            // Id whenever no output parameter is used.
            string sqlCommand = "INSERT INTO RepalcementDictionary(Word,CorrectTo,LastChangeOn)VALUES (@word,@correctTo,@lastChangeOn);SELECT scope_Identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                object v = null;
                DbParameter parameter = null;
                int insertedId = 0;

                using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    v = word;
                    parameter = Database.GetDbParameter("word", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = correctTo;
                    parameter = Database.GetDbParameter("correctTo", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("lastChangeOn", System.DateTime.Now, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);

                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        // Here the output-parameter and scalar branches call ExecuteNonQuery and
                        // ExecuteScalar directly, not the retry helpers that InsertWordCorrection
                        // uses.
                        command.ExecuteNonQuery();
                        insertedId = Convert.ToInt32(parameter.Value);
                    }
                    else
                        insertedId = Convert.ToInt32(command.ExecuteScalar());
                }


                return insertedId;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Overwrites Word, CorrectTo and LastChangeOn of the RepalcementDictionary row with the
        /// given Id after checking that the id is positive and both strings are non-empty.
        /// </summary>
        public void UpdateWordRepalcement(int id, string word, string correctTo)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");

            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            if (string.IsNullOrEmpty(correctTo))
                throw new ArgumentNullException("correctTo");

            // The WHERE Id=@id clause limits the change to one row; an unknown Id updates nothing
            // and no error is raised.
            string sqlCommand = "UPDATE RepalcementDictionary SET Word=@word,CorrectTo=@correctTo,LastChangeOn=@lastChangeOn WHERE Id=@id;";

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                DbParameter parameter = null;
                object v = null;
                using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = word;
                    parameter = Database.GetDbParameter("word", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    v = correctTo;
                    parameter = Database.GetDbParameter("correctTo", v, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("lastChangeOn", System.DateTime.Now, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // The statement runs through ExecuteNonQuery and its affected-row count is
                    // discarded, so callers cannot tell whether any row matched.
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        #endregion
    }
}
