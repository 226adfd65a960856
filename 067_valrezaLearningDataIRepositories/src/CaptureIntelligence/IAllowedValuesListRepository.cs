/*
 * Declares storage of allowed value lists: insert, update and delete of a list, reading one or all
 * lists, and replacing a list's values by deleting and inserting them all. A change-time check
 * against a given timestamp is also declared.
 */
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of AllowedValuesListRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IAllowedValuesListRepository : IRepository, IDisposable
    {
        void InsertAllowedValuesList(AllowedValuesList list);
        void UpdateAllowedValuesList(AllowedValuesList list);
        void DeleteAllowedValuesList(AllowedValuesList list);
        List<AllowedValuesList> GetAllowedValuesLists();
        AllowedValuesList GetAllowedValuesList(int id);
        void DeleteAllAllowedValuesForList(AllowedValuesList list);
        void InsertAllAllowedValuesForList(AllowedValuesList list);
        /// <summary>
        /// Answers with a bool for one list id and a caller-held timestamp, so a cached copy can be
        /// checked without loading the list.
        /// </summary>
        bool LastChangeOnChangedForAllowedValueList(DateTime lastChangeOn, int listId);
    }
}
