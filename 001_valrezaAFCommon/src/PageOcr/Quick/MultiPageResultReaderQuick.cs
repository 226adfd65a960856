/*
 * Holds the OCR results of a document as an ordered list of per-page results and answers
 * page-level queries by handing them to the matching page. Each page keeps a back-reference to
 * this collection through its Parent property. Add sets that link, the OcrPages setter and Clear
 * remove it from the outgoing pages, and UpdateParentsInOcrPages sets it again on every page held.
 * Region lookups pick a page by its position in the list, while GetPage searches by each page's
 * own Page number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr.Quick
{
    /// <summary>
    /// contains all recognized character details for all pages
    /// </summary>
    [Serializable]
    public class MultiPageResultReaderQuick : IOcrPageCollection, IEnumerable<SinglePageResultReaderQuick> {
        /// <summary>
        /// Can become null only if null is assigned through OcrPages; the OcrPages getter then
        /// recreates an empty list.
        /// </summary>
        private List<SinglePageResultReaderQuick>? ocrPages;

        /// <summary>
        /// analyzing file name (for example a *.tiff file name)
        /// </summary>
        private string? fileName;
        private OcrType _ocrType;

        /// <summary>
        /// constructor
        /// </summary>
        public MultiPageResultReaderQuick() {
            ocrPages = [];
        }

        /// <summary>
        /// a collection of single page results for each page
        /// </summary>
        public List<SinglePageResultReaderQuick> OcrPages {
            get {
                if (ocrPages == null) {
                    ocrPages = [];
                }

                return ocrPages;
            }
            set {
                // Pages being replaced lose their Parent link, but pages in the new list keep
                // whatever Parent they had until UpdateParentsInOcrPages is called.
                ResetParentsInOcrPages();
                ocrPages = value;
            }
        }

        public void Add(SinglePageResultReaderQuick ocrPage) {
            ocrPage.Parent = this;
            OcrPages.Add(ocrPage);
        }

        /// <summary>
        /// The page's parent field is marked NonSerialized, so this is how every held page is
        /// pointed back at this collection, for example after deserialization.
        /// </summary>
        public void UpdateParentsInOcrPages() {
            if (ocrPages != null) {
                foreach (SinglePageResultReaderQuick ocrPage in ocrPages) {
                    ocrPage.Parent = this;
                }
            }
        }
        private void ResetParentsInOcrPages() {
            if (ocrPages != null) {
                foreach (SinglePageResultReaderQuick ocrPage in ocrPages) {
                    ocrPage.Parent = null;
                }
            }
        }

        public void Clear() {
            ResetParentsInOcrPages();
            ocrPages.Clear();
        }

        public int PageCount {
            get {
                return ocrPages.Count;
            }
        }

        public string? Filename {
            get {
                return fileName;
            }
            set {
                fileName = value;
            }
        }

        /// <summary>
        /// Matches each page's Page property rather than its list position, and returns null when
        /// no page carries that number.
        /// </summary>
        public SinglePageResultReaderQuick? GetPage(int page) {
            if (ocrPages == null) {
                return null;
            }

            return ocrPages.FirstOrDefault(c => c.Page == page);
        }

        /// <summary>
        /// List of returned words OCR for the specified region
        /// </summary>
        /// <param name="region"> reading range </param>
        /// <param name="page"> page number</param>
        /// <returns>List</returns>
        public List<string> GetItemsAtRectangle(Rectangle region, int page) {
            // The one-based page number is used as a list index, so page 1 reads ocrPages[0];
            // zero, negative or past-the-end numbers give an empty list.
            if (page > 0 && (page - 1) < PageCount) {
                return ocrPages[page - 1].GetItemsAtRectangle(region);
            }

            return new List<string>();
        }

        /// <summary>
        /// List of returned words OCR for the specified region
        /// </summary>
        /// <param name="region"> reading range </param>
        /// <param name="page"> page number</param>
        /// <param name="convertToTwips">convert to twips</param>
        /// <returns>list</returns>
        public List<string> GetItemsAtRectangle(Rectangle region, int page, bool convertToTwips) {
            if (page > 0 && (page - 1) < PageCount) {
                int index = page - 1;
                SinglePageResultReaderQuick ocrPage = ocrPages[index];
                if (convertToTwips) {
                    // The region is converted with the target page's own DpiX and DpiY, so one
                    // input rectangle maps to different coordinates on pages with different
                    // resolutions.
                    region = region.PixelToTwips(ocrPage.DpiX, ocrPage.DpiY);
                }

                return ocrPage.GetItemsAtRectangle(region);
            }
            return new List<string>();
        }

        public OcrType OcrType {
            get {
                return _ocrType;
            }
            set {
                _ocrType = value;
            }
        }

        IEnumerable<IOcrPage> IOcrPageCollection.OcrPages {
            get {
                return OcrPages;
            }
        }

        IOcrPage? IOcrPageCollection.GetPage(int pageNo) {
            return GetPage(pageNo);
        }

        public IEnumerator<SinglePageResultReaderQuick> GetEnumerator() {
            return OcrPages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

    }

}
