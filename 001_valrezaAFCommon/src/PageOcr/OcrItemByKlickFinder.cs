/*
 * Finds the OCR words of a page that lie under a clicked point or overlap a selected rectangle,
 * and returns them typed as one of two concrete item classes. Each public method calls one of two
 * private GetItems overloads, which scan page.Words. It then copies the hits into an array of the
 * requested type and keeps the order of page.Words.
 */
using System.Drawing;
using System.Linq;

namespace valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr.Quick;

    public static class OcrItemByKlickFinder
    {
        /// <summary>
        /// Get the next Items to a point 
        /// </summary>
        public static OcrItem[] GetOcrItems(IOcrPage page, Point point)
        {
            // Each hit is cast to OcrItem, so a word of any other IOcrItem type makes this throw
            // InvalidCastException rather than being skipped.
            var items = (GetItems(page, point)).ToArray();
            OcrItem[] list = new OcrItem[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                list[i]=(OcrItem)items[i];
            }
            return list;
        }
    
        public static OcrItem[] GetOcrItems(IOcrPage page, Rectangle region)
        {
            var items = (GetItems(page, region)).ToArray();
            OcrItem[] list = new OcrItem[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                list[i]=(OcrItem)items[i];
            }
            return list;
        }
        public static OcrItemQuick[] GetOcrItemQuicks(IOcrPage page, Point point)
        {
            var items = (GetItems(page, point)).ToArray();
            OcrItemQuick[] list = new OcrItemQuick[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // The same cast rule applies here: a word that is not an OcrItemQuick throws
                // InvalidCastException.
                list[i]=(OcrItemQuick)items[i];
            }
            return list;
        }
    
        public static OcrItemQuick[] GetOcrItemQuicks(IOcrPage page, Rectangle region)
        {
            var items = (GetItems(page, region)).ToArray();
            OcrItemQuick[] list = new OcrItemQuick[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                list[i]=(OcrItemQuick)items[i];
            }
            return list;
        }
        private static IOcrItem[] GetItems(IOcrPage page, Point point)
        {
            List<IOcrItem> list = new List<IOcrItem>();
            
                foreach (var ocrItem in page.Words)
                {
                    // Rectangle.Contains is half-open, so a word at X=10 with Width=20 holds
                    // clicks at x from 10 to 29, and a click at x=30 misses it.
                    if (ocrItem.ItemRegion.Contains(point))
                    {
                        list.Add(ocrItem);
                    }
                }
            
            return list.ToArray();
        }

        private static IOcrItem[] GetItems(IOcrPage page, Rectangle searchRegion)
        {
            // The edge test is inclusive. A word with Right=30 matches a search rectangle with
            // Left=30, so words that only touch the region count as hits.
            var b =
            page.Words.Where((v) =>
                    v.ItemRegion.Right >= searchRegion.Left &&
                    v.ItemRegion.Bottom >= searchRegion.Top &&
                    v.ItemRegion.Left <= searchRegion.Right &&
                    v.ItemRegion.Top <= searchRegion.Bottom)
                .ToArray();
            // The hits from this first pass are returned whenever there are any. Only an empty
            // result falls through to the IntersectsWith scan.
            if (b.Any())
                return b;
            
            List<IOcrItem> list = new List<IOcrItem>();

            foreach (var ocrItem in page.Words)
            {
                if (ocrItem.ItemRegion.IntersectsWith(searchRegion))
                {
                    list.Add(ocrItem);
                }
            }

            return list.ToArray();
        }
      

    }
