/*
 * Event data an image viewer passes to its listeners: the page it moved to, the file it loaded or
 * closed, and the OCR words it found inside a chosen region. Each class takes all its values in
 * the constructor and exposes them read-only.
 */
using System;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.ImageViewer
{
    public class ChangedPageEventArgs : EventArgs
    {
        public ChangedPageEventArgs(int page)
        {
            Page = page;
        }

        public int Page { get; }
    }

    public class LoadedImageEventArgs : EventArgs
    {
        public LoadedImageEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    public class ClosedImageEventArgs : EventArgs
    {
        public ClosedImageEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// Die OCR-Wörter, die ein Viewer in einer gewählten Region gefunden hat.
    /// </summary>
    public class ReportOcrItemEventArgs : EventArgs
    {
        /// <summary>
        /// The arrays are kept as passed in, not copied, so a listener that changes them changes
        /// the caller's arrays. RegionInTwips says whether Region is given in twips, so a listener
        /// must check it before comparing Region with other coordinates.
        /// </summary>
        public ReportOcrItemEventArgs(OcrItem[] items, OcrItemQuick[] itemsQuick, int page, Rectangle region, string text,
            OcrItem item, bool regionInTwips)
        {
            Items = items;
            ItemsQuick = itemsQuick;
            Page = page;
            Region = region;
            Text = text;
            Item = item;
            RegionInTwips = regionInTwips;
        }

        public OcrItem[] Items { get; }
        public OcrItemQuick[] ItemsQuick { get; }
        public int Page { get; }
        public Rectangle Region { get; }
        public string Text { get; }
        public OcrItem Item { get; }
        public bool RegionInTwips { get; }
    }
}
