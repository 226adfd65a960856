/*
 * Before batch input, imports documents from a separator tool's output folder configured through
 * TRENNTOOL_* settings. Batch folders under TRENNTOOL_DIR matching one pattern are scanned, and
 * every nested document folder matching a second pattern has its TIFF files and its PDF files
 * merged separately. Each result is copied into the workflow import directory, together with the
 * batch's first file as index file. Both patterns default to "*", a blank directory setting means
 * nothing runs, and a handled folder is renamed with a _ready suffix so later runs skip it.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System;
using System.IO;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.Workflow.Core;

namespace Torderel
{
    [Programmability("Valreza-Trenntool Dokumente konvertieren (Configuration über CustomSettings)", 999999)]
    public class PreInputBatchProcessingValreza : IPreInputBatchProcessing
    {
        /// <summary>
        /// The logger is created for PreInputBatchProcessing, so entries from this class appear
        /// under that class's logger name.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreInputBatchProcessing));

        public void Process(string workflowImportDirectoryName, Profile profile)
        {
            if (profile != null)
            {
                // Defaults to an empty string, which the blank check below treats as not
                // configured.
                string batchImportDirectory = profile.GetCustomSettingValue("TRENNTOOL_DIR", String.Empty);
                if (!String.IsNullOrWhiteSpace(batchImportDirectory))
                {
                    string searchPatternForBatches = profile.GetCustomSettingValue("TRENNTOOL_searchPatternForBatches", "*");
                    string searchPatternForDocumentDirectories = profile.GetCustomSettingValue("TRENNTOOL_searchPatternForDocumentDirectories", "*");

                    ConvertValrezaDocuments(workflowImportDirectoryName, batchImportDirectory, searchPatternForBatches, searchPatternForDocumentDirectories);
                }
            }
        }
        private void ConvertValrezaDocuments(string targetDirectoryName, string batchImportDirectory, string searchPatternForBatches, string searchPatternForDocumentDirectories)
        {
            if (!String.IsNullOrEmpty(batchImportDirectory) && Directory.Exists(batchImportDirectory))
            {
                _log.InfoFormat("Search {0}", batchImportDirectory);
                string[] batchDirectories = Directory.GetDirectories(batchImportDirectory, searchPatternForBatches);
                foreach (string batchDirectory in batchDirectories)
                {
                    string[] indexDocs = Directory.GetFiles(batchDirectory);
                    // FirstOrDefault lets a batch with no files directly inside still be
                    // processed; its documents are then copied without an index file.
                    var indexFile = indexDocs.FirstOrDefault();
                    DirectoryInfo batchInfo = new DirectoryInfo(batchDirectory);
                    string fileBase = batchInfo.Name;
                    // With the default "*" and a recursive search, every nested folder counts as a
                    // document folder, including intermediate ones. Longest paths come first so
                    // children are handled and renamed before their parents change name.
                    string[] documentDirectories = Directory.GetDirectories(batchDirectory, searchPatternForDocumentDirectories, SearchOption.AllDirectories).OrderByDescending(d => d.Length).ToArray();
                    foreach (var documentDirectory in documentDirectories)
                    {
                        if (documentDirectory.IndexOf("_ready") > -1) continue;
                        DirectoryInfo docInfo = new DirectoryInfo(documentDirectory);
                        string newDocumentName = batchInfo.Name + "_" + docInfo.Name;

                        try
                        {
                            // TIFFs are handled before PDFs; a folder holding both yields two
                            // output files whose names differ only in extension.
                            string[] extensions = {".tif", ".pdf"};
                            foreach (var extension in extensions)
                            {
                                string[] files = Directory.GetFiles(documentDirectory, "*" + extension);

                                // Excludes any file whose full path contains "merged", such as a
                                // merge result left by an earlier failed run.
                                files = files.Where(c => c.IndexOf("merged") == -1).ToArray();
                                // Sorting by full path fixes the page order of the merge and picks
                                // the file that names the target, for example p1.pdf and p2.pdf
                                // give the target p1.pdf.merged.pdf.
                                files = files.OrderBy(c => c).ToArray();

                                if (files.Any())
                                {
                                    string target = files.ElementAt(0) + ".merged" + extension;

                                    if (extension == ".tif")
                                    {
                                        TifSplitter.TiffMerge2(files, target);
                                    }
                                    else if(extension == ".pdf")
                                    {
                                        var tools = new PdfTools();
                                        tools.MergePdfFiles(files,target);
                                    }
                                    else
                                    {
                                        // No value in the fixed array reaches this branch; any
                                        // extension added above also needs its own merge branch
                                        // here.
                                        throw new NotSupportedException(extension);
                                    }
                                    var overwriteNeeded = true;

                                    if (indexFile != null)
                                        File.Copy(indexFile, Path.Combine(targetDirectoryName, newDocumentName + Path.GetExtension(indexFile)), overwriteNeeded);
                                    File.Copy(target, Path.Combine(targetDirectoryName, newDocumentName + extension), overwriteNeeded);
                                    // Removes the merge result from the source folder once it has
                                    // been copied.
                                    File.Delete(target);
                                }
                            }
                            // The rename follows both formats; if the PDF step throws after the
                            // TIFF was copied, the folder stays unrenamed and the TIFF output is
                            // produced and overwritten again on the next run.
                            Directory.Move(documentDirectory, documentDirectory + "_ready");
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }
            }
        }

    }
}
