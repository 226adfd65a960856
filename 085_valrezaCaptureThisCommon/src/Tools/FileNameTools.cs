using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{

    /// <summary>
    /// Dies ist eine Helislasse um Dateien zu analysieren.
    /// </summary>
    public static class FileNameTools
    {
        /// <summary>
        /// Prüft ob zu einer vorhandene Datei alternative Dateien mit Anderen Endungen existieren.
        /// Wenn diese existieren wird der Dateiname zurückgegeben
        /// </summary>
        public static string GetSiblingFileName(string exisitingFileName, params string[] siblingExtensions)
        {
            // Extensions are tried in the given order and the first existing file wins; null when
            // none exists or none are given.
            foreach (var siblingExtension in siblingExtensions)
            {
                string siblingFilename = FileTools.SetExtensionTo(exisitingFileName, siblingExtension);
                if (File.Exists(siblingFilename))
                {
                    // Sibling found
                    return siblingFilename;
                }
            }
            return null;
        }
        /// <summary>
        /// Wrapper around  GetSiblingFileName with checked null reference
        /// </summary>
        public static string GetFullSiblingFileName(string exisitingFileName, params string[] siblingExtensions)
        {
            string ret = GetSiblingFileName(exisitingFileName, siblingExtensions);
            if (!String.IsNullOrWhiteSpace(ret))
            {
                ret = new FileInfo(ret).FullName;
            }
            return ret;
        }

        /// <summary>
        /// Diese Methode liefert alle Dateien im vorhandenen ExisitingFileNameParth Verzeichnis
        /// </summary>
        /// <param name="withCurrentFile">wenn true , dann wird die eigene FileName Referenz mitgeliefert</param>
        public static string[] GetSiblingsWithSameFileName(string exisitingFileName, bool withCurrentFile = false)
        {
            FileInfo fileInfo = new FileInfo(exisitingFileName);
            String currentDir = fileInfo.Directory.FullName;
            String pathWoc = Path.GetFileNameWithoutExtension(fileInfo.Name);
            // The non-short-circuit "|" keeps every match when withCurrentFile is true; otherwise
            // only the exact string of exisitingFileName is dropped, so a relative or differently
            // cased path is not excluded.
            return Directory.GetFiles(currentDir, pathWoc + ".*").Where(x => x != exisitingFileName | withCurrentFile).ToArray();

        }

        /// <summary>
        /// Liefere alle zu der angegebenen file gehörenden Files aus dem aktuellen Verzeichniss (ohne die Datei selbst)
        /// </summary>
        public static IEnumerable<string> GetRelatedFiles(this FileInfo fileInfo)
        {
            if (fileInfo == null)
                throw new ArgumentNullException("fileInfo");

            string expression = Path.GetFileNameWithoutExtension(fileInfo.Name) + ".*";

            // The ".*" pattern matches every extension of the same base name; the file itself is
            // excluded by full path.
            var files = Directory.GetFiles(fileInfo.DirectoryName, expression).Where(c=> c!= fileInfo.FullName).ToList();
                
            return files;
        }

        /// <summary>
        /// Sucht nach einem noch freien Dateinamen im Zielverzeichnis. Wenn bereits ein Dateiname vorhanden ist
        /// wird dieser um ein _1 bis _999  erweitert. Also Dateiname_123.TIF)
        /// </summary>
        public static string GetNextFreeFilename(string fullFileName)
        {
            string directoryPath = Path.GetDirectoryName(fullFileName);
            string fileName = Path.GetFileName(fullFileName);
            return GetNextFreeFilename(directoryPath, fileName);
        }

        /// <summary>
        /// Sucht nach einem noch freien Dateinamen im Zielverzeichnis. Wenn bereits ein Dateiname vorhanden ist
        /// wird dieser um ein _1 bis _999  erweitert. Also Dateiname_123.TIF)
        /// </summary>
        public static string GetNextFreeFilename(string directoryPath, string fileName)
        {
            string targetFileName = Path.Combine(directoryPath, fileName);            

            if (File.Exists(targetFileName))
            {
                string filenameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);

                // Zielfile anhand des Source Filenamen anlegen..
                // Check auf File-Exists ...wenn File existiert, dann + "_Nummer"

                // Ermitteln eines freien Dateinamens im Zielverzeichnis
                bool done = false;
                // Tries name_1 up to name_999, e.g. "scan.tif" taken and "scan_1.tif" taken gives
                // "scan_2.tif". After 999 taken names it throws.
                for (int i = 1; i < 1000; i++)
                {
                    targetFileName = Path.Combine(directoryPath, filenameWithoutExtension + "_" + i + extension);
                    if(!File.Exists(targetFileName)) {
                        done = true;
                        break;
                    }                    
                }

                if(!done)
                    throw new OperationCanceledException("Can not find new free FileName");
            }

            return targetFileName;
        }

        /// <summary>
        /// Appends the postfix to the filename
        /// </summary>
        public static string AddPostFixToFileName(string sourceFileName, string postfix)
        {
            string directoryPath = Path.GetDirectoryName(sourceFileName);
            string noExtension = Path.GetFileNameWithoutExtension(sourceFileName) + postfix;
            string originaleExtension = Path.GetExtension(sourceFileName);
            string newFileName = noExtension + originaleExtension;
            return Path.Combine(directoryPath, newFileName);
        }


        /// <summary>
        /// ersetzt unzulässige Zeichen im Dateinamen und benennt die Datei samt zugehöriger Dateien um
        /// </summary>
        public static void ReplaceIllegalChars(ref FileInfo selectedFileToImport)
        {
            if (selectedFileToImport == null)
                return;

            bool renameFile = false;
            string filename = selectedFileToImport.Name;
            string fullFileName = selectedFileToImport.FullName;
            string newFilename = FileNameTools.ReplaceIllegalChars(filename);

            if (!newFilename.Equals(filename))
            {
                var log = LogManager.GetLogger(typeof(FileNameTools));

                string complteNewFileName = selectedFileToImport.FullName.Replace(filename, newFilename);

                // An existing file under the cleaned name is deleted so the move cannot fail; its
                // contents are lost.
                if (File.Exists(complteNewFileName))
                {
                    log.Warn("Deleted " + newFilename + " duplicate Name");
                    File.Delete(complteNewFileName);
                }

                File.Move(fullFileName, complteNewFileName);

                log.InfoFormat("Filename {0} renamed to {1}!", filename, newFilename);

                // Still uses the old FileInfo, so siblings are searched by the old base name after
                // the main file was already moved.
                var relatedFiles = FileNameTools.GetRelatedFiles(selectedFileToImport);
                string oldBaseName = Path.GetFileNameWithoutExtension(filename);
                string newBaseName = Path.GetFileNameWithoutExtension(newFilename);
                foreach (var file in relatedFiles)
                {
                    // Replaces the old base name anywhere in the sibling name, not only at its
                    // start.
                    var newFile = Path.Combine(Path.GetDirectoryName(file), Path.GetFileName(file).Replace(oldBaseName, newBaseName));
                    File.Move(file, newFile);
                    log.InfoFormat("Filename {0} renamed to {1}!", file, newFile);
                }

                // The caller's reference is replaced only when a rename happened; otherwise it
                // stays unchanged.
                selectedFileToImport = new FileInfo(complteNewFileName);
            }
        }


        /// <summary>
        /// Replace ineligible chars
        /// </summary>
        public static string ReplaceIllegalChars(string input)
        {
            string illegalCharReplaced = "";

            // German umlauts are spelled out first because the ASCII step below would drop them
            // entirely, e.g. "Müller" gives "Mueller" instead of "Mller".
            illegalCharReplaced = input.Replace("Ä", "AE").Replace("ä", "ae").Replace("Ö", "OE").Replace("ö", "oe").Replace("Ü", "UE").Replace("ü", "ue").Replace("ß", "ss");

            // replace accent Characters 
            illegalCharReplaced = System.Text.Encoding.ASCII.GetString(
                System.Text.Encoding.Convert(
                    System.Text.Encoding.UTF8,
                    System.Text.Encoding.GetEncoding(
                        System.Text.Encoding.ASCII.EncodingName,
                        new System.Text.EncoderReplacementFallback(string.Empty),
                        new System.Text.DecoderExceptionFallback()
                    ),
                    System.Text.Encoding.UTF8.GetBytes(illegalCharReplaced)
                )
            );

            // Path separators are not removed here, so "/" and "\" stay in the result.
            illegalCharReplaced = illegalCharReplaced.Replace("?", "");
            illegalCharReplaced = illegalCharReplaced.Replace("*", "");
            illegalCharReplaced = illegalCharReplaced.Replace("|", "");
            illegalCharReplaced = illegalCharReplaced.Replace(":", "");
            illegalCharReplaced = illegalCharReplaced.Replace("<", "");
            illegalCharReplaced = illegalCharReplaced.Replace(">", "");
            illegalCharReplaced = illegalCharReplaced.Replace("\"", "");

            return illegalCharReplaced;
        }

        /// <summary>
        /// Generates a temporary file name
        /// </summary>
        public static string GetTempFileName(bool createFile)
        {
            string tmpDir = CaptureThisPathHelper.GetTempDir();
            string fileName = Path.GetRandomFileName();
            string filenamePath = Path.Combine(tmpDir, fileName);

            if (createFile)
            {
                // Dispose releases the handle at once, leaving an empty file that later code can
                // open.
                File.Create(filenamePath).Dispose();
            }

            return filenamePath;
        }

        public static string GetRandomFileName()
        {
            return GetTempFileName(false);
        }
    }

}
