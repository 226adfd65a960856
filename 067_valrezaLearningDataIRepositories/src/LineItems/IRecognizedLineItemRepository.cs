/*
 * Defines storage of recognised line item tables per archive id. A LineItemDataTable is inserted
 * or updated against an archive id, and is read back with its nullable date for a given
 * RecognitionSource. It can be tested for existence and is deleted by archive id alone, with no
 * source.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of RecognizedLineItemRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IRecognizedLineItemRepository : IRepository, IDisposable
    {
        void InsertRecognizedTable(LineItemDataTable table, string archiveId);
        void UpdateRecognizedTable(LineItemDataTable table, string archiveId);
        DateTime? GetDateOfLineItemDataTable(string archiveId, RecognitionSource source);
        LineItemDataTable GetRecognizedTable(string archiveId, RecognitionSource source);
        bool RecognizedLineItemsExists(LineItemDataTable table, string archiveId);
        void DeleteRecognizedTable(string archiveId);
    }
}
