/*
 * Keeps translation texts from the Translations table in a static cache shared by every instance,
 * and writes changes back to the table. Lookups go through GetTranslationTextContainer, which
 * fills the cache with LoadAll the first time it finds the cache empty. SetText then either
 * changes the cached entry and updates its row, or adds a new entry and inserts a row. Reading and
 * filling the cache happen under one static lock, so no lookup sees a half-loaded cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Translation.Domain;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace valreza.Translation.Repository
{
    public class DBTranslationRepository : RepositoryBase, ITranslationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DBTranslationRepository));
        /// <summary>
        /// One cache object for all instances and unit-of-work scopes, so a load through one
        /// repository serves lookups through any other.
        /// </summary>
        private static readonly TranslationTextContainerCache _translations = TranslationTextContainerCache.Instance;
        /// <summary>
        /// Guards every read and refill of _translations; it is static because the cache it
        /// protects is static.
        /// </summary>
        private static readonly object _cacheLock = new object();


        public DBTranslationRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public int Update(TranslationTextContainer translationTextContainer)
        {
            // Matches a row by both TextKey and LCID, so the same key can have one text per
            // language.
            string query = @"UPDATE Translations SET Text = @text WHERE TextKey = @textKey AND LCID = @lcid;";
            //Oracle
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            //!Oracle
            try
            {
                using (var command = query.GetCommand(DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("textKey", translationTextContainer.TextKey, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("lcid", translationTextContainer.LCID, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("text", translationTextContainer.Text, DBConnection.Connection);
                    command.Parameters.Add(param);
                    // Returns the count from ExecuteNonQueryWithRetry; a key and LCID pair with no
                    // row changes nothing here.
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with `throw;`, which keeps the original stack
                // trace for the caller.
                _log.Error(ex);
                throw;
            }
        }

        public int Insert(TranslationTextContainer translationTextContainer)
        {
            string query = @"INSERT INTO Translations (TextKey, Text, LCID) VALUES (@textKey, @text, @lcid);";
            //Oracle
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            //!Oracle
            try
            {
                using (var command = query.GetCommand(DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("textKey", translationTextContainer.TextKey, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("lcid", translationTextContainer.LCID, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("text", translationTextContainer.Text, DBConnection.Connection);
                    command.Parameters.Add(param);
                    // No check for an existing key and LCID is made here; SetText calls this only
                    // when its cache lookup found no entry.
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<TranslationTextContainer> LoadAll()
        {
            try
            {
                // Locks are reentrant in C#, so this also works when GetTranslationTextContainer
                // calls it while already holding the lock.
                lock (_cacheLock)
                {
                    // The cache is emptied before reading, so rows deleted in the table disappear;
                    // while the query runs other callers wait for it to finish.
                    _translations.Clear();
                    string query = @"SELECT TextKey, LCID, Text FROM Translations;";

                    query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                    using (var command = query.GetCommand(DBConnection))
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            TranslationTextContainer container = BuildFromReader(reader);
                            _translations.Add(container);
                        }
                    }
                    // Returns the shared cache object itself, so the caller's list reflects later
                    // SetText additions.
                    return _translations;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
               
        private TranslationTextContainer BuildFromReader(IDataReader reader)
        {
            TranslationTextContainer container = new TranslationTextContainer();
            container.TextKey = reader["TextKey"].ToString();
            // Going through the text form accepts any numeric column type that prints as a whole
            // number; a null LCID gives an empty string and int.Parse throws.
            container.LCID = int.Parse(reader["LCID"].ToString());
            // A null Text becomes an empty string, because DBNull prints as empty.
            container.Text = reader["Text"].ToString();
            return container;
        }

        public string GetText(string textKey, CultureInfo cultureInfo)
        {
            TranslationTextContainer container = GetTranslationTextContainer(textKey, cultureInfo);

            if (container != null)
            {
                string translationText = container.Text;
                return translationText;
            }

            // Both a missing entry and an empty stored text come back as an empty string.
            return string.Empty;
        }

        private TranslationTextContainer GetTranslationTextContainer(string textKey, CultureInfo cultureInfo)
        {
            lock (_cacheLock)
            {
                // If the table is empty, the cache stays empty, and each lookup queries the table
                // again.
                if (_translations.Count == 0)
                {
                    LoadAll();
                }

                List<TranslationTextContainer> subList = _translations.Where(x => x.TextKey == textKey).ToList();
                // Example: key "Save" stored for LCID 1031 and 1033 with a de-DE culture (LCID
                // 1031) gives the 1031 entry; if a pair is duplicated, the first loaded wins.
                TranslationTextContainer container = subList.FirstOrDefault(x => x.LCID == cultureInfo.LCID);
                return container;
            }
        }

        public void SetText(string textKey, CultureInfo cultureInfo, string translation)
        {
            TranslationTextContainer container = GetTranslationTextContainer(textKey, cultureInfo);

            if (container != null)
            {
                // The cached object is changed directly, so later GetText calls see the new text
                // without a reload.
                container.Text = translation;
                Update(container);
            }
            else
            {
                TranslationTextContainer newContainer = new TranslationTextContainer(cultureInfo.LCID);
                newContainer.TextKey = textKey;
                newContainer.Text = translation;
                lock (_cacheLock)
                {
                    // The entry enters the cache before the row is written, so lookups find it at
                    // once.
                    _translations.Add(newContainer);
                }
                Insert(newContainer);
            }
        }
    }
}
