/*
 * Converts an amount text into one of several fixed output formats chosen by formatIndex 0 to 10.
 * BETRAG2 returns the formatted string directly for validation, while BETRAG hands ProcessCi to
 * the base class's ProcessNormalizdationDelegate so the same formatting is applied to the given
 * object. ProcessCi parses the text with German culture (LCID 1031). It then renders the value
 * with the standard "n" (grouped) or "f" (ungrouped) pattern in German or US English (LCID 1033)
 * style and, for some indices, strips trailing zeros.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    [Serializable]
    public class NormalizeAmount : CaptureIntelligenceBase
    {
        public NormalizeAmount(CiClassBaseService classBase)
        {
            CiClassBase = classBase;
        }

       
        
        // clean amount
        [CiControl("valreza.LearningTool.UI.Admin.Controls.FieldTypeControls.AmountControl")]
        [CiMainMethod(CiType.Validation)]
        [CiCategory("Beträge")]
        [CiDescription("Normalisiert einen Betrag auf ein fest definiertes Format")]
        [CiArgument("Betrag", "Betrag", "betrag", CiFormulaValidity.Text, true)]
        [CiArgument("formatIndex", "formatIndex", "formatIndex", CiFormulaValidity.Text, true)]
        public string BETRAG2(string betrag, int formatIndex)
        {
            var result = ProcessCi(betrag, formatIndex);
            return result;
        }



        [CiControl("valreza.LearningTool.UI.Admin.Controls.FieldTypeControls.AmountControl")]
        [CiMainMethod(CiType.Normalization)]
        [CiMethodValidity(CiMethodValidity.Context, CiMethodValidity.Externals, CiMethodValidity.Externals)]
        [CiCategory("Beträge")]
        [CiDescription("Normalisiert einen Betrag auf ein fest definiertes Format")]
        [CiArgument("Betrag", "Betrag", "betrag", CiFormulaValidity.TextFormValidity, true)]
        [CiArgument("formatIndex", "formatIndex", "formatIndex", CiFormulaValidity.Context, true, 1)]
        public void BETRAG(object betrag,int formatIndex)
        {
            // A null object skips the delegate entirely, so nothing is normalized and no error is
            // raised.
            if (betrag != null)
                ProcessNormalizdationDelegate(betrag, ProcessCi, formatIndex);
        }

        public override string ToString() => "Betrag normalisieren";

        public string ProcessCi(string input, int formatIndex)
        {
            // The parse result is nullable; when the text cannot be read as an amount, input is
            // reset to null below and the method returns null.
            var amount = input.ConvertAmount(new CultureInfo(1031));
            input = null;
            if (amount != null)
            {
                // Both cultures use 2 decimals by default, so 1234.5 renders as "1.234,50" here.
                // Any index outside 0 to 10 falls to the final branch and gives the same result.
                if (formatIndex == 0)
                {
                    input = amount.Value.ToString("n", new CultureInfo(1031));
                }
                else if (formatIndex == 1)
                {
                    input = amount.Value.ToString("n", new CultureInfo(1031));
                    // The pattern matches a separator, one digit and a final 0, so exactly one
                    // trailing zero is cut: "1.234,50" becomes "1.234,5" and "1.234,00" becomes
                    // "1.234,0".
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1);
                    }
                }
                else if (formatIndex == 2)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1031));
                }
                else if (formatIndex == 3)
                {
                    // US style swaps the separators: 1234.5 gives "1,234.50", which index 4 then
                    // trims to "1,234.5".
                    input = amount.Value.ToString("n", new CultureInfo(1033));
                }
                else if (formatIndex == 4)
                {
                    input = amount.Value.ToString("n", new CultureInfo(1033));
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1);
                    }
                }
                else if (formatIndex == 5)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1033));
                }
                else if (formatIndex == 6)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1033));
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1); ;
                    }
                }
                else if (formatIndex == 7)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1031));
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1);
                    }
                }
                else if (formatIndex == 8)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1033));
                    // Index 8 first drops a ".00" tail entirely, so "1234.00" becomes "1234".
                    // Otherwise the next check trims one zero, so "1234.50" becomes "1234.5" and
                    // "1234.56" stays. Index 9 does the same in German style with a comma.
                    if (Regex.IsMatch(input, @"[,.][0][0]$"))
                    {
                        input = input.Substring(0, input.Length - 3);
                    }
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1); 
                    }
                }
                else if (formatIndex == 9)
                {
                    input = amount.Value.ToString("f", new CultureInfo(1031));
                    if (Regex.IsMatch(input, @"[,.][0][0]$"))
                    {
                        input = input.Substring(0, input.Length - 3);
                    }
                    if (Regex.IsMatch(input, @"[,.]\d[0]$"))
                    {
                        input = input.Substring(0, input.Length - 1); 
                    }
                }
                else if (formatIndex == 10)
                {
                    // Index 10 only removes an exact ",00" tail: "1234,00" becomes "1234", while
                    // "1234,50" is kept.
                    input = amount.Value.ToString("f", new CultureInfo(1031));
                    if (Regex.IsMatch(input, @"[,.][0][0]$"))
                    {
                        input = input.Substring(0, input.Length - 3);
                    }
                }
                 else
                {
                    input = amount.Value.ToString("n", new CultureInfo(1031));
                }
            }
            return input;
        }
    }
}
