/*
 * Gives every OCR item on a page a Line number, written into the item. Items are sorted top to
 * bottom, then left to right, and split into horizontal items and the rest. Among horizontal
 * items, a new line starts whenever an item's vertical centre strays from the previous item's
 * centre by more than a tolerance. Vertical items are numbered after them in the same way, using
 * horizontal centres. The tolerance comes from the item that opened the current line and is reset
 * at each new line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr
{
    public class OcrLineSetterV2 : IOcrLineSetter
    {
        public void SetLines(OcrItem[] allOcrWords)
        {
            if (allOcrWords == null || allOcrWords.Length == 0)
            {
                return;
            }
            
            int lineNumber = 1;
            var sorted = new OcrItem[allOcrWords.Length];
            int ix = 0;

            List<OcrItem> allItemsInMemory = allOcrWords.OrderBy(itemsByHeight => itemsByHeight.Region.Y).ThenBy(x => x.Region.Left).ToList();

            // An item counts as horizontal when it is no taller than it is wide, or when its
            // ocrText has one or two characters whatever its shape, so a tall single letter still
            // joins a text line.
            List<OcrItem> horizontalWords = allItemsInMemory
                .Where(item => item.Region.Height <= item.Region.Width || (1 <= item.ocrText.ToCharArray().Count() && item.ocrText.ToCharArray().Count() < 3))
                .OrderBy(itemsByHeight => itemsByHeight.Region.Y).ThenBy(x => x.Region.Left).ToList();
            // Each Contains call scans horizontalWords, so this split grows with the square of the
            // item count.
            List<OcrItem> verticalWords = allItemsInMemory.Where(x => !horizontalWords.Contains(x)).ToList();

            // Set line numbers for horizontal words
            int yTolerance = 0;
            for (int i = 0; i < horizontalWords.Count; i++)
            {
                OcrItem ocr = horizontalWords.ElementAt(i);
                
                if (i == 0)
                {
                    ocr.Line = lineNumber;
                    yTolerance = GetYToleranceByWordSize(ocr.Region.Height);
                }
                else
                {
                    OcrItem previusOcr = horizontalWords.ElementAt(i-1);
                    
                    int curOcrCenter = ocr.Region.Top  + ocr.Region.Height/2;
                    int prevOrCCenter = previusOcr.Region.Top  + previusOcr.Region.Height/2;
                    
                    // The comparison is with the previous item in sort order, not with the line's
                    // first item. An opening word 30 high gives a tolerance of 10: a following
                    // centre of 112 against 105 stays on the same line, while 120 against 105
                    // starts the next line.
                    if (MathExtensions.IsSimilar(curOcrCenter, prevOrCCenter, yTolerance))
                    {
                        ocr.Line = lineNumber;
                    }
                    else
                    {
                        yTolerance = GetYToleranceByWordSize(ocr.Region.Height);
                        lineNumber++;
                        ocr.Line = lineNumber;
                    }
                }

                sorted[ix] = ocr;
                ix++;
            }
            
            // Set line numbers for vertical words
            lineNumber++;
            // lineNumber was incremented just before this, so vertical numbering starts one past
            // the last horizontal line; with no horizontal items it starts at 2.
            int xTolerance = 0;
            for (int i = 0; i < verticalWords.Count; i++)
            {
                OcrItem ocr = verticalWords.ElementAt(i);
                if (i == 0)
                {
                    ocr.Line = lineNumber;
                    xTolerance = GetYToleranceByWordSize(ocr.Region.Width);
                }
                else
                {
                    OcrItem previusOcr = verticalWords.ElementAt(i-1);
                    int curOcrCenter = ocr.Region.Left + ocr.Region.Width /2;
                    int prevOrCCenter = previusOcr.Region.Left + previusOcr.Region.Width /2;
                    
                    if (MathExtensions.IsSimilar(curOcrCenter, prevOrCCenter, xTolerance))
                    {
                        ocr.Line = lineNumber;
                    }
                    else
                    {
                        xTolerance = GetYToleranceByWordSize(ocr.Region.Width);
                        lineNumber++;
                        ocr.Line = lineNumber;
                    }
                }
                
                sorted[ix] = ocr;
                ix++;
            }
        }

        /// <summary>
        /// Returns a third of the size, so 45 gives 15; a size of 0 or 1 falls back to
        /// RegionExtensions.MMToTwips(1). It serves for both heights and widths.
        /// </summary>
        private int GetYToleranceByWordSize(int size)
        {
            int r = RegionExtensions.MMToTwips(1);
            int s = size;
            if (s > 1)
            {
                r = s / 3;
            }

            return r;
        }
    }
}
