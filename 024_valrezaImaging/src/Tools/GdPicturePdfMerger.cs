/*
 * Combines PDF files into one by repeated pairwise merging with GdPicture. The array overload
 * copies the first file to the destination. For each further file it merges the destination with
 * that file into a temporary file, then swaps the temporary file in as the new destination. The
 * pairwise overload loads both sources, builds the merged document, stamps an author and saves it,
 * returning true only if every step reports OK.
 */
using System.IO;
using valreza.AF.Common.Logging;
using GdPicture14;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Merges two PDF files with the help of GdPicture
    /// </summary>
    public class GDPicturePDFMerger
    {
        private static ILog _log = LogManager.GetLogger(typeof(GDPicturePDFMerger));

        public GDPicturePDFMerger()
        {
            // The license is registered once per process; the parameterless overload throws
            // OperationCanceledException if registration fails, so construction fails too.
            GdPictureLicenseHelper.InitializeGdPictureLicense();
        }
    
        public bool Merge(string[] pdfsToMerge, string destinationFile)
        {
            
            // An empty list returns false and leaves any existing destination untouched.
            if (pdfsToMerge.Length == 0)
                return false;
            
            // copy first file as destination
            var currentFile = pdfsToMerge[0];
            // Overwrites any existing destination; a single input ends here as a plain copy.
            File.Copy(currentFile, destinationFile, true);
            if (pdfsToMerge.Length == 1)
                return true;
            
            // For inputs A, B and C, the destination starts as A, becomes A+B after the first pass
            // and A+B+C after the second.
            for (var i = 1; i < pdfsToMerge.Length; i++)
            {
                var nextFile = pdfsToMerge[i];
                // GetRandomFileName returns a bare name, so the temporary file is created in the
                // current working directory.
                var temp = Path.GetRandomFileName() + ".pdf";
                // On a failed pairwise merge the destination keeps the pages merged so far and
                // false is returned.
                if (!Merge(destinationFile, nextFile, temp))
                    return false;
                // The old destination is deleted first because File.Move does not overwrite an
                // existing file.
                File.Delete(destinationFile);
                File.Move(temp, destinationFile);
            }

            return true;
        }
        
        public bool Merge(string sourceFile1, string sourceFile2, string targetFile)
        {
            if (File.Exists(targetFile))
            {
                // The target is cleared before anything else, so after a failed merge it is absent
                // rather than holding stale content.
                File.Delete(targetFile);
            }

            if (!File.Exists(sourceFile1))
            {
                throw new FileNotFoundException("SourceFile1 not found", sourceFile1);
            }

            if (!File.Exists(sourceFile2))
            {
                throw new FileNotFoundException("SourceFile2 not found", sourceFile2);
            }
            
            var result = false;

            using (var pdf = new GdPicturePDF())
            {
                using (var pdfOut = new GdPicturePDF())
                {
                    GdPictureStatus stat;
                    if ((stat = pdf.LoadFromFile(sourceFile1, false)) == GdPictureStatus.OK)
                    {
                        GdPictureStatus stat2;
                        if ((stat2 = pdfOut.LoadFromFile(sourceFile2, false)) == GdPictureStatus.OK)
                        {
                            // The merge produces a new document; its success is read from pdf, the
                            // instance the merge was called on.
                            using (var mergedDoc = pdf.Merge2Documents(pdf, pdfOut))
                            {
                                if (pdf.GetStat() == GdPictureStatus.OK)
                                {
                                    mergedDoc.SetAuthor("VALREZA CaptureThis! Merge");

                                    // If setting the author leaves a non-OK status, result stays
                                    // false and nothing is logged.
                                    if (mergedDoc.GetStat() == GdPictureStatus.OK)
                                    {
                                        if (mergedDoc.SaveToFile(targetFile) == GdPictureStatus.OK)
                                        {
                                            result = true;
                                            mergedDoc.CloseDocument();
                                            _log.Info("Both documents have been successfully merged.");
                                        }
                                        else
                                        {
                                            _log.Error("The SaveToFile() method has failed.");
                                        }
                                    }
                                }
                                else
                                {
                                    _log.Error("The Merge2Documents() method has failed with the status: " +
                                        pdf.GetStat().ToString());
                                }
                            }
                                
                            // Each source is closed whether or not the merge succeeded, before the
                            // using blocks dispose the instances.
                            pdfOut.CloseDocument();
                        }
                        else
                        {
                            _log.Error("Loading of the second source document has failed.");
                        }
                        pdf.CloseDocument();
                    }
                    else
                    {
                        _log.Error("Loading of the first source document has failed.");
                    }
                }
            }

            return result;
        }

    }
}
