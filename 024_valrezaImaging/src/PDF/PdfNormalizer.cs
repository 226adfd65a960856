/*
 * Rotates every page of a PDF upright with GdPicture and writes the result to a destination path,
 * copying the source unchanged when nothing was rewritten. Normalize loads the source, selects and
 * normalizes each page in turn, saves to a temporary file only if every step reported OK, and then
 * moves that file over the destination. When source and destination name the same file,
 * CreateBackup first copies the original next to it with an "_original" suffix. Errors inside the
 * processing are logged and rethrown; failed GdPicture calls are only logged.
 */
using System;
using System.IO;
using GdPicture14;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Imaging.Tools;

namespace valreza.Imaging.PDF
{
    /// <summary>
    /// Normalizes a PDF: Rotates all pages according to their text content
    /// </summary>
    public static class PdfNormalizer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PdfNormalizer));

        /// <summary>
        /// erzieht die Pagegrößen der PDF durch Drehung des Dokuments auf ein Format über die Länge (also Typischer Brief hochkant) gedreht werden.
        /// Achtung Normalize dreht ein pdf NUR, wenn es vorher ein Text oder Inhalt in den PDF gab
        /// </summary>
        /// <param name="sourceFileName"> Die Vollqualifizierte Datei (Pfad und Name und ENDUNG) für den zu drehenden Quellpfad und Dateinamen des Bildes</param>
        /// <param name="destinationFilename"> Die Vollqualifizierte Datei (Pfad und Name und ENDUNG) für die gedrehte Datei. (Save as)</param>
        public static void Normalize(string sourceFileName, string destinationFilename)
        {
            // These checks run before the try block, so their exceptions reach the caller without
            // being logged.
            if (sourceFileName is null)
            {
                throw new ArgumentNullException(nameof(sourceFileName));
            }

            if (destinationFilename is null)
            {
                throw new ArgumentNullException(nameof(destinationFilename));
            }

            if (!File.Exists(sourceFileName))
            {
                throw new FileNotFoundException("Datei nicht gefunden!", sourceFileName);
            }

            // On a developer machine without a GdPicture license the method returns at once, so
            // the destination is neither written nor copied.
            if (GdPictureLicenseHelper.IsDeveloperWithLicense == false &&
                DebugTools.IsDeveloperPC(null))
                return;

            try
            {
                var modified = false;
                // The result is written to this temporary name first and moved into place only
                // once the save has produced a file, so a failed save never replaces the
                // destination.
                var tmpFilename = destinationFilename.GetNewFileName("normalized");

                using (var gdPicturePDF = new GdPicturePDF())
                {
                    // If loading fails nothing is logged, modified stays false and control falls
                    // through to the copy branch, so the destination receives the unmodified
                    // source.
                    GdPictureStatus LoadFromFileHtml= gdPicturePDF.LoadFromFile(sourceFileName, false);
                    if (LoadFromFileHtml == GdPictureStatus.OK)
                    {
                        var pageCount = gdPicturePDF.GetPageCount();
                        GdPictureStatus status = gdPicturePDF.GetStat();
                        if (status == GdPictureStatus.OK)
                        {
                            var pagesModified = false;

                            // GdPicture pages are numbered from 1. The first failing select or
                            // normalize ends the loop with status holding that error, which blocks
                            // the save below; a PDF with zero pages leaves pagesModified false, so
                            // nothing is saved.
                            for (int i = 1; i <= pageCount; i++)
                            {
                                status = gdPicturePDF.SelectPage(i);
                                if (status == GdPictureStatus.OK)
                                {
                                    var pageHasText = gdPicturePDF.PageHasText();
                                    var original = gdPicturePDF.GetPageRotation();
                                    status = gdPicturePDF.NormalizePage();
                                    pagesModified = true;
	                                if (status != GdPictureStatus.OK)
	                                {
		                                _log.Error($"Cannot normalize page {i} in file {sourceFileName}. Unknow error in GDPicture {status}");
		                                break;
	                                }
                                }
                                else
                                {
                                    _log.Error($"Cannot select page {i} in file {sourceFileName}. Unknow error in GDPicture {status}");
	                                break;
                                }
                            }

                          
                            // The save runs only when at least one page was processed and the last
                            // status is OK, so one page error discards all rotations and the
                            // source is copied instead.
                            if (pagesModified && status == GdPictureStatus.OK)
                            {
                                status = gdPicturePDF.SaveToFile(tmpFilename);
                                // modified is set even if SaveToFile fails; the File.Exists check
                                // below then throws, and the catch logs and rethrows it.
                                modified = true;
								if (status != GdPictureStatus.OK)
								{
	                                _log.Error($"Cannot save file {tmpFilename}. Unknow error in GDPicture {status}");
								}
                            }

                        }
                        else
                        {
                            _log.Error($"Cannot open file {sourceFileName}. Unknow error in GDPicture {status}");
                        }
                    }
                }

                // The comparison ignores case, so two paths that differ only in letter case count
                // as the same file for the backup and copy decisions.
                bool isSameFile =
                    string.Equals(
                                    sourceFileName,
                                    destinationFilename,
                                    StringComparison.InvariantCultureIgnoreCase);

                if (modified)
                {
                    if (!File.Exists(tmpFilename))
                    {
                        throw new OperationCanceledException($"{tmpFilename} wurde nicht erzeugt");
                    }

                    if (isSameFile)
                    {
                        // The backup is taken before the source is deleted below, because
                        // afterwards the only copy of the original content would be gone.
                        CreateBackup(sourceFileName);
                    }

                    // This delete runs only when both strings match exactly, case included,
                    // whereas isSameFile ignores case.
                    if (File.Exists(sourceFileName) && sourceFileName == destinationFilename)
                    {
                        File.Delete(sourceFileName);
                    }
                    // File.Move throws when the target exists, so any existing destination is
                    // removed first.
                    if (File.Exists(destinationFilename))
                    {
                        File.Delete(destinationFilename);
                    }

                    File.Move(tmpFilename, destinationFilename);
                }
                else
                {
                    //Datei muss nachm Filehandle move liegen bleiben, sonst funzt auch der backup nicht
                    if (!isSameFile)
                    {
                        if (File.Exists(destinationFilename))
                        {
                            File.Delete(destinationFilename);
                        }
                        File.Copy(sourceFileName, destinationFilename);
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the backup name from directory, base name and extension; for example "scan.pdf"
        /// becomes "scan_original.pdf" in the same folder.
        /// </summary>
        private static string CreateBackup(string filePath)
        {
            string directory = Path.GetDirectoryName(filePath);
            string filename = Path.GetFileNameWithoutExtension(filePath);

            string target = Path.Combine(directory, filename + "_original" + Path.GetExtension(filePath));

            // File.Copy without overwrite throws on an existing target, so an earlier backup is
            // deleted and replaced.
            if (File.Exists(target))
            {
                File.Delete(target);
            }

            File.Copy(filePath, target);

            return target;
        }
    }
}
