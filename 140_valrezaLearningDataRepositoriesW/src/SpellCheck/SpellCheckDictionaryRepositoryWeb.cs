/*
 * Covers ISpellCheckDictionaryRepository: a word dictionary keyed by int id, searchable by text,
 * with insert, update and delete by id or word. It also covers a stored last-change date. All
 * fourteen members throw NotImplementedException, so no word or date is read or written.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;

namespace valreza.Learning.Data.Repositories.Web.SpellCheck
{
    /// <summary>
    /// class for spell check
    /// </summary>
    public class SpellCheckDictionaryRepositoryWeb : RepositoryBase, ISpellCheckDictionaryRepository
    {
        /// <summary>
        /// The logger is obtained with the interface type ISpellCheckDictionaryRepository, not with
        /// this class's type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ISpellCheckDictionaryRepository));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SpellCheckDictionaryRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public SpellCheckDictionaryRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion

        public void DeleteWord(int id)
        {
            throw new NotImplementedException();
        }

        public void DeleteWord(string word)
        {
            throw new NotImplementedException();
        }

        public DateTime GetLastChangeDate()
        {
            throw new NotImplementedException();
        }

        public SpellCheckDictionaryObject GetSpellCheckDictionary()
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, string> GetWords()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload takes a caller-supplied IDataReader rather than opening one. Because it
        /// throws first, nothing is read from the reader.
        /// </summary>
        public Dictionary<int, string> GetWords(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public int InsertLastChangeDate(DateTime lastChangeOn)
        {
            throw new NotImplementedException();
        }

        public void InsertOrUpdateLastChangeDate(DateTime lastChangeOn)
        {
            throw new NotImplementedException();
        }

        public int InsertWord(string word)
        {
            throw new NotImplementedException();
        }

        public SpellCheckDictionaryObject SearchWords(string text)
        {
            throw new NotImplementedException();
        }

        public void UpdateLastChangeDate(int id, DateTime lastChangeOn)
        {
            throw new NotImplementedException();
        }

        public void UpdateWord(int id, string word)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// C# requires an out parameter to be assigned before a normal return. Since this body
        /// throws, deletePath is never assigned for the caller, and the same holds for lastChangeOn
        /// below.
        /// </summary>
        public SpellCheckDictionaryObject GetSpellCheckDictionary(out string deletePath)
        {
            throw new NotImplementedException();
        }

        public int InsertWord(string word, out DateTime lastChangeOn)
        {
            throw new NotImplementedException();
        }
    }
}
