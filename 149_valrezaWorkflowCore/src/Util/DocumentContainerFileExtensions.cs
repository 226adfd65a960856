/*
 * Decides whether a container file is left out of export: an attachment whose file type is an
 * original split document or a converted split PDF is always left out, and any other file is left
 * out when its file type's own IgnoreInExport says so.
 */
using valreza.CaptureThis.Common.Enums;
using valreza.Workflow.Core.Document;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core.Util
{
    public static class DocumentContainerFileExtensions
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerFileExtensions));

        public static bool IgnoreInExport(this DocumentContainerFile documentContainerFile)
        {
            var fileType = documentContainerFile.GetFileType();

            var isstSplitAndConvertedSplitPdf = documentContainerFile.IsAttachment && (fileType == valreza.CaptureThis.Common.Enums.FileType.OriginalSplitDocument ||
                fileType == valreza.CaptureThis.Common.Enums.FileType.ConvertedSplitDocumentPDF);

            return isstSplitAndConvertedSplitPdf || fileType.IgnoreInExport();
        }
    }
}
