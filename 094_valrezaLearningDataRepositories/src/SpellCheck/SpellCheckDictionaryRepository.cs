/*
 * Keeps a user spell-check word list in SpellCheckDictionaryLex and one change-time row in
 * SpellCheckDictionaryLexDate. After each write to the word table (insert, update, delete by id or
 * by word) the code calls InsertOrUpdateLastChangeDate, which updates the first change-time row or
 * inserts one if none exists, so that single timestamp reflects the latest change to the list.
 * Reads turn rows into an id-to-word dictionary through GetWords(IDataReader), and
 * GetSpellCheckDictionary and SearchWords pack that dictionary with the change time and an
 * optional lexicon file path. Both insert paths read the new id either from an Oracle output
 * parameter or from SCOPE_IDENTITY().
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using valreza.Learning.Data.IRepositories.SpellCheck;

using valreza.CaptureThis.Common;

using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;

using valreza.Learning.Domain.Entities.SpellCheckDictionary;

using valreza.AF.Common.Logging;
using valreza.AF.Common.Converter;

namespace valreza.Learning.Data.Repositories.SpellCheck
{
    public class SpellCheckDictionaryRepository : RepositoryBase, ISpellCheckDictionaryRepository
    {
        /// <summary>
        /// The logger is created for the interface type rather than this class, so entries are
        /// filed under the interface's name; write failures are logged here and rethrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ISpellCheckDictionaryRepository));

        public SpellCheckDictionaryRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Overload that discards the change time the full overload reports through its out
        /// parameter.
        /// </summary>
        public int InsertWord(string word)
        {
            DateTime lastChange;
            return InsertWord(word, out lastChange);
        }

        /// <summary>
        /// Inserts the word.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns>The Id of the word</returns>
        public int InsertWord(string word, out DateTime lastChangeOn)
        {
            // A null or empty word throws before any SQL is built, so this method cannot insert an
            // empty entry.
            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            // One timestamp is used for the word row and, after the insert, for the shared
            // change-time row, and is handed back to the caller through the out parameter.
            lastChangeOn = DateTime.Now;

            string sql = "INSERT INTO SpellCheckDictionaryLex(Word,LastChangeOn)VALUES (@word,@lastChangeOn)";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                object value = null;
                DbParameter param = null;
                int id = 0;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    value = word;
                    param = valreza.Data.Database.GetDbParameter("word", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("lastChangeOn", lastChangeOn, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    // On Oracle the new id is read back through an output parameter after a
                    // non-query. Otherwise SELECT SCOPE_IDENTITY() follows the insert and the
                    // command is run as a scalar, whose value is the id.
                    param = valreza.Data.Database.GetOracleOutputParameter(this.DBConnection.Connection);

                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);

                        id = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        // This append happens after AdjustSqlCommandForOracle has run, so the
                        // identity query is added only on the non-Oracle path and is not itself
                        // passed through that adjustment.
                        cmd.CommandText += "; SELECT SCOPE_IDENTITY();";
                        id 
                            = Convert.ToInt32(valreza.Data.IDbCommandRetryHelper.ExecuteScalarWithRetry(cmd));
                    }
                }

                // Runs only after the insert succeeded; if it throws, the word row already written
                // stays in place and the exception still reaches the caller through the catch
                // below.
                InsertOrUpdateLastChangeDate(lastChangeOn);

                return id;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the word.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="word">The word.</param>
        public void UpdateWord(int id, string word)
        {
            if (string.IsNullOrEmpty(word))
                throw new ArgumentNullException("word");

            // Ids of 0 or less are rejected with ArgumentNullException, the same convention the
            // other id checks in this class use.
            if (id <= 0)
                throw new ArgumentNullException("id");

            string sql = "UPDATE SpellCheckDictionaryLex SET Word=@word,LastChangeOn=@lastChangeOn WHERE Id=@id;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;
                object value = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param = valreza.Data.Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = word;
                    param = valreza.Data.Database.GetDbParameter("word", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }

                // DateTime.Now is read again here, so the shared change time can differ slightly
                // from the row's lastChangeOn, unlike InsertWord, which reuses one timestamp for
                // both.
                InsertOrUpdateLastChangeDate(DateTime.Now);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the word.
        /// </summary>
        /// <param name="id">The id.</param>
        public void DeleteWord(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");

            string sql = "DELETE FROM SpellCheckDictionaryLex WHERE Id=@id;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter param = valreza.Data.Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }

                // The affected row count is ignored, so deleting an id that matches no row still
                // bumps the shared change time.
                InsertOrUpdateLastChangeDate(DateTime.Now);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all words.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, string> GetWords()
        {
            Dictionary<int, string> words = null;
            // with (nolock) lets the read proceed without waiting for row locks on SQL Server, and
            // all rows come back keyed by Id. This method has no catch block, so failures
            // propagate without being logged.
            string sql = "SELECT * FROM SpellCheckDictionaryLex with (nolock);";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader dr = valreza.Data.IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                {
                    words = GetWords(dr);
                }
            }

            return words;
        }

        /// <summary>
        /// Gets all words.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, string> GetWords(string searchText)
        {
            Dictionary<int, string> words = null;
            // The search text is bound as a parameter and the SQL wraps it in % wildcards, so a
            // search for ab matches any word containing ab; a % or _ inside the search text still
            // acts as a wildcard.
            string sql = "SELECT * FROM SpellCheckDictionaryLex with (nolock) where Word like '%' + @word + '%';";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
            {
                cmd.Parameters.Add(valreza.Data.Database.GetDbParameter("word", searchText, this.DBConnection.Connection));

                // This reader is opened directly, not through the retry helper that GetWords()
                // uses.
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    words = GetWords(dr);
                }
            }

            return words;
        }

        public Dictionary<int, string> GetWords(IDataReader reader)
        {
            Dictionary<int, string> words = new Dictionary<int, string>();

            int id = 0;
            string word = "";
            // An empty reader yields an empty dictionary, not null.
            while (reader.Read())
            {
                object value = reader["Id"];
                // A null Id maps to -1 and a null Word to null. Dictionary.Add throws
                // ArgumentException on a repeated key, so two rows with a null Id, both mapped to
                // -1, would end the read.
                id = value != null && value != DBNull.Value ? Convert.ToInt32(value) : -1;
                value = reader["Word"];
                // TrimEnd removes all trailing whitespace, so a stored 'Haus  ' comes back as
                // 'Haus'.
                word = value != null && value != DBNull.Value ? value.ToString().TrimEnd() : null;

                words.Add(id, word);
            }

            return words;
        }

        /// <summary>
        /// Inserts or updates the last change date.
        /// </summary>
        /// <param name="lastChangeOn">The last change on.</param>
        public void InsertOrUpdateLastChangeDate(DateTime lastChangeOn)
        {
            // Only the first row of the change-time table matters: no row or a null Id gives -1
            // and a new row is inserted, otherwise that row is updated. Example: a table with one
            // row of Id 3 leads to UpdateLastChangeDate(3, lastChangeOn).
            string sql = "SELECT * FROM SpellCheckDictionaryLexDate;";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            int id = -1;
            using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader dr = valreza.Data.IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                {
                    if (dr.Read())
                    {
                        id = dr["Id"] != null && dr["Id"] != DBNull.Value ? Convert.ToInt32(dr["Id"]) : -1;
                    }
                }
            }

            if (id == -1)
            {
                InsertLastChangeDate(lastChangeOn);
            }
            else
            {
                UpdateLastChangeDate(id, lastChangeOn);
            }
        }

        /// <summary>
        /// Inserts the last change date.
        /// </summary>
        /// <param name="lastChangeOn">The last change on.</param>
        /// <returns></returns>
        public int InsertLastChangeDate(DateTime lastChangeOn)
        {
            string sql;

            // need to access id later to update it
            sql = "INSERT INTO SpellCheckDictionaryLexDate(LastChangeOn)VALUES (@lastChangeOn)";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;
                int id = 0;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param 
                        = valreza.Data.Database.GetDbParameter(
                            "lastChangeOn", lastChangeOn, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    // The id is retrieved as in InsertWord, through an Oracle output parameter or
                    // an appended SELECT SCOPE_IDENTITY(). Neither InsertOrUpdateLastChangeDate
                    // nor GetLastChangeDate uses the returned id; both find the row again by
                    // reading the table.
                    param = valreza.Data.Database.GetOracleOutputParameter(this.DBConnection.Connection);

                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                        id = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        cmd.CommandText += "; SELECT SCOPE_IDENTITY();";
                        id = Convert.ToInt32(valreza.Data.IDbCommandRetryHelper.ExecuteScalarWithRetry(cmd));
                    }
                }

                return id;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the last change date.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="lastChangeOn">The last change on.</param>
        public void UpdateLastChangeDate(int id, DateTime lastChangeOn)
        {
            string sql;

            if (id <= 0)
                throw new ArgumentNullException("id");

            // The row is chosen by id alone; InsertOrUpdateLastChangeDate supplies the id it read
            // from the first row of the table.
            sql = "UPDATE SpellCheckDictionaryLexDate SET LastChangeOn=@lastChangeOn WHERE Id=@id;";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param = valreza.Data.Database.GetDbParameter("id", id, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("lastChangeOn", lastChangeOn, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the last change date.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastChangeDate()
        {
            string sql;
            sql = "SELECT * FROM SpellCheckDictionaryLexDate;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader dr = valreza.Data.IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                {
                    // Only the first row is read. An empty table is not an error: a row holding
                    // the current time is inserted and that time returned, so this read can write
                    // to the database, and so can GetSpellCheckDictionary and SearchWords.
                    if (dr.Read())
                    {
                        // DateTime.MinValue is passed to the converter as the fallback for the
                        // stored value.
                        DateTime lastChange = DateTimeConverter.ToDateTime(dr["LastChangeOn"], DateTime.MinValue, false);
                        return lastChange;
                    }
                    else
                    {
                        DateTime lastChange = DateTime.Now;
                        this.InsertLastChangeDate(lastChange);
                        return lastChange;
                    }
                }
            }
        }

        /// <summary>
        /// Overload that discards the delete path reported by the full overload.
        /// </summary>
        public SpellCheckDictionaryObject GetSpellCheckDictionary()
        {
            string deletePath;
            return GetSpellCheckDictionary(out deletePath);
        }

        public SpellCheckDictionaryObject GetSpellCheckDictionary(out string deletePath)
        {
            Dictionary<int, string> words = GetWords();

            DateTime lastChangeOn = GetLastChangeDate();
            string lexPath = null;
            // The lexicon path is set only when there is at least one word, while deletePath below
            // is assigned the same file path in every case. Example: with 0 words the object gets
            // a null path, but deletePath still ends in BenutzerLexikon.lex.
            if (words.Count > 0)
            {
                // The file name is joined to the app-data path with a literal backslash.
                lexPath = CaptureThisPathHelper.GetAppDataPath() + @"\BenutzerLexikon.lex";
            }

            SpellCheckDictionaryObject spellCheckObj
                = new SpellCheckDictionaryObject(words, lastChangeOn, lexPath);

            deletePath = CaptureThisPathHelper.GetAppDataPath() + @"\BenutzerLexikon.lex";
            return spellCheckObj;
        }

        /// <summary>
        /// Deletes every row with exactly this word. Unlike DeleteWord(int), this neither validates
        /// the input nor uses the retry helper. It does bump the shared change date.
        /// </summary>
        public void DeleteWord(string word)
        {
            string sql = "DELETE FROM SpellCheckDictionaryLex WHERE Word=@word;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter param
                        = valreza.Data.Database.GetDbParameter(
                            "word", word, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQuery();
                }

                InsertOrUpdateLastChangeDate(DateTime.Now);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public SpellCheckDictionaryObject SearchWords(string text)
        {
            // Only words containing text are included. The object always gets a null lexicon path,
            // unlike in GetSpellCheckDictionary, and no delete path is reported.
            Dictionary<int, string> words = GetWords(text);

            DateTime lastChangeOn = GetLastChangeDate();
            string lexPath = null;

            SpellCheckDictionaryObject spellCheckObj
                = new SpellCheckDictionaryObject(words, lastChangeOn, lexPath);

            return spellCheckObj;
        }
    }
}
