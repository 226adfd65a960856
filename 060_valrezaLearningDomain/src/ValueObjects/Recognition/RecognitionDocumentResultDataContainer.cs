/*
 * Groups a document's recognition results into four field-keyed sets (sender, receiver, head and
 * knowledge-gathering), plus line-item tables keyed by table id. The query methods concatenate the
 * four sets in a fixed order. Import merges another container set by set, and Remove takes results
 * out of every set under their FieldId. Line-item tables take part only in Import and
 * GetAllLineItemDataTables.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class RecognitionDocumentResultDataContainer
    {
        public RecognitionResultsPerFieldId SenderData { get; } = new RecognitionResultsPerFieldId();

        public RecognitionResultsPerFieldId ReceiverData { get; } = new RecognitionResultsPerFieldId();

        public RecognitionResultsPerFieldId HeadData { get; } = new RecognitionResultsPerFieldId();

        public RecognitionResultsPerFieldId KnowledgeGatheringData { get; } = new RecognitionResultsPerFieldId();

        public LineItemDataTablePerTableId DataTableData { get; } = new LineItemDataTablePerTableId();

        public IEnumerable<RecognitionResult> GetAllRecognitionResults()
        {
            // Results come out in the order sender, receiver, head, knowledge-gathering. The four
            // calls run immediately, but Concat is evaluated only when the returned sequence is
            // enumerated.
            var results = SenderData.GetAllRecognitionResults()
                                    .Concat(ReceiverData.GetAllRecognitionResults())
                                    .Concat(HeadData.GetAllRecognitionResults())
                                    .Concat(KnowledgeGatheringData.GetAllRecognitionResults());

            return results;
        }

        public IEnumerable<RecognitionResult> GetAllRecognitionResultsByFieldId(int fieldId)
        {
            var results = SenderData.GetAllRecognitionResultsByFieldId(fieldId)
                                    .Concat(ReceiverData.GetAllRecognitionResultsByFieldId(fieldId))
                                    .Concat(HeadData.GetAllRecognitionResultsByFieldId(fieldId))
                                    .Concat(KnowledgeGatheringData.GetAllRecognitionResultsByFieldId(fieldId));

            return results;
        }

        public IEnumerable<RecognitionResult> GetAllRecognitionResultsByName(string name)
        {
            var results = SenderData.GetAllRecognitionResultsByName(name)
                                    .Concat(ReceiverData.GetAllRecognitionResultsByName(name))
                                    .Concat(HeadData.GetAllRecognitionResultsByName(name))
                                    .Concat(KnowledgeGatheringData.GetAllRecognitionResultsByName(name));

            return results;
        }

        public IEnumerable<LineItemDataTable> GetAllLineItemDataTables()
        {
            // Each entry's Value holds the tables for one table id, and SelectMany flattens them
            // into one sequence.
            var dataTables = DataTableData.SelectMany(item => item.Value);

            return dataTables;
        }

        public void Import(RecognitionDocumentResultDataContainer recognitionDocumentResultDataContainer)
        {
            // Merges the other container's sets into the matching sets of this one, one set at a
            // time. How existing entries are treated depends on each set type's Import.
            HeadData.Import(recognitionDocumentResultDataContainer.HeadData);
            ReceiverData.Import(recognitionDocumentResultDataContainer.ReceiverData);
            SenderData.Import(recognitionDocumentResultDataContainer.SenderData);
            KnowledgeGatheringData.Import(recognitionDocumentResultDataContainer.KnowledgeGatheringData);
            DataTableData.Import(recognitionDocumentResultDataContainer.DataTableData);
        }

        public void Remove(RecognitionResult recognitionResult)
        {
            // Null results and results without a positive FieldId are ignored, since the sets are
            // indexed by FieldId.
            if (recognitionResult == null || recognitionResult.FieldId <= 0)
            {
                return;
            }

            // The result is removed from each of the four sets under its FieldId. Line-item tables
            // are left as they are.
            HeadData[recognitionResult.FieldId].Remove(recognitionResult);
            ReceiverData[recognitionResult.FieldId].Remove(recognitionResult);
            SenderData[recognitionResult.FieldId].Remove(recognitionResult);
            KnowledgeGatheringData[recognitionResult.FieldId].Remove(recognitionResult);
        }

        public void Remove(IEnumerable<RecognitionResult> recognitionResults)
        {
            // A null sequence is ignored. Every element goes through the single-result Remove, so
            // null elements and non-positive FieldIds are skipped one by one.
            if (recognitionResults == null)
            {
                return;
            }

            foreach (var recognitionResult in recognitionResults)
            {
                Remove(recognitionResult);
            }
        }
    }
}
