using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DTKBarReaderLib;
using log4net;
using valreza.BarcodeRecognition.Profile;

namespace valreza.BarcodeRecognition
{
    /// <summary>
    /// Splits the TIFF files of a profile's import folder at their barcode pages with the DTK
    /// barcode reader, names the parts after the profile's name parts and moves the original to
    /// the backup folder.
    /// </summary>
    public class DTKBarcodeRecognizer : IBarcodeRecognizer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DTKBarcodeRecognizer));
        private readonly SplitThisProfileSettings profile;
        private readonly BarcodeReader reader = new BarcodeReader();
        private string currentFile;

        public DTKBarcodeRecognizer(SplitThisProfileSettings profile)
        {
            this.profile = profile;
        }

        public void Run()
        {
            CounterManager.Initialise();
            var checker = new BarcodeObjectChecker(profile.ProfileBarcodes);
            foreach (var file in Directory.GetFiles(profile.ImportPath, "*.tif"))
            {
                try
                {
                    CounterManager.LoadCounters();
                    Split(file, checker);
                    File.Move(file, Path.Combine(profile.BackupPath, Path.GetFileName(file)));
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    ErrorLogHelper.WriteErrorLog(Path.Combine(profile.ExportPath, "Fehler"), file, ex.Message);
                }
                finally
                {
                    CounterManager.SaveCounters();
                }
            }
        }

        private void Split(string file, BarcodeObjectChecker checker)
        {
            currentFile = file;
            int count;
            using (var image = Image.FromFile(file))
                count = image.GetFrameCount(FrameDimension.Page);
            var images = ImageSplitter.GetImages(file, count);
            var parts = new List<BarcodePart>();
            var pages = new List<int>();
            using (var emptyPages = profile.DeleteEmptyPages ? new EmptyPages(file, profile.WhitePageTolerance) : null)
            {
                for (int i = 0; i < count; i++)
                {
                    var barcode = reader.ReadFromBitmap((Bitmap)images[i]).FirstOrDefault(checker.Validate);
                    // With the barcode on the first page it opens a document, else it closes one.
                    if (barcode != null && profile.FirstPageBarcode && pages.Count > 0)
                    {
                        parts.Last().Pages = pages;
                        pages = new List<int>();
                    }
                    if (barcode != null && profile.FirstPageBarcode)
                        parts.Add(new BarcodePart(null, pages, barcode.BarcodeString));
                    if ((barcode == null || profile.KeepBarcodePage) && (emptyPages == null || !emptyPages.IsEmptyPage(i)))
                        pages.Add(i);
                    if (barcode != null && !profile.FirstPageBarcode)
                    {
                        parts.Add(new BarcodePart(null, pages, barcode.BarcodeString));
                        pages = new List<int>();
                    }
                }
            }
            if (parts.Count == 0)
                throw new BarcodeNotFoundException("Kein gültiger Barcode in " + file);

            for (int index = 0; index < parts.Count; index++)
            {
                var part = parts[index];
                part.FileName = SaveResultsToFile(profile.ExportPath, profile.NameConfiguration.Parts, part.Barcode);
                ImageSplitter.MergeImages(part.Pages.Select(p => images[p]).ToArray(), Path.Combine(profile.ExportPath, index.ToString()));
                part.SaveDocument(index, false);
            }
        }

        /// <summary>
        /// Replaces the name elements of the parts (see FileExportNameComposer) and gives the path
        /// of the export file.
        /// </summary>
        public string SaveResultsToFile(string destinationPath, string parts, string barcode)
        {
            var name = parts.Replace("[Barcode]", barcode)
                .Replace("[OriginalName]", Path.GetFileNameWithoutExtension(currentFile))
                .Replace("[Datum]", DateTime.Now.ToString("yyyyMMdd"));
            if (name.Contains("[BarcodeZähler]"))
                name = name.Replace("[BarcodeZähler]", CounterManager.GetAndIncrementBarcodeCounter(barcode));
            if (name.Contains("[Zähler]"))
                name = name.Replace("[Zähler]", CounterManager.GetAndIncrementCounter(destinationPath));
            return Path.Combine(destinationPath, name + ".tif");
        }
    }
}
