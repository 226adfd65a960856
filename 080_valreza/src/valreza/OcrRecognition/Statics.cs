/*
 * Holds process-wide recognizer instances: the NuanceRecognition19_20 instance is created with the
 * type, while the QuickPdf recognizer is built on the first read of its property.
 */
using valreza.OcrRecognition.QuickPdf;

namespace valreza.OcrRecognition
{
    public static class Statics
    {
        public static NuanceRecognition19_20 NuanceRecognition
        {
            get { return nuanceRecognition; }
            set { nuanceRecognition = value; }
        }
        public static IOcrRecognition QuickPdfRecognition
        {
            get
            {
                // Setting the property to null makes the next read build a new recognizer.
                if (quickPdfRecognition == null)
                {
                    quickPdfRecognition = QuickPdfOcrRecognitionFactory.Create();
                }
                return quickPdfRecognition;
            }
            set { quickPdfRecognition = value; }
        }
        private static NuanceRecognition19_20 nuanceRecognition = new NuanceRecognition19_20();
        private static IOcrRecognition quickPdfRecognition;
    }
}
