using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.QualityAssurance.RecognitionRate
{
    /// <summary>
    /// Combines the results of several runs into one item per archive and field.
    /// </summary>
    public class BestCaseMerger
    {

        //Ermitteln der "besten" Ergebnisse für jedes Feld in allen ausgewerteten Sondervorlagen
        public ICollection<StatisticRowItem> Merge(params ICollection<StatisticRowItem>[] list)
        {
            List<StatisticRowItem> resultItems = new List<StatisticRowItem>();

            // Only archive ids and Field-type names from the first collection drive the merge. Ids
            // or names found only in later collections are dropped.
            List<string> archiveIds = list.First().Select(x => x.ArchiveId).Distinct().ToList();
            List<string> fieldNames = list.First().Where(x => x.Type == StatisticRowItem.ItemType.Field).Select(x => x.FieldName).Distinct().ToList();
            List<string> lineitemNames = list.First().Where(x => x.Type == StatisticRowItem.ItemType.LineItem).Select(x => x.FieldName).Distinct().ToList();


            foreach (string archiveId in archiveIds)
            {
                var itemList = new List<StatisticRowItem>();
                foreach (var sr in list)
                {
                    itemList.AddRange(sr.Where(x => x.ArchiveId == archiveId));
                }

                foreach (string fieldName in fieldNames)
                {
                    // true sorts before false, so a run whose recognition equals the completed
                    // text wins, and Validity breaks ties. Equal items keep argument order because
                    // the sort is stable. Skipped if no collection has this field for the archive.
                    var bestCase = itemList.Where(x => x.FieldName == fieldName)
                        .OrderByDescending(x => x.RecEqualsCompl).ThenByDescending(x => x.Validity).FirstOrDefault();

                    if (bestCase != null)
                        resultItems.Add(bestCase);
                }
            }

            ICollection<StatisticRowItem> resultCollection = resultItems;

            return resultCollection;
        }
    }
}
