/*
 * Keeps an ordered list of entries, each with text, a region, a page and OCR items, and reads them
 * back either as the first entry's value or as lists in insertion order. Entries come in only
 * through Add, which can refuse them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class TextWithRegionAndPageList : IEnumerable<TextWithRegionAndPage>
    {
        readonly List<TextWithRegionAndPage> _data = new List<TextWithRegionAndPage>();

        public int Count => _data.Count;

        /// <summary>
        /// These single-value properties read only the first entry; on an empty list they give
        /// Rectangle.Empty, 0 or null.
        /// </summary>
        public Rectangle Region
        {
            get => _data
                .Select(x => x.Region)
                .FirstOrDefault();
        }

        /// <summary>
        /// Regions, Pages, Texts and OcrItems are index-aligned, so index i in each belongs to the
        /// same entry.
        /// </summary>
        public List<Rectangle> Regions
        {
            get => _data
                .Select(x => x.Region)
                .ToList();
        }

        public int Page
        {
            get => _data
                .Select(x => x.Page)
                .FirstOrDefault();
        }

        public List<int> Pages
        {
            get => _data
                .Select(x => x.Page)
                .ToList();
        }

        public string Text
        {
            get => _data
                .Select(x => x.Text)
                .FirstOrDefault();
        }

        public List<string> Texts
        {
            get => _data
                .Select(x => x.Text)
                .ToList();
        }

        public List<valreza.AF.Common.PageOcr.Quick.OcrItemQuick[]> OcrItems
        {
            get => _data
                .Select(x => x.OcrItemsQuick)
                .ToList();
        }

        /// <summary>
        /// Unlike Pages, this drops duplicates and keeps first-seen order: pages 3, 1, 3 give 3, 1.
        /// </summary>
        public List<int> GetPages()
        {
            return _data
                .Select(x => x.Page)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Returns the first region stored for the page, or Rectangle.Empty if no entry matches.
        /// </summary>
        public Rectangle GetRegionByPage(int page)
        {
            return _data
                .Where(x => x.Page == page)
                .Select(x => x.Region)
                .FirstOrDefault();
        }

        public void Clear()
        {
            _data.Clear();
        }

        /// <summary>
        /// Returns false without storing when IsAnyEmpty(true) is true for the entry.
        /// </summary>
        public bool Add(TextWithRegionAndPage textWithRegionAndPage)
        {
            if ((textWithRegionAndPage != null) && textWithRegionAndPage.IsAnyEmpty(true))
            {
                return false;
            }

            _data.Add(textWithRegionAndPage);
            return true;
        }

        public bool Remove(TextWithRegionAndPage item)
        {
            return _data.Remove(item);
        }

        /// <summary>
        /// Returns the list's own enumerator, so changing the collection while iterating throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<TextWithRegionAndPage> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
