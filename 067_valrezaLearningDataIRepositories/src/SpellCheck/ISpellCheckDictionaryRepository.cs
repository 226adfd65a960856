/*
 * Declares data access for a spell-check word list keyed by int ids, with a last-change date
 * stored next to it. Words can be inserted, updated, deleted, listed or searched.
 */
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Data.IRepositories.SpellCheck
{
    public interface ISpellCheckDictionaryRepository : valreza.AF.Data.Repositories.IRepository
    {
        int InsertWord(string word);
        /// <summary>
        /// Besides the int result, the out parameter hands back a last-change timestamp.
        /// </summary>
        int InsertWord(string word, out DateTime lastChangeOn);
        SpellCheckDictionaryObject GetSpellCheckDictionary();
        void UpdateWord(int id, string word);
        void DeleteWord(int id);

        Dictionary<int, string> GetWords();

        Dictionary<int, string> GetWords(IDataReader reader);

        /// <summary>
        /// This is a single call that stands in for the separate insert and update pair below.
        /// </summary>
        void InsertOrUpdateLastChangeDate(DateTime lastChangeOn);

        int InsertLastChangeDate(DateTime lastChangeOn);

        void UpdateLastChangeDate(int id, DateTime lastChangeOn);

        DateTime GetLastChangeDate();

        /// <summary>
        /// Besides the dictionary, this overload returns a path string through its out parameter.
        /// </summary>
        SpellCheckDictionaryObject GetSpellCheckDictionary(out string deletePath);
        void DeleteWord(string word);
        SpellCheckDictionaryObject SearchWords(string text);
    }
}
