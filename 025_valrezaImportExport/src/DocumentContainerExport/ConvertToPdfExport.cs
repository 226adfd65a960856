/*
 * Converts the TIF named after the container's barcode in the export directory into a PDF next to
 * it, and always tells the caller to skip the normal export, even when no TIF is found.
 */
namespace valreza.ImportExport.DocumentContainerExport
{
    using System.IO;

    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.Imaging.Tools;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Workflow.Core;

    [Programmability("Convert to Pdf from TIF", 999999)]
    public class ConvertToPdfExport : IPreExportFileProcessing
    {
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            skipNormalExport = true;

            var pdfTools = new PdfTools();

            var tmpDocumentContainer = (DocumentContainer)documentContainer;

            var tmpFile = directoryName + @"\" + tmpDocumentContainer.Barcode + ".tif";

            if (File.Exists(tmpFile))
            {
                pdfTools.ConvertWithGdPicture(tmpFile, tmpFile.GetNewFileName("pdf.tmp"), false);
                // The converter writes to the name GetNewFileName builds with "pdf.tmp", and only
                // then is the file renamed to the "pdf" name. File.Move throws if that target
                // already exists.
                File.Move(tmpFile.GetNewFileName("pdf.tmp"), tmpFile.GetNewFileName("pdf"));
            }
        }
    }
}
