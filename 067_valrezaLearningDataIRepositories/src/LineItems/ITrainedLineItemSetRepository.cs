/*
 * Defines storage for trained line item sets and the TrainedLineItemSetLineItemData rows attached
 * to them. Each of the two entity kinds has its own insert, update and delete, a set is fetched by
 * id, and rows are listed either per set or per trained line item.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of TrainedLineItemSetRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ITrainedLineItemSetRepository : IRepository, IDisposable
    {
        TrainedLineItemSet GetTrainedLineItemSet (int id);
        void InsertTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet);
        void DeleteTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet);
        void UpdateTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet);
        /// <summary>
        /// Set rows are written separately from the set itself, so storing a TrainedLineItemSet
        /// together with its rows takes separate calls.
        /// </summary>
        void InsertTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        void DeleteTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        void UpdateTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForSetId (int setId);
        List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId (int setId);
    }
}
