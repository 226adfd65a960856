/*
 * Loads value list rows, columns, synonyms and active values, and adds values and synonyms to a
 * list.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.IServices
{
    public interface IValueListServiceTemp : IService
    {
        List<string> GetValuesForFormatControl(IValueList valueList);

        List<string> GetAllSynonyms(IValueList valueList);

        /// <summary>
        /// Overloads without maxRowCount default groupLoadType to LoadAll, while the maxRowCount
        /// overloads require it. A call with only a list, or with a list and a load type, therefore
        /// resolves to the unlimited overload.
        /// </summary>
        List<ValueListRow> LoadRows(IValueList valueList, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.LoadAll);
        List<ValueListRow> LoadRowsForClient(IValueList valueList, int clientId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.LoadAll);

        List<ValueListRow> LoadRows(IValueList valueList, ValueListRow.ValueListRowGroupLoadType groupLoadType, int maxRowCount);
        List<ValueListRow> LoadRowsForClient(IValueList valueList, int clientId, ValueListRow.ValueListRowGroupLoadType groupLoadType, int maxRowCount);

        /// <summary>
        /// Active values can be read from a value list or from a Field.
        /// </summary>
        List<object> GetAllActiveValuesForValueLists(IValueList valueList);

        List<object> GetAllActiveValuesForValueLists(Field field);

        /// <summary>
        /// The synonym word goes under keyToAddTo in the list with valueListId, for clientId.
        /// </summary>
        void AddSynonymToValueList(string keyToAddTo, string word, int valueListId, int clientId);

        void AddValue(ValueListRow valueListRow, IValueList valueList);
        void LoadColumns(IValueList valueList);
        ValueListRow GetValueListRowById(int id, IValueList valueList);
        IEnumerable<object> GetAllSynonymsAndValues(IValueList list);
    }
}
