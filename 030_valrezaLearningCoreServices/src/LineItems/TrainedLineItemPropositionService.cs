/*
 * Stores, deletes and reuses trained line item proposals together with the formats attached to
 * their cells. Insert, Update and Delete each open their own unit of work, log and rethrow any
 * exception, and commit only after all their steps succeed. GetTrainedLineItemPropositions gathers
 * the proposals of every file that shares an archive id and loads their formats.
 * RunTrainedLineItemPropositionFromStatistic uses those proposals: it switches off any proposal
 * that overlaps a row of the document's recognised table, saving each one through Update without
 * touching its formats.
 */
namespace valreza.Learning.Core.Services.LineItems
{
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using valreza.AF.Common.Logging;
    using valreza.AF.Core.Services;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.CaptureThis.Common;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Files;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.LineItems;
    using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
    using valreza.Learning.Domain.ValueObjects.CI;
    using valreza.AF.Data.UnitOfWork;
    using valreza.Learning.Data.IRepositories.LineItems;

    public class TrainedLineItemPropositionService : Core.ServiceBase.ServiceBase, ITrainedLineItemPropositionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (TrainedLineItemPropositionService));

        /// <summary>
        /// Writes the line item data, then links each attached format to this proposal and cell by
        /// giving it a content container. Formats with Id 0 or less are inserted; the others are
        /// updated. Everything is committed together at the end.
        /// </summary>
        public void Insert(TrainedLineItem trainedLineItem)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var trainedLineItemRepository = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                    trainedLineItemRepository.InsertTrainedLineItemData(trainedLineItem, true);

                    var formatService = ServiceFactory.Get<IFormatService>(unitOfWork);
                    foreach (var cellDataEntry in trainedLineItem.Data.TrainedCells)
	                {
                        if (cellDataEntry.Value.AttachedFormats != null)
                        {
                            // Persist format data
                            foreach (var formatDbAttachedFormat in cellDataEntry.Value.AttachedFormats)
                            {
                                var container = new CiDbContentContainer();
                                container.TrainedLineItemProposalId = trainedLineItem.Id;
                                // The container points at this proposal and at the cell's key as
                                // field id, so the same container values can find these formats
                                // again in Update.
                                container.FieldTypeId = 0; //LineItemTableColumnData type == 0
                                container.FieldId = (int) cellDataEntry.Key;
                                formatDbAttachedFormat.CiContentContainer = container;

                                if (formatDbAttachedFormat.Id <= 0)
                                    formatService.InsertAttachedFormat(formatDbAttachedFormat);
                                else
                                    formatService.UpdateAttachedFormat(formatDbAttachedFormat);
                            }
                        }
	                }

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The deleted event is raised only after the commit succeeds, so listeners never hear
        /// about a delete that failed to persist.
        /// </summary>
        public void Delete(TrainedLineItem trainedLineItem)
        {
            if (trainedLineItem == null)
                throw new ArgumentNullException(nameof(trainedLineItem));

            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var trainedLineItemRepository = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                    trainedLineItemRepository.DeleteTrainedLineItemData(trainedLineItem, true);

                    unitOfWork.Commit();

                    EventManager.OnTrainedLineItemDeleted(trainedLineItem);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Pass withoutFormats = true to save only the line item data, for example when only Active
        /// changes. Otherwise every format is rewritten: the stored formats are deleted, then the
        /// current ones are inserted again.
        /// </summary>
        public void Update(TrainedLineItem trainedLineItem, bool withoutFormats = false)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var trainedLineItemRepository = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                    trainedLineItemRepository.UpdateTrainedLineItemData(trainedLineItem, true);

                    if (!withoutFormats)
                    {
                        var formatService = ServiceFactory.Get<IFormatService>(unitOfWork);
                        // Deleted formats are not part of the trained line item data, so they must be deleted accordingly
                        foreach (int key in trainedLineItem.Data.TrainedCells.Keys)
                        {
                            var container = new CiDbContentContainer
                            {
                                TrainedLineItemProposalId = trainedLineItem.Id,
                                FieldTypeId = 0, //LineItemTableColumnData type == 0
                                FieldId = key
                            };

                            var formatDbAttachedFormats = formatService.GetAttachedFormats(container, false, true);
                            foreach (var formatDbAttachedFormat in formatDbAttachedFormats)
                            {
                                formatService.DeleteAttachedFormat(formatDbAttachedFormat);
                            }
                        }

                        // Process new/edited data:
                        foreach (var cellDataEntry in trainedLineItem.Data.TrainedCells)
                        {
                            if (cellDataEntry.Value.AttachedFormats != null)
                            {
                                // Persist format data
                                foreach (var formatDbAttachedFormat in cellDataEntry.Value.AttachedFormats)
                                {
                                    // Setting Id to -1 makes every format a new row. The rows it
                                    // had before were deleted just above, so updating them in
                                    // place is not possible.
                                    formatDbAttachedFormat.Id = -1;
                                    formatDbAttachedFormat.CiContentContainer = new CiDbContentContainer
                                    {
                                        TrainedLineItemProposalId = trainedLineItem.Id,
                                        FieldTypeId = 0, //LineItemTableColumnData type == 0
                                        FieldId = cellDataEntry.Key
                                    };

                                    formatService.InsertAttachedFormat(formatDbAttachedFormat);
                                }
                            }
                        }
                    }

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any linked data cell of any row in the table lies on the same
        /// page as one of the proposal's trained cells and its region intersects that cell's
        /// region. Returns false if the table or the proposal is null, or if the table has no rows.
        /// </summary>
        private bool HasRowInTrainingTable(LineItemDataTable trainingTable, TrainedLineItem proposal)
        {
            if (proposal != null && trainingTable != null)
            {
                foreach (var trainingRow in trainingTable.Rows)
                {
                    foreach (var dataCell in trainingRow.LinkedDataCells)
                    {
                        var matchingTrainedCellsCount = proposal.Data.TrainedCells.Count(c =>
                            c.Value.Page == dataCell.Page && c.Value.Region.IntersectsWith(dataCell.Region));
                        if (matchingTrainedCellsCount > 0)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Proposals are stored per file, so all files sharing the archive id are collected first.
        /// Their proposals are then concatenated, their attached formats are loaded, and each one
        /// is marked as a library statistic. If no file is found, an empty list is returned.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemPropositions(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var fileService = ServiceFactory.Get<IFileService>(unitOfWork);
                // get all files with the same archive id, else there is no relation between a single file and the propsed data
                List<File> files = fileService.GetFilesByArchiveId(archiveId);
                if (files != null && files.Any())
                {
                    var trainedPropositions = new List<TrainedLineItem>();
                    var trainingLineItemRepository = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);

                    foreach (var file in files)
                    {
                        trainedPropositions.AddRange(trainingLineItemRepository.GetTrainedLineItemsForFile(file.Id, true));
                    }

                    var formatService = ServiceFactory.Get<IFormatService>(unitOfWork);
                    // The format cache is initialised before FillAttachedFormats, because that
                    // step goes through this same format service.
                    formatService.InitCache(false);
                    FillAttachedFormats(formatService, trainedPropositions);

                    unitOfWork.Commit();

                    foreach (var proposedTrainedLineItem in trainedPropositions)
                    {
                        // set as library model
                        proposedTrainedLineItem.Source = RecognitionSource.LibraryStatistic;
                    }

                    return trainedPropositions;
                }
            }
            return new List<TrainedLineItem>();
        }

        /// <summary>
        /// Trained cells load formats under their dictionary key as field id. Undefined cells have
        /// no key and use -1.
        /// </summary>
        private static void FillAttachedFormats(IFormatService formatService, IEnumerable<TrainedLineItem> trainedLineItems)
        {
            foreach (var trainedLineItem in trainedLineItems)
            {
                foreach (var cellData in trainedLineItem.Data.TrainedCells)
                {
                    LineItemService.FillFormats(formatService, cellData.Value, trainedLineItem, true, cellData.Key);
                }

                foreach (var cellData in trainedLineItem.Data.UndefinedCells)
                {
                    LineItemService.FillFormats(formatService, cellData, trainedLineItem, true, -1);
                }
            }
        }

        /// <summary>
        /// Does nothing for a null document or when the table named "Invoice Line Items" is
        /// missing. For each file of the document's archive, each stored proposal is made inactive
        /// when the document's possible table already has a row that overlaps it, and active
        /// otherwise.
        /// </summary>
        public void RunTrainedLineItemPropositionFromStatistic(RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null)
                return;

            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                LineItemTable lineItemTable = lineItemService.GetLineItemTable("Invoice Line Items");
                if (lineItemTable != null)
                {
                    var fileService = ServiceFactory.Get<IFileService>(unitOfWork);

                    // get all files with the same archive id, else there is no relation between a single file and the propsed data
                    List<File> files = fileService.GetFilesByArchiveId(recognitionDocument.ArchiveId);

                    if (files != null && files.Any())
                    {
                        foreach (var file in files)
                        {
                            // get trained proposed saved line items
                            List<TrainedLineItem> trainedPropositions = GetTrainedLineItemPropositions(file.ArchiveId);

                            // get possible table of the line item
                            LineItemDataTable possibleTable = recognitionDocument.GetPossibleTable(lineItemTable.Id, default(RecognitionSource));

                            // A file without proposals is skipped before any format cache setup.
                            if (!trainedPropositions.Any())
                            {
                                continue;
                            }

                            var formatService = ServiceFactory.Get<IFormatService>(unitOfWork);
                            formatService.InitCache(false);

                            foreach (var trainedProposition in trainedPropositions)
                            {
                                bool hasRow = HasRowInTrainingTable(possibleTable, trainedProposition);
                                trainedProposition.Active = !hasRow;
                                // Each Update commits in its own unit of work, so changes made to
                                // earlier proposals stay saved even if a later one throws.
                                Update(trainedProposition, withoutFormats: true);
                            }
                        }
                    }
                }

                unitOfWork.Commit();
            }
        }
    }
}
