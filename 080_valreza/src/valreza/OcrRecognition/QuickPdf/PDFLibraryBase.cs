/*
 * Default font queries for derived PDF library wrappers; each returns 0 unless a subclass
 * overrides it.
 */
namespace valreza.OcrRecognition.QuickPdf
{
    public abstract class PDFLibraryBase
    {
        public virtual int GetFontIsEmbedded()
        {
            return 0;
        }

        public virtual int GetFontIsSubsetted()
        {
            return 0;
        }

        public virtual int GetFontMetrics(int MetricType)
        {
            return 0;
        }
    }
}
