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
                    // separator positions. The pattern is not anchored, so the substrings are
                    // taken from the matched part of the text.
                    Match match = Regex.Match(tax.Text, @"\d{4}(\/|1)\d{6}(\/|1)\d{2}");
                    if (match.Success)
                    {
                        // The digits are rebuilt with real slashes, for example 1234156789011
                        // becomes 1234/567890/11. Any characters outside the match are dropped.
                        tax.Text = match.Value.Substring(0, 4) + "/" + match.Value.Substring(5, 6) + "/" +
                                   match.Value.Substring(12, 2);
                    }
                }
            }
            // The base Improve() returns null, so this step always reports null.
            return base.Improve();
        }

        #endregion
    }
}
