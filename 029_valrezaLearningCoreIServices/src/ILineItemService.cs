/*
 * Declares storage, caching and display helpers for line-item tables, trained line items, trained
 * sets with their data rows, and format containers. Because it extends ILineItemTypeService, every
 * implementation must also provide that interface's line-item type members. Each entity gets its
 * own Insert, Update and Delete overloads, and InsertOrUpdate covers format containers and tables.
 * Other members build names, row contents and DataTable views from trained line items, together
 * with profile, table and image inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.IServices
{
    public interface ILineItemService : ILineItemTypeService, IService
    {
        /// <param name="lineItemType"></param>
        /// <returns>int=tableid</returns>
        Dictionary<int, List<Format>> GetPossibleFormatsForLineItemType(LineItemType lineItemType);

        /// <summary>
        /// This returns plain object, so callers must cast the result to whatever type the
        /// implementation produces.
        /// </summary>
        object GetTableConfigurationOld(string tableName);
        /// <summary>
        /// This and GetLineItemFormats return the same nested shape for a table name and
        /// fingerprint: int keys mapped to dictionaries of string keys with string lists.
        /// </summary>
        Dictionary<int, Dictionary<string, List<string>>> GetLineItemBadFormats(string tableName, int fingerprintId);
        Dictionary<int, Dictionary<string, List<string>>> GetLineItemFormats(string tableName, int fingerprintId);
        Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, int fingerprintId);
        Dictionary<int, object> GetTableCacheFiles(string tableName, int fingerprintId);
        List<string> GetTableNames();

        /// <summary>
        /// The Insert, Update and Delete overloads from here down differ only in parameter type, so
        /// the compiler picks one by the static type of the argument. An uncast null literal would
        /// be ambiguous.
        /// </summary>
        void Insert(LineItemTable lineItemTable);
        void Delete(LineItemTable lineItemTable);
        void Update(LineItemTable lineItemTable);

        void Insert(TrainedLineItem trainedLineItem);
        void Update(TrainedLineItem trainedLineItem);
        void Delete(TrainedLineItem trainedLineItem);

        void Insert(LineItemFormatContainer lineItemFormatContainer);
        void Update(LineItemFormatContainer lineItemFormatContainer);
        void Delete(LineItemFormatContainer lineItemFormatContainer);

        TrainedLineItemSet GetTrainedLineItemSet(int id);
        void Insert(TrainedLineItemSet trainedLineItemSet);
        void Delete(TrainedLineItemSet trainedLineItemSet);
        void Update(TrainedLineItemSet trainedLineItemSet);

        void Insert(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        void Delete(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        void Update(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForSetId(int setId);
        List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int setId);


        LineItemTable GetLineItemTable(string tableName);
        /// <summary>
        /// forceRefresh defaults to false, matching LoadLineItemTypesIntoCache in
        /// ILineItemTypeService.
        /// </summary>
        void LoadLineItemTablesIntoCache(bool forceRefresh = false);
        List<LineItemTable> GetTables();

        void InitializeTrainedLineItem(TrainedLineItem trainedLineItem);
        List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId);
        List<TrainedLineItem> GetTrainedLineItemsForFingerprint(int fingerprintId);
        List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId);
        /// <summary>
        /// Both this and the GetAll variant return lists of trained line items under int keys for
        /// one fingerprint and table, and the signatures do not show how they differ.
        /// </summary>
        Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId);
        TrainedLineItem GetTrainedLineItem(int id);
        List<int> GetAllTrainedLineItemIds();
        List<TrainedLineItem> GetAllTrainedLineItems();
        
        /// <summary>
        /// ReleaseLineItemsByFingerprintId
        /// </summary>
        object ReleaseLineItemsByFingerprintId(int fingerprintId);
        /// <summary>
        /// This returns a DateTime rather than a bool, so the answer comes as a point in time.
        /// </summary>
        DateTime ReleaseForLineItemsExist(int fingerprintId);
        void LoadTypes(LineItemTable lineItemTable);
        LineItemTable GetTable(int tableId);
        LineItemTable GetTable(string tableName);
        string GetTableDisplayText(CustomSettingCondition condition);
        LineItemFormatContainer GetFormatData(int fpId);
        void InsertOrUpdate(LineItemFormatContainer formatContainer);

        bool IsAttachedToTable(FieldForLookup field, LineItemTable table);
        bool IsAttachedToTable(Field field, LineItemTable table);
        int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId);
        int GetCountOfTrainedLineItemsForFile(int fileId);

        List<LineItemTable> GetTablesForField(Field field);
        /// <summary>
        /// This takes a profile id, a table and the same four images, in the same order, that
        /// GetRowContentsForTrainedLineItem receives, and turns a list of trained line items into a
        /// DataTable.
        /// </summary>
        DataTable GetAsDataTable(List<TrainedLineItem> trainedLineItems,int profileId, LineItemTable table, System.Drawing.Image freeformImage, System.Drawing.Image trainingImage, System.Drawing.Image xmlFreeformImage, System.Drawing.Image xmlTrainingImage);
        void RefreshTrainedLineItem(TrainedLineItem trainedLineItem);
        object GetTrainedLineItemName(int profileId, TrainedLineItem trainedLineItem, LineItemTable table);
        List<object> GetRowContentsForTrainedLineItem(int profileId, TrainedLineItem ruleView, Dictionary<int, string> fieldNameDict, LineItemTable lineItemTable, System.Drawing.Image freeformImage, System.Drawing.Image trainingImage, System.Drawing.Image xmlFreeformImage, System.Drawing.Image xmlTrainingImage, System.Drawing.Rectangle selectedRegionOnViewer);
        /// <summary>
        /// This builds a TrainedLineItem from profile, file, fingerprint, supplier and table ids
        /// alone.
        /// </summary>
        TrainedLineItem Create(int profileId, int fileId, int fingerprintId, int supplierId, int tableId);
        LineItemTable GetTableByInternalName(string internalName);
        void InsertOrUpdate(LineItemTable lineItemType);
        void MoveFingerprintIdOnTrainedLineItems(int sourceFingerprintId, int destinationFingerprintId, int destinationSupplierId);
    }
}
