/*
 * Groups the trained line items of every fingerprint into sets and stores each set together with
 * its links. MergeLineItems loads all fingerprints and makes repeated passes over each
 * fingerprint's items, asking the conflict-check service about each item. A merge verdict retypes
 * the item pair and restarts the pass, while the other verdicts file the item into numbered groups
 * in a dictionary. After a pass with no merge, the line item service writes that pass's groups as
 * TrainedLineItemSet records, with one link record for each item.
 */
using valreza.AF.Common.PageOcr.Nuance;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.LineItems
{
    public class LineItemUpdateService : ServiceBase.ServiceBase
    {
        public void UpdateTable()
        {
         
        }

        /// <summary>
        /// The type named by unknownTypeName is looked up once, and its Id marks merged items;
        /// clientId is only passed on to the conflict check.
        /// </summary>
        public void MergeLineItems(string unknownTypeName, int clientId)
        {
            var conflictService = ServiceFactory.Get<ILineItemConflictCheckService>();
            var fingerprintService = ServiceFactory.Get<IFingerprintService>();
            var lineItemService = ServiceFactory.Get<ILineItemService>();
            List<IFingerprint> fingerprints = fingerprintService.GetAllFingerprints();
            LineItemType lineItemUnknownType = lineItemService.GetLineItemType(unknownTypeName);
            foreach(var c in fingerprints)
            {
                var trainedLineItems = lineItemService.GetTrainedLineItemsForFingerprint(c.Id);
                var mergingContinues =  true;
                Dictionary<int, List<TrainedLineItem>> mergingDict = null;
                // Items listed here are skipped in later passes, so they end up in no group of the
                // final dictionary and get no set.
                var itemsAlreadyMerged = new List<TrainedLineItem>();

                // The loop is left only through the break when a pass finds no merge, because
                // mergingContinues stays true.
                while(mergingContinues)
                {

                    // The grouping is rebuilt on each pass, so only the groups of the last pass,
                    // the one without a merge, are stored below.
                    mergingDict  = new Dictionary<int, List<TrainedLineItem>>();
                    var numberOfMerges = 0;
                    foreach(var lineItem in trainedLineItems)
                    {

                        if(itemsAlreadyMerged.Any(cx => cx.Id == lineItem.Id))
                            continue;
                        // A new NuanceOcrPlugin is created for each check, and the table is
                        // fetched again using the item's TableId.
                        var result = conflictService.CheckForConflict(lineItem,
                                                                      c.Id,
                                                                      lineItemService.GetTable(lineItem.TableId),
                                                                      new NuanceOcrPlugin(),
                                                                      clientId,
                                                                      null);

                        if (result.LineItemCheckAction == LineItemCheckAction.AddToMergingDict)
                        {
                            numberOfMerges++;

                            // The partner is looked up by LineItemIdToMergeWith among this
                            // fingerprint's items; First throws if it is not among them.
                            var matchItem = trainedLineItems.First(cm => cm.Id == result.LineItemIdToMergeWith);
                            // If both items already carry the marker type, an earlier pass retyped
                            // them, so the item is excluded from now on; otherwise both are
                            // retyped, and the next pass sees them marked.
                            if (lineItem.LineItemTypeId == lineItemUnknownType.Id &&
                                matchItem.LineItemTypeId == lineItemUnknownType.Id)
                            {
                                //No Mixing of multiple different typeIds
                                itemsAlreadyMerged.Add(lineItem);
                            }
                            else
                            {
                                lineItem.LineItemTypeId = lineItemUnknownType.Id;
                                matchItem.LineItemTypeId = lineItemUnknownType.Id;
                            }

                            // Leaving the foreach after one merge makes the while loop start a
                            // fresh pass over the changed types.
                            break;
                        }
                        if (result.LineItemCheckAction == LineItemCheckAction.AddToNewSet)
                        {
                            // The count ends one past the last key when the keys are 1, 2, 3 and
                            // so on in insertion order. For example, with keys 1 and 2 it goes 1,
                            // 2, 3, and 3 becomes the new key.
                            var currentIndex = 1;
                            // A value of 0 means no group holds the partner, since keys start at
                            // 1; if several groups hold it, the last one found wins.
                            var matchingMergeEntriesKey = 0;
                            foreach(var mergeEntry in mergingDict)
                            {
                                if (mergeEntry.Key >= currentIndex)
                                    currentIndex++;
                                if(mergeEntry.Value.Any(cm => cm.Id == result.LineItemIdToMergeWith))
                                {
                                    matchingMergeEntriesKey = mergeEntry.Key;
                                }
                            }
                            if(matchingMergeEntriesKey > 0)
                            {
                                mergingDict[matchingMergeEntriesKey].Add(lineItem);

                            }
                            else
                            {
                                mergingDict.Add(currentIndex, new List<TrainedLineItem>());
                                mergingDict[currentIndex].Add(lineItem);
                            }
                        }
                        if (result.LineItemCheckAction == LineItemCheckAction.LeaveItAlone)
                        {
                            // This uses the same next-key count as above, and an item left alone
                            // always opens a group of its own.
                            var currentIndex = 1;
                            foreach(var mergeEntry in mergingDict)
                            {
                                if (mergeEntry.Key >= currentIndex)
                                    currentIndex++;
                            }
                            mergingDict.Add(currentIndex, new List<TrainedLineItem>());
                            mergingDict[currentIndex].Add(lineItem);
                        }
                    }
                    if (numberOfMerges == 0)
                    {
                        break;

                    }
                }
                var alreadyMergedLineItems = new List<TrainedLineItem>();
                foreach (var kvp in mergingDict)
                {
                    // Each group gets its own set record, and the link rows take the set's Id as
                    // it stands after Insert.
                    var trainedLineItemSet = new TrainedLineItemSet();
                    lineItemService.Insert(trainedLineItemSet);
                    // Distinct drops repeated entries in the group, by the item type's equality,
                    // before the links are written.
                    foreach(var trainedLineItem in kvp.Value.Distinct())
                    {
                        var dbTrainedLineItemSetLinkData = new TrainedLineItemSetLineItemData();
                        dbTrainedLineItemSetLinkData.TrainedLineItemId = trainedLineItem.Id;
                        dbTrainedLineItemSetLinkData.TrainedLineItemSetId = trainedLineItemSet.Id;
                        lineItemService.Insert(dbTrainedLineItemSetLinkData);
                        alreadyMergedLineItems.Add(trainedLineItem);

                    }
                }

            }

        }
    }
}
