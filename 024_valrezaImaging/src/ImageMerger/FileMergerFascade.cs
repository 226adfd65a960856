/*
 * Merges selected pages of a source file into a target, choosing the path by the source's file
 * ending. A PDF source goes straight to PdfFileMerger. Any other source is first converted by
 * ImageConverterFascade into an intermediate file named target plus ".pdf", or ".tif" for TIFF.
 * The matching merger then merges that file into the target, and the intermediate is deleted.
 * Progress from the conversion is re-raised through this class's ProcessPercentStatusChanged
 * event.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;
using valreza.Imaging.ImageConverter;

namespace valreza.Imaging.ImageMerger
{
    public class FileMergerFascade : IHasProcessPercentStatusEvent
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileMergerFascade));

        public bool MergeFile(string source, string target, int[] pagesFromSource, DocumentType destinationFileType
            , CompressionType compressionType, int dpi, bool appendToFile)
        {
            var sourceFileType = source.GetDocumentType();

            // PdfFileMerger and ".pdf" stay in place for every source that is neither PDF nor
            // TIFF, including JPG, PNG, BMP, GIF and unknown endings.
            IImageFileMerger merger = new PdfFileMerger();
            string extension = ".pdf";
            if (sourceFileType == DocumentType.PdfUnknown)
            {
                return merger.MergeFile(source, target, pagesFromSource, dpi, appendToFile);
            }

            // Example: source scan.tif, target out.pdf and pages {1, 3} give the intermediate
            // out.pdf.tif and pages {0, 2}, and TiffMerger writes out.pdf. Null pages stay null.
            if (sourceFileType == DocumentType.Tif)
            {
                extension = ".tif";
                merger = new TiffMerger();
                // Pages are numbered from 1 here, as for a PDF; the TIFF merger counts from 0.
                pagesFromSource = pagesFromSource?.Select(p => p - 1).ToArray();
            }

            // The conversion only runs when the intermediate file does not exist
            // yet; otherwise an existing target plus extension is used as the merge input as it
            // stands.
            if (File.Exists(target + extension) == false)
            {
                var converter = new ImageConverterFascade();
                // The handler passed here re-raises the converter's progress as this object's own
                // event while the conversion runs.
                using (new DisposableProcessPercentEvent(converter, converter_ProcessPercentStatusChanged))
                {
                    converter.Convert(source, target + extension, dpi);
                }
            }
            bool ret = merger.MergeFile(target + extension, target, pagesFromSource, dpi, appendToFile);

            // This also runs after a false merge result, or when the intermediate existed before
            // the call, but not when the merge throws.
            File.Delete(target + extension);
            return ret;            
        }

        /// <summary>
        /// Returns the first of PdfFileMerger, TiffMerger and ImageToPdfFileMerger that can both
        /// read the source type and create the destination type, or null if none can.
        /// </summary>
        private IImageFileMerger CreateImageFileMerger(DocumentType sourceFileType, DocumentType destinationFileType)
        {
            var converter = new List<IImageFileMerger>()
            {
                new PdfFileMerger(),
                new TiffMerger(),
                new ImageToPdfFileMerger()
            }
            .FirstOrDefault(x => x.CanCreate(destinationFileType)
            && x.CanRead(sourceFileType));
            
            return converter;
        }

        private void converter_ProcessPercentStatusChanged(object sender, ProcessPercentStatusChangedEventArgs e)
        {
            this.OnProcessPercentStatusChanged(e.ProgressPercentage, e.Text);
        }

        #region IHasProcessPercentStatus Members

        public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

        /// <summary>
        /// Arguments are built only when a handler is attached; a null event means no listener, so
        /// nothing is raised.
        /// </summary>
        protected void OnProcessPercentStatusChanged(double percentage, string text)
        {
            if (ProcessPercentStatusChanged != null)
            {
                var args = new ProcessPercentStatusChangedEventArgs();
                args.ProgressPercentage = percentage;
                args.Text = text;

                ProcessPercentStatusChanged(this, args);
            }
        }

        #endregion
    }
}
