/*
 * Maintains the normalized values of value lists in their own table. It can upsert or delete them
 * per row, delete them by keys for a client, drop the table, create it when missing and find
 * entries by column index.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
// ReSharper disable UnusedMemberInSuper.Global
namespace valreza.Learning.Core.IServices;
public interface IValueListNormalizedValuesService : IService
{
    void UpSertNormalizedValues(ValueListRow valueListRow, IValueList valueList);

    void DeleteNormalizedValues(ValueListRow valueListRow, IValueList valueList);

    /// <summary>
    /// keysToDelete are matched in keyColumnName, within clientId.
    /// </summary>
    void DeleteNormalizedValues(int valueListId, string[] keysToDelete, string keyColumnName, int clientId);

    void DeleteNormalizedValuesTable(IValueList valueList);

    void CreateTableIfNotExist(int valueListId);

    void CreateTableIfNotExist(IValueList valueList);

    ValueListNormalizedValueList FindByColumnIdx(int columnIdx, int valueListId);
}
