/*
 * Gives ITrainedLineItemRepository a web-side class that forwards trained line item work to Proxy
 * and hands the proxy's results back as received. Entities, ids and the isProposal flag go through
 * unchanged. The unit of work passed to the constructor goes only to RepositoryBase, and the
 * forwarding methods here neither read it nor keep any state between calls. Nothing in this class
 * catches exceptions, so a failing proxy call reaches the caller directly.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.AF.Data.UnitOfWork;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Data.Repositories.Web.LineItems
{
    public class TrainedLineItemRepositoryWeb : RepositoryBase, ITrainedLineItemRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainedLineItemRepositoryWeb));

        #region Implementation of ITrainedLineItemRepository

        /// <summary>
        /// Hands the unit of work straight to RepositoryBase; no member declared in this class
        /// keeps or reads it.
        /// </summary>
        public TrainedLineItemRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// The entity and the isProposal flag go to the proxy together and untouched. The update
        /// and delete below use the same shape, so one call covers both proposal and non-proposal
        /// data.
        /// </summary>
        public void InsertTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            Proxy.InsertTrainedLineItemData(trainedLineItem, isProposal);
        }

        public void UpdateTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            Proxy.UpdateTrainedLineItemData(trainedLineItem, isProposal);
        }

        public void DeleteTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            Proxy.DeleteTrainedLineItemData(trainedLineItem, isProposal);
        }

        public void DeleteTrainedLineItemDataForLineItemType(int lineItemTypeId)
        {
            throw new NotImplementedException();
        }

        public void UpdateTrainedLineItemDataForLineItemType(int typeToUpdate, int newTypeId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the proxy's list itself, with no copy, filter or null check here, so an empty or
        /// null result from the proxy reaches the caller as is.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId)
        {
            return Proxy.GetTrainedLineItemsForSupplier(supplierId);
        }

        public List<TrainedLineItem> GetTrainedLineItemsForFingerprint(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Forwards the fingerprint id alone and returns the proxy's list unchanged.
        /// </summary>
        public List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId)
        {
            return Proxy.GetAllTrainedLineItemsForFingerprint(fingerprintId);
        }

        /// <summary>
        /// The isProposal flag goes to the proxy beside the file id, so one file can yield
        /// different lists depending on the flag the caller passes.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId, bool isProposal)
        {
            return Proxy.GetTrainedLineItemsForFile(fileId, isProposal);
        }

        /// <summary>
        /// The table id is the only key sent; which rows go is decided entirely by the proxy.
        /// </summary>
        public void DeleteTrainedLineItemDataForTable(int tableId)
        {
            Proxy.DeleteTrainedLineItemDataForTable(tableId);
        }

        public TrainedLineItem GetTrainedLineItem(int id)
        {
            return Proxy.GetTrainedLineItem(id);
        }

        /// <summary>
        /// The result is typed object, so callers must cast it themselves; this method converts
        /// nothing.
        /// </summary>
        public object ReleaseLineItemsByFingerprintId(int fingerprintId)
        {
            return Proxy.ReleaseLineItemsByFingerprintId(fingerprintId);
        }

        /// <summary>
        /// DateTime is a value type, so this result can never be null; any "nothing found" case has
        /// to show up in the date value the proxy sends back.
        /// </summary>
        public DateTime ReleaseForLineItemsExist(int fingerprintId)
        {
            return Proxy.ReleaseForLineItemsExist(fingerprintId);
        }

        public List<TrainedLineItem> GetTrainedLineItems()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The ids go in the order fingerprintId, tableId. The dictionary arrives keyed by an int,
        /// with a list of trained line items under each key, exactly as the proxy built it.
        /// </summary>
        public Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            return Proxy.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);
        }

        public Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            throw new NotImplementedException();
        }

        public DateTime GetMaximumDateForTrainedLineItems(int fingerprinId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the proxy's count unchanged, with both ids passed in the same order they are
        /// received.
        /// </summary>
        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId)
        {
            return Proxy.GetCountOfTrainedLineItemsForFingerprintAndFile(fingerprintId, fileId);
        }

        public int GetCountOfTrainedLineItemsForFile(int fileId)
        {
            throw new NotImplementedException();
        }

        public void Refresh(TrainedLineItem trainedLineItem)
        {
            throw new NotImplementedException();
        }

        public void DeleteProposalsForFile(int fileId)
        {
            throw new NotImplementedException();
        }

        #endregion

        public List<int> GetAllTrainedLineItemIds()
        {
            throw new NotImplementedException();
        }

        public List<TrainedLineItem> GetAllTrainedLineItems()
        {
            throw new NotImplementedException();
        }
    }
}
