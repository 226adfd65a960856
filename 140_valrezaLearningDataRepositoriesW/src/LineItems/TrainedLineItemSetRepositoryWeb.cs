/*
 * Gives ITrainedLineItemSetRepository a web-side class that forwards set and per-set line item
 * data calls to Proxy. Entities are passed unchanged, and lists come back exactly as the proxy
 * returns them. The class derives from RepositoryBase, which takes the unit of work. It keeps no
 * fields that these calls use, and it catches no exceptions, so proxy failures surface to the
 * caller.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.AF.Data.UnitOfWork;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web.LineItems
{
    public class TrainedLineItemSetRepositoryWeb : RepositoryBase, ITrainedLineItemSetRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainedLineItemSetRepositoryWeb));

        #region ITrainedLineItemSetRepository Members

        /// <summary>
        /// Passes the unit of work to RepositoryBase and does nothing else.
        /// </summary>
        public TrainedLineItemSetRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public TrainedLineItemSet GetTrainedLineItemSet(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets and their line item data are written through separate proxy calls. A caller that
        /// creates a set together with its line item data has to make the insert calls itself, in
        /// whatever order the proxy requires.
        /// </summary>
        public void InsertTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            Proxy.InsertTrainedLineItemSet(trainedLineItemSet);
        }

        public void DeleteTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            Proxy.DeleteTrainedLineItemSet(trainedLineItemSet);
        }

        public void UpdateTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            Proxy.UpdateTrainedLineItemSet(trainedLineItemSet);
        }

        /// <summary>
        /// Works on the link records between a set and a trained line item, not on the set itself;
        /// update and delete below follow the same one-call forwarding.
        /// </summary>
        public void InsertTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            Proxy.InsertTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public void DeleteTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            Proxy.DeleteTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public void UpdateTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            Proxy.UpdateTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public System.Collections.Generic.List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForSetId(int setId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Looks the link records up by the trained line item's id and returns the proxy's list
        /// with no copy or filter.
        /// </summary>
        public System.Collections.Generic.List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId)
        {
            return Proxy.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItemId);
        }

        #endregion
    }
}
