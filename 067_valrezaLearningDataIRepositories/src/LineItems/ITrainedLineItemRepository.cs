/*
 * Defines storage for trained line items, read per supplier, fingerprint, file or table. Items are
 * written through insert, update and delete calls that each take an isProposal flag alongside the
 * entity. Grouped reads return dictionaries keyed by int with a list per key, and release helpers
 * work per fingerprint id. Several reads come as a plain form and an All form with the same
 * arguments.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of TrainedLineItemRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ITrainedLineItemRepository : IRepository, IDisposable
    {
        List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId);
        List<TrainedLineItem> GetTrainedLineItemsForFingerprint(int fingerprintId);
        List<int> GetAllTrainedLineItemIds();
        List<TrainedLineItem> GetAllTrainedLineItems();
        List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId);
        List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId, bool isProposal);
        void InsertTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);
        void UpdateTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);
        void DeleteTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);
        void DeleteTrainedLineItemDataForLineItemType(int lineItemTypeId);
        void UpdateTrainedLineItemDataForLineItemType(int typeToUpdate, int newTypeId);
        void DeleteTrainedLineItemDataForTable(int tableId);
        TrainedLineItem GetTrainedLineItem(int id);
        /// <summary>
        /// Returns an untyped object, so callers must cast to whatever the implementation hands
        /// back.
        /// </summary>
        object ReleaseLineItemsByFingerprintId(int fingerprintId);
        DateTime ReleaseForLineItemsExist(int fingerprintId);
        List<TrainedLineItem> GetTrainedLineItems();
        /// <summary>
        /// The method name says the result is grouped by set; arguments are fingerprint id first,
        /// then table id.
        /// </summary>
        Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        DateTime GetMaximumDateForTrainedLineItems(int fingerprinId);
        int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId);
        int GetCountOfTrainedLineItemsForFile(int fileId);
        void Refresh(TrainedLineItem trainedLineItem);
    }
}
