/*
 * Marks every recognition result that sits in a line-item table cell as a line-item result. The
 * document entry point walks the final tables first and then the possible tables. The overloads
 * flatten lists of table lists down to single tables, rows and cells. Cells without a result are
 * skipped, and a flag that is already set is never cleared here.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.LearningSolution
{
    public class IsLineItemResultUpdater
    {
        public void Update(RecognitionDocument recognitionDocument)
        {
            Update(recognitionDocument.GetFinalDataTables());
            Update(recognitionDocument.GetPossibleDataTables());
        }

        public void Update(IEnumerable<List<LineItemDataTable>> currentDocumentDataTables)
        {
            foreach (List<LineItemDataTable> lineItemDataTables in currentDocumentDataTables)
            {
                Update(lineItemDataTables);
            }
        }


        public void Update(IEnumerable<LineItemDataTable> currentDocumentDataTables)
        {
            foreach (LineItemDataTable lineItemDataTable in currentDocumentDataTables)
            {
                Update(lineItemDataTable);
            }
        }


        private void Update(LineItemDataTable lineItemDataTable)
        {
            foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
            {
                foreach (LineItemDataCell lineItemDataCell in lineItemDataRow)
                {
                    if (lineItemDataCell.RecognitionResult != null)
                    {
                        lineItemDataCell.RecognitionResult.IsLineItemResult = true;
                    }
                }
            }
        }
    }
}
