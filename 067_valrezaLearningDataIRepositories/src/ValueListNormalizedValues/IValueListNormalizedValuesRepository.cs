/*
 * Declares storage for value-list normalized values, where tables are checked for, created and
 * dropped per value-list id. Every row operation also takes that id to pick its table. Rows are
 * inserted, updated or deleted one at a time or in batches. They are selected by row id, value id,
 * column index or value id plus column index. Matching against search values runs through this
 * interface too.
 */
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories.ValueListNormalizedValues
{
    public interface IValueListNormalizedValuesRepository : valreza.AF.Data.Repositories.IRepository, IDisposable
    {
        /// <summary>
        /// The flag is optional and defaults to false.
        /// </summary>
        bool TableExists(int valueListId, bool ignoreLocalInfo = false);
        void CreateTable(int valueListId);
        /// <summary>
        /// Two overloads create only a missing table: one takes an id, the other a value-list
        /// object.
        /// </summary>
        void CreateTableIfNotExist(int valueListId);
        void CreateTableIfNotExist(IValueList valueList);

        void DropTable(int valueListId);

        void InsertValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId);
        void UpdateValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId);
        void DeleteValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId);
        /// <summary>
        /// Unlike the entity overload, deleting by value id returns an int.
        /// </summary>
        int DeleteValueListNormalizedValue(int valueId, int valueListId);

        void InsertValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId);
        void UpdateValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId);
        void DeleteValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId);
        /// <summary>
        /// Deletes by a named key column and an array of key strings, scoped by client id as well
        /// as value-list id.
        /// </summary>
        void DeleteValueListNormalizedValue(int clientId, int valueListId, string keyColumnName, string[] keysToDelete);

        ValueListNormalizedValue SelectById(int id, int valueListId);
        ValueListNormalizedValueList SelectByColumnIdx(int columnIdx, int valueListId);
        ValueListNormalizedValueList SelectByValueIdAndColumnIdx(int valueId, int columnIdx, int valueListId);
        ValueListNormalizedValueList SelectByValueId(int valueId, int valueListId);

        /// <summary>
        /// Matches the search values against the given value list for one recognition target and
        /// client, and returns the matching normalized values as a list.
        /// </summary>
        ValueListNormalizedValueList SelectMatchResults(ValueListNormalizedValueSearchValueList searchValues, IValueList valueList,
            OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId);
    }
}
