/*
 * Declares storage of regex lists: insert, update, delete and read of lists, separate insert,
 * update and delete of a list's elements, and a change-time check for one list.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of RegexListRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IRegexListRepository : IRepository, IDisposable
    {
        void InsertRegexList(RegexList regexList);
        void UpdateRegexList(RegexList regexList);
        void DeleteRegexList(RegexList regexList);
        List<RegexList> GetRegexLists();
        RegexList GetRegexList(int id);
        void DeleteRegexListElements(RegexList regexList);
        void UpdateRegexListElements(RegexList regexList);
        void InsertRegexListElements(RegexList regexList);
        /// <summary>
        /// Lets a caller compare a cached list's timestamp by list id without loading it.
        /// </summary>
        bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId);
    }
}
