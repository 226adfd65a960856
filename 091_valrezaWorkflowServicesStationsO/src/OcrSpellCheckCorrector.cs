/*
 * Replaces the text of every OCR word on every page with the auto-correction service's word-book
 * replacement, whenever the service reports one. The words are changed in place in the reader
 * passed in.
 */
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices.SpellCheck;
using Ninject;

namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// Corrects the OCR words by the word book of the auto-correction (IAutoCorrectionService).
    /// </summary>
    public class OcrSpellCheckCorrector
    {
        public void CorrectOcr(MultiPageResultReader multiPageResultReader)
        {
            // A null reader or a reader without pages leaves nothing to correct.
            if (multiPageResultReader?.OcrPages == null)
                return;

            // The service is resolved from the shared kernel once per call and used for every
            // word.
            var autoCorrectionService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IAutoCorrectionService>();
            foreach (var page in multiPageResultReader.OcrPages)
            {
                if (page.Words == null)
                    continue;

                foreach (var word in page.Words)
                {
                    // The text is only overwritten when the service returns true.
                    if (autoCorrectionService.AutoCorrectByWordBook(word.Text, out var replacement))
                        word.Text = replacement;
                }
            }
        }
    }
}
