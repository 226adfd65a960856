/*
 * Merges every input file not yet converted into one output file in the package's temp folder,
 * using the configured document type, compression and resolution. That file is returned as the
 * single converted result.
 */
using valreza.Converter.Export;
using valreza.Imaging.Common;
using valreza.Imaging.ImageMerger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.Import;

namespace valreza.Import.ImportFile
{
    public class GeneralImagefileConverter : IImportFile
    {
        /// <summary>
        /// Kompression des Ausgabedokumentes
        /// </summary>
        private valreza.Imaging.Common.CompressionType _compressionOutput = CompressionType.Tiffg4;
        public valreza.Imaging.Common.CompressionType CompressionOutput
        {
            get { return _compressionOutput; }
            set { _compressionOutput = value; }
        }

        /// <summary>
        /// Auflösung des Ausgabedokumentes
        /// </summary>
        private int _dpiOutput = 200;
        public int DpiOutput
        {
            get { return _dpiOutput; }
            set { _dpiOutput = value; }
        }

        /// <summary>
        /// DokumentTyp-Ausgabeformat
        /// </summary>
        private valreza.Imaging.Common.DocumentType _documentTypeOutput = DocumentType.Tif;
        public valreza.Imaging.Common.DocumentType DocumentTypeOutput
        {
            get { return _documentTypeOutput; }
            set { _documentTypeOutput = value; }
        }

        public List<PackageFile> ImportFiles(IEnumerable<PackageFile> files, string tempPath)
        {
            if (files == null) throw new ArgumentNullException("files");

            var packageFiles = new List<PackageFile>();
            var fileMergerFascade = new FileMergerFascade();
            //get temp file
            var ext = _documentTypeOutput.GetExtension();
            // The name is fixed, so all input files of this call are merged into this one file in
            // the order given.
            var outputFile = Path.Combine(tempPath, "converted."+ext);

            var convertedPackageFile = new PackageFile { FileName = outputFile, FileType = FileType.File };
            // The result list holds this one file even if no input file was merged.
            packageFiles.Add(convertedPackageFile);

            // IsConverted takes MergeFile's result, so a file whose merge returns false stays
            // unconverted and can still be taken by a later configuration.
            foreach (var file in files)
            {
                //check if this file is already converted! 
                if (file.IsConverted)
                    continue;

                //merge pagenumbers
                var pageNumbersTmp = new List<int>();
                // Files without pages pass an empty page array.
                if (file.Pages != null && file.Pages.Count > 0)
                {
                    var pages = (from PackageFilePage page in file.Pages select page.Page);
                    pageNumbersTmp.AddRange(pages);
                }
                // Duplicate page numbers are dropped, so pages 2, 2 and 5 are passed as 2 and 5.
                pageNumbersTmp = pageNumbersTmp.Distinct().ToList();

                //convert all files to one (this has to be synchroonous!)
                file.IsConverted = fileMergerFascade.MergeFile(file.FileName, outputFile, pageNumbersTmp.ToArray(), _documentTypeOutput, _compressionOutput, _dpiOutput, true);
            }

            return packageFiles;
        }
    }
}
