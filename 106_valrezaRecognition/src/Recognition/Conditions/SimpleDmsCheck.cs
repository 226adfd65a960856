/*
 * Passes unless the page is recognized as one of the configured DMS names. Each entry of IgnoreDms
 * is handed to SimpleDmsChecker.IsDms together with the OCR file, the OCR results and the page,
 * and the first hit makes the condition false.
 */
using valreza.AF.Common.Attributes;
using valreza.Recognition.Conditions;
using valreza.Recognition.Recognition.LineItems;

namespace valreza.Recognition.Recognition.Conditions
{
    class SimpleDmsCheck : ConditionBase
    {
        private string[] _ignoreDms;

        [SerializeToScript]
        public string[] IgnoreDms
        {
            get { return _ignoreDms; }
            set { _ignoreDms = value; }
        }

        public override string ToString()
        {
            return "Run if not DMS";
        }

        public override bool CheckCondition()
        {
            // A null list means there is nothing to exclude, so the condition passes.
            if (IgnoreDms != null)
            {
                foreach (string s in _ignoreDms)
                {
                    if (SimpleDmsChecker.IsDms(s, OcrFile, OcrResults, Page) == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
