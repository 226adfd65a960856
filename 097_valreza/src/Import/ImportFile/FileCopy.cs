using System;
using System.Collections.Generic;
using valreza.Converter.Export;
using valreza.AF.Common.Logging;
using System.IO;

namespace valreza.Import.ImportFile
{
    /// <summary>
    /// Copies each not yet converted file into the temp folder unchanged, one output file per
    /// input.
    /// </summary>
    public class FileCopy : IImportFile
    {
        /// <summary>
        /// Kopiert jeden noch nicht konvertierten File in das temporäre Verzeichnis.
        /// </summary>
        /// <param name="files">Eingabe-Files</param>
        /// <param name="tempPath">Verzeichnis für die Ausgabe</param>
        /// <returns>gibt eine Liste der kopierten Files zurück! File.IsConverted wird auf true gesetzt!</returns>
        public List<PackageFile> ImportFiles(IEnumerable<PackageFile> files, string tempPath)
        {
            if (files == null) throw new ArgumentNullException("files");

            var packageFiles = new List<PackageFile>();

            //copy files to temp directory
            int counter = 0;
            foreach (var file in files)
            {
                //check if this file is already converted! 
                if (file.IsConverted)
                    continue;

                var ext = Path.GetExtension(file.FileName);
                // The counter, not the source name, forms the output name, e.g. "0converted.pdf",
                // "1converted.tif"; it counts only copied files.
                var outputComFile = Path.Combine(tempPath, counter.ToString() + "converted" + ext);

                var outputPackageFile = new PackageFile { FileName = outputComFile, FileType = FileType.File };
                // The output is listed before copying, so a failing copy leaves no list returned
                // at all.
                packageFiles.Add(outputPackageFile);
                //Falls die Datei schon existiert, lösche sie, bis sie neu reproduziert wird.
                if (File.Exists(outputComFile)) File.Delete(outputComFile);

                File.Copy(file.FileName, outputComFile);

                counter++;
                file.IsConverted = true;
            }
            return packageFiles;
        }
    }
}
