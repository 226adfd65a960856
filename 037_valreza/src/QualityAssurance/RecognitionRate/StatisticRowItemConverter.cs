/*
 * Maps recognition data onto StatisticRowItem objects. One overload flattens QS column results
 * into one line-item row per cell, and the other copies a single RecognitionResult into one row.
 * Neither compares values itself; the match flag is taken over from the source.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.LineItemQs.Manager;
using valreza.QualityAssurance.LineItems.Manager;

namespace valreza.QualityAssurance.RecognitionRate
{
    public class StatisticRowItemConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticRowItemConverter));

        /// <summary>
        /// Rows come out grouped by column, in the dictionary's enumeration order, with one row per
        /// cell result; an empty dictionary gives an empty list.
        /// </summary>
        public List<StatisticRowItem> Convert(Dictionary<string,  LineItemQs.Manager.ColumnResult> columnResults)
        {
            // Logs the number of columns, not the number of cells.
            _log.InfoFormat("Convert ColumnResults {0}", columnResults.Count);
            var statisticRowItems = new List<StatisticRowItem>();
            foreach (LineItemQs.Manager.ColumnResult columnResult in columnResults.Values)
            {
                foreach (CellResult cellResult in columnResult.CellResults)
                {
                    var statisticRowItem = new StatisticRowItem();
                    statisticRowItem.ArchiveId = cellResult.ArchiveId;
                    statisticRowItem.FieldName = cellResult.Columnname;
                    statisticRowItem.CompletedText = cellResult.CompletedText;
                    statisticRowItem.RecognizedText = cellResult.RecognizedText;
                    // The comparison already made by the QS run is carried over as the match flag.
                    statisticRowItem.RecEqualsCompl = cellResult.Equal;
                    statisticRowItem.OcrSource = cellResult.OcrSource;
                    statisticRowItem.RecognitionSource = cellResult.RecognitionSource;
                    statisticRowItem.TrainedLineItemId = cellResult.TrainedLineItemId;
                    statisticRowItem.Validity = cellResult.Validity;
                    // Every row from this overload is typed LineItem; the single-result overload
                    // leaves Type unset.
                    statisticRowItem.Type = StatisticRowItem.ItemType.LineItem;
                    statisticRowItems.Add(statisticRowItem);
                }
            }
            return statisticRowItems;
        }

        /// <summary>
        /// Copies one result's values into a new row, puts fileName into FileName, and does not set
        /// Type.
        /// </summary>
        public StatisticRowItem Convert(RecognitionResult recognitionResult, string fileName)
        {
            _log.InfoFormat("Convert RecognitionResult {0}", recognitionResult.Id);
            var statisticRowItem = new StatisticRowItem();
            statisticRowItem.ArchiveId = recognitionResult.ArchiveId;
            statisticRowItem.FieldName = recognitionResult.FieldName;
            statisticRowItem.CompletedText = recognitionResult.CompletionText;
            statisticRowItem.FileName = fileName;
            statisticRowItem.RecognizedText = recognitionResult.Text;
            statisticRowItem.RecognitionSource = recognitionResult.RecognitionSource;
            statisticRowItem.OcrSource = recognitionResult.OcrSource;
            statisticRowItem.Validity = recognitionResult.Validity;
            // A single result carries no trained line item, so this is fixed at 0.
            statisticRowItem.TrainedLineItemId = 0;
            statisticRowItem.LearningFieldId = recognitionResult.LearningFieldId;
            statisticRowItem.FieldTableCloudId = recognitionResult.FieldTableCloudId;
            // The match flag is the result's own RecognitionEqualsCompletion; callers may
            // recompute it afterwards.
            statisticRowItem.RecEqualsCompl = recognitionResult.RecognitionEqualsCompletion;

            return statisticRowItem;
        }
    }
}
