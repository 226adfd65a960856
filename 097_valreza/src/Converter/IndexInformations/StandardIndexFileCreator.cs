/*
 * Writes a package's index information to an XML file at a given path. It exports through
 * XmlExportToSingleFile into a fixed temporary file in the package's temp folder, leaving out the
 * complete OCR text, the OCR words and the template file name. It then moves that file onto the
 * destination. Any exception is logged and swallowed, so callers receive no failure signal.
 */
#region

using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.ImportExport.DocumentContainerExport;

#endregion

namespace valreza.Converter.IndexInformations
{
    public class StandardIndexFileCreator : valreza.Import.Export.IIndexFileCreator
    {
        #region Static private fields

        private static readonly ILog _log = LogManager.GetLogger(typeof (StandardIndexFileCreator));

        #endregion

        #region IIndexFileCreator Members

        public void CreateIndexFile(valreza.Import.FilePackage package, string destinationFilename)
        {
            try
            {
                var exp = new XmlExportToSingleFile(true);
                exp.PropertiesToExport.Remove(PropertyToExport.CompleteOCRText);
                exp.PropertiesToExport.Remove(PropertyToExport.OCRWords);
                exp.PropertiesToExport.Remove(PropertyToExport.TemplateFileName);
                var fn = Path.Combine(package.TempPathForFiles, @"tmpvalrezaIndexFile.xml");
                var path = Path.GetDirectoryName(fn);
                var filen = Path.GetFileName(fn);
                exp.Export(package.IndexInformations, null, null, path, filen, false, true, null);
                // File.Move throws when the destination already exists, so an older index file is
                // deleted first.
                if (File.Exists(destinationFilename))
                {
                    File.Delete(destinationFilename);
                }
                File.Move(fn, destinationFilename);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion
    }
}
