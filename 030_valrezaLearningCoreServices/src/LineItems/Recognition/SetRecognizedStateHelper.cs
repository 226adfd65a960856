/*
 * Sets or clears the Recognized flag on OCR items: either on the current items of a row's cells,
 * or on all word, short-group and long-group items of a page reader.
 */
using System;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class SetRecognizedStateHelper
    {
        /// <summary>
        /// Throws for a null row, and expects every cell from GetAllLearningCellResults to carry an
        /// OcrItem.
        /// </summary>
        public static void SetRecognizedState(LearningRowResult2 rowResult, bool recognized = false)
        {
            if (rowResult == null) throw new ArgumentNullException("rowResult");

            var results = rowResult.GetAllLearningCellResults();
            foreach (var cellResult in results)
            {
                cellResult.OcrItem.Recognized = recognized;
            }
        }

        public static void ResetRecognizedState(SinglePageResultReader reader)
        {
            // Clears the flag on all of the reader's items.
            SetRecognizedState(reader, false);
        }

        /// <summary>
        /// A null reader or a null collection is skipped rather than raising an error.
        /// </summary>
        public static void SetRecognizedState(SinglePageResultReader reader, bool recognized)
        {
            if (reader != null)
            {
                if (reader.Words != null)
                {
                    foreach (OcrItem ocrItem in reader.Words)
                    {
                        ocrItem.Recognized = recognized;
                    }
                }

                if (reader.ShortGroups != null)
                {
                    foreach (OcrItem ocrItem in reader.ShortGroups)
                    {
                        ocrItem.Recognized = recognized;
                    }
                }

                if (reader.LongGroups != null)
                {
                    foreach (OcrItem ocrItem in reader.LongGroups)
                    {
                        ocrItem.Recognized = recognized;
                    }
                }
            }
        }
    }
}
