/*
 * Cross-checks three recognized amounts and rewrites the net and gross results, together with
 * their linked OCR items, when recomputed values come within a small text distance of what was
 * read. Improve takes the first entry of each of two result arrays and gets the NetCash result
 * through the base class. It parses all three texts with German culture and calls Normalize with
 * Normal and then Up rounding: once as read, once with every 6 read as 8, and once with every 8
 * read as 6. Control always ends in the base Improve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using System.Windows.Forms;
using valreza.AF.Common;
using Ninject;
using valreza.Learning.Core.Services;
using valreza.Learning.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Core.IServices;

namespace valreza.Recognition.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class PostImproveAmounts : Improvements.ImprovementBase
    {
        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            // Anything other than exactly two arrays, both non-empty, skips all rewriting and goes
            // straight to the base call.
            if (result != null && result.Count == 2 && result[0].Any() && result[1].Any())
            {
                var results = new List<RecognitionResult>();
                results.Add(result[0][0]);
                results.Add(result[1][0]);
                var net = GetRecognitionResult("NetCash");
                // Gross and VAT are looked for only among those two first entries, by ItemName, so
                // a missing one leaves everything unchanged.
                var gross = results.FirstOrDefault(x => x.ItemName == "Gross");
                var vat = results.FirstOrDefault(x => x.ItemName == "VAT");
                if (net != null && vat != null && gross != null)
                {
                    // LCID 1031 is the de-DE culture, and it is used here for parsing and later
                    // for writing text back.
                    var grossAmount = net.Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                    var netAmount = vat.Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                    var vatAmount = gross.Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                    // If any of the three texts fails to parse, no Normalize call runs.
                    if (grossAmount.HasValue && netAmount.HasValue && vatAmount.HasValue)
                    {
                        // Both roundings are compared against the same parsed amounts, so when
                        // both match, the text from the Up call is what remains.
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Normal);
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Up);

                        // net.Text is read again after the two calls above may already have
                        // rewritten it, so this retry starts from corrected text if a match
                        // occurred.
                        grossAmount = net.Text.Replace("6", "8").ConvertAmount(new System.Globalization.CultureInfo(1031));
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Normal);
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Up);
                        // This is built from net.Text again, not from the 6-to-8 variant, and the
                        // first and third arguments stay as first parsed.
                        grossAmount = net.Text.Replace("8", "6").ConvertAmount(new System.Globalization.CultureInfo(1031));
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Normal);
                        Normalize(netAmount, grossAmount, vatAmount, gross, net, RoundingMode.Up);
                    }

                }

            }
            return base.Improve(result);
            
        }

        /// <summary>
        /// The first amount drives the recomputation, and the second and third are what the results
        /// are compared against. grossResult and netResult receive new text only on a match.
        /// </summary>
        private static void Normalize(decimal? vat, decimal? net, decimal? gross, RecognitionResult grossResult, RecognitionResult netResult, RoundingMode mode = RoundingMode.Normal)
        {
            var tmpNet = MathExtensions.Round(vat.CalcNetFromVat(19M), 2, mode);
            var tmpGross = MathExtensions.Round(vat.CalcGrossFromVat(19M), 2, mode);
            // Both distances from FuzzySearch.GetWordDistance must be at most 1. The text is
            // rewritten even when it already matches exactly.
            if (StaticVariables.FuzzySearch.GetWordDistance(tmpNet.Value.ToString("N2"), net.Value.ToString("N")) <= 1 && StaticVariables.FuzzySearch.GetWordDistance(tmpGross.Value.ToString("N2"), gross.Value.ToString("N")) <= 1)
            {
                // The text is also copied to LinkedOcrItem so the OCR item shows the same value.
                grossResult.Text = tmpGross.Value.ToString("N", new System.Globalization.CultureInfo(1031));
                grossResult.LinkedOcrItem.Text = grossResult.Text;

                netResult.Text = tmpNet.Value.ToString("N", new System.Globalization.CultureInfo(1031));
                netResult.LinkedOcrItem.Text = netResult.Text;
            }

            // This check is independent of the one above: it runs whether or not that one rewrote
            // anything, and it reads the parameters, not the new text.
            var checkVat = net * 0.19M;
            if(MathExtensions.IsSimilar(checkVat, vat, 0.02M))
            {

                var tmpGross2 = MathExtensions.Round(vat + net, 2, RoundingMode.Normal);
                // Exactly 1 is required, so an identical or more distant value leaves grossResult
                // untouched.
                if (StaticVariables.FuzzySearch.GetWordDistance(tmpGross2.Value.ToString("N"), gross.Value.ToString("N")) == 1)
                {
                    grossResult.Text = tmpGross2.Value.ToString("N", new System.Globalization.CultureInfo(1031));
                    grossResult.LinkedOcrItem.Text = grossResult.Text;

                }
            }
            
        }
    }
}
