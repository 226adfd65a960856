using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;

namespace valreza.Recognition.Improvements
{
    public class TaxNoImprovement : ImprovementBase
    {
        #region Overrides of ImprovementBase

        public override string ToString()
        {
            return "Improve Tax Number";
        }

        public override ImprovementResult Improve()
        {
            // This only runs for LCID 7177. Every other locale passes straight through to the base
            // class.
            if (LCID == 7177)
            {
                RecognitionResult tax = _results.GetResult("TaxNo", Page);
                if (tax != null)
                {
                    // OCR can read a slash as the digit 1, so either one is accepted at the two
                    // separator positions. The pattern is not anchored, but the substrings are
                    // taken from the start of the text.
                    if (Regex.IsMatch(tax.Text, @"\d{4}(\/|1)\d{6}(\/|1)\d{2}"))
                    {
                        // The digits are rebuilt with real slashes, for example 1234156789011
                        // becomes 1234/567890/11. Any characters after position 13 are dropped.
                        tax.Text = tax.Text.Substring(0, 4) + "/" + tax.Text.Substring(5, 6) + "/" +
                                   tax.Text.Substring(12, 2);
                    }
                }
            }
            // The base Improve() returns null, so this step always reports null.
            return base.Improve();
        }

        #endregion
    }
}
