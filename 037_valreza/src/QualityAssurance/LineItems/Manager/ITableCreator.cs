/*
 * Contract for building a LineItemDataTable from a table name, file name, line-item configuration
 * and set type.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.QualityAssurance.LineItems.Manager
{
    public interface ITableCreator
    {
        LineItemDataTable CreateTable(string tableName, string fileName, LineItemConfig lineItemConfig, SetType type);

    }
}
