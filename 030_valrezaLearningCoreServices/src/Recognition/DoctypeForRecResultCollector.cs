/*
 * Resolves a doctype id for a whole document or for a result's page. A page's DoctypeId is used
 * when positive, otherwise its Doctype object's Id when positive, and -1 means none was found.
 */
namespace valreza.Learning.Core.Services.Recognition
{
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.Results;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    public class DoctypeForRecResultCollector
    {
        /// <summary>
        /// Returns the id of the first page, in Pages.Values order, that has one; -1 if no page
        /// does.
        /// </summary>
        public int GetFirstDoctypeId(RecognitionDocument recDoc)
        {
            foreach (RecognitionPage recognitionPage in recDoc.Pages.Values)
            {
                int doctypeIdForRecField;
                if (DoctypeIdForPage(recognitionPage, out doctypeIdForRecField)) return doctypeIdForRecField;
            }
            return -1;
        }
        public int GetDoctypeIdForRecField(RecognitionDocument recDoc, RecognitionResult recField)
        {
            // A Page of 0 or less returns -1 without looking up any page.
            if (recField.Page > 0)
            {
                RecognitionPage recognitionPage = recDoc.Pages[recField.Page];
                int doctypeIdForRecField;
                if (DoctypeIdForPage(recognitionPage, out doctypeIdForRecField)) return doctypeIdForRecField;
            }
            return -1;
        }
        /// <summary>
        /// DoctypeId takes precedence over Doctype.Id; the out value is -1 whenever false is
        /// returned.
        /// </summary>
        private static bool DoctypeIdForPage(RecognitionPage recognitionPage, out int doctypeIdForRecField)
        {
            doctypeIdForRecField = -1;
            if (recognitionPage.DoctypeId > 0)
            {
                doctypeIdForRecField = recognitionPage.DoctypeId;
                return true;
            }
            else if (recognitionPage.Doctype != null && recognitionPage.Doctype.Id > 0)
            {
                doctypeIdForRecField = recognitionPage.Doctype.Id;
                return true;
            }
            return false;
        }
    }
}
