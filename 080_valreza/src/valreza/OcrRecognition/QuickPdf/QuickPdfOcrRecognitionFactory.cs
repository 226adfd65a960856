/*
 * Creates a QuickPdfRecognizer, whose constructor loads and unlocks the PDF library, and writes
 * the library version to debug output only while a debugger is attached.
 */
using System.Diagnostics;

namespace valreza.OcrRecognition.QuickPdf
{
    public static class QuickPdfOcrRecognitionFactory
    {
        public static IQuickPdfOcrRecognition Create()
        {
            IQuickPdfOcrRecognition quickPdfRecognition = new QuickPdfRecognizer();

            if (Debugger.IsAttached)
            {
                var version = quickPdfRecognition.GetVersion();
                System.Diagnostics.Debug.WriteLine("Created QuickPdfOcrRecognition for Version: " + version);
            }
            return quickPdfRecognition;
        }

    }
}
