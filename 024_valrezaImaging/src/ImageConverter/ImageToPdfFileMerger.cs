/*
 * Merges several image files into one PDF by handing the work to PdfTools and re-raising its
 * progress reports to this object's own subscribers. CanCreate and CanRead only report which
 * document types are written and read. The array overload of MergeFile is the working merge path,
 * and the page-selecting overload always throws.
 */
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;
using valreza.Imaging.Tools;
using System;

namespace valreza.Imaging.ImageConverter
{
    public class ImageToPdfFileMerger: IImageFileMerger, IHasProcessPercentStatusEvent
    {

    #region IImageFileMerger Members

        /// <summary>
        /// True only for the three PDF types; any other type gives false.
        /// </summary>
        public bool CanCreate(DocumentType documentType)
        {
            if (documentType == DocumentType.PdfImageBased)
                return true;

            if (documentType == DocumentType.PdfTextBased)
                return true;

            if (documentType == DocumentType.PdfUnknown)
                return true;

            return false;
        }

        /// <summary>
        /// Accepts the four raster formats plus the same three PDF types that CanCreate accepts.
        /// </summary>
        public bool CanRead(DocumentType documentType)
        {
            if (documentType == DocumentType.Tif)
                return true;

            if (documentType == DocumentType.Bmp)
                return true;

            if (documentType == DocumentType.Jpg)
                return true;

            if (documentType == DocumentType.Png)
                return true;

            if (documentType == DocumentType.PdfImageBased)
                return true;

            if (documentType == DocumentType.PdfTextBased)
                return true;

            if (documentType == DocumentType.PdfUnknown)
                return true;

            return false;
        }

        public bool MergeFile(string[] inputFiles, string destinationFile, int dpi)
        {
            PdfTools pdfTools = new PdfTools();

            // The handler is tied to this PdfTools instance for the using block, so progress from
            // MergeImagesToPdf is relayed while the merge runs.
            using (new DisposableProcessPercentEvent(pdfTools, pdfTools_ProcessPercentStatusChanged))
            {
                return pdfTools.MergeImagesToPdf(inputFiles, destinationFile, dpi);
            }
        }

        public bool MergeFile(string inputFile, string destinationFile, int[] pagesFromSource, int dpi, bool appendToFile)
        {
            // Every call throws, whatever the arguments.
            throw new NotSupportedException();
        }

	    #endregion

    #region has events

        void pdfTools_ProcessPercentStatusChanged(object sender, ProcessPercentStatusChangedEventArgs e)
        {
            OnProcessPercentStatusChanged(e.ProgressPercentage, e.Text);
        }

        public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

        protected void OnProcessPercentStatusChanged(double percentage, string text)
        {
            // Args are built only when a subscriber exists; otherwise the update is dropped.
            if (ProcessPercentStatusChanged != null)
            {
                ProcessPercentStatusChangedEventArgs e = new ProcessPercentStatusChangedEventArgs();
                e.ProgressPercentage = percentage;
                e.Text = text;
                ProcessPercentStatusChanged(this, e);
            }
        }

    #endregion        
    }
}
