/*
 * Turns free text typed as an arithmetic expression into a rounded decimal and reports a readable
 * error message instead of throwing. SolveText strips the input to digits, operators, parentheses
 * and separators. It then rewrites the number format so that dots are decimal points and grouping
 * separators disappear, and lets NCalc evaluate the result. If evaluation fails, a plain decimal
 * parse of the format-swapped text is tried as a last resort.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using NCalc;

namespace valreza.CompletionV2.Services
{
    public static class Calculations
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Calculations));

        /// <summary>
        /// Returns null with errMessage set on blank, unusable or unevaluable input; on success
        /// errMessage is an empty string.
        /// </summary>
        public static decimal? SolveText(string text, out string errMessage, int decimalsToRound = 2)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    errMessage = "Es wurde kein Wert eingegeben";
                    return null;
                }

                var normalizedText = NormalizeFormatToEN(text);

                // Input made only of letters or other stripped characters ends up empty here, e.g.
                // "abc" becomes "", so it gets its own message.
                if (string.IsNullOrWhiteSpace(normalizedText))
                {
                    errMessage = "Es wurde kein Zahlenwert eingegeben";
                    return null;
                }

                return NCalcVersion(normalizedText, out errMessage, decimalsToRound);
            }
            catch (Exception e)
            {
                errMessage = e.Message;
                _log.WarnFormat("Can not solve {0} ERR: {1}", text, e);
                return null;
            }
        }

        /// <summary>
        /// Only the first segment that triggers a rule decides, but its replacement is applied to
        /// the whole text, so all numbers are assumed to share one format.
        /// </summary>
        private static string NormalizeFormatToEN(string text)
        {
            // Keeps digits, spaces, parentheses, the operators * + - /, dots and commas;
            // everything else, including letters and currency signs, is removed.
            string normalizedText = Regex.Replace(text, "[^0-9 ()*+-/.,-]", string.Empty);

            // The UI culture's decimal separator only matters for a single comma followed by
            // exactly three digits.
            var currentCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;

            string currentDecimal = currentCultureInfo.NumberFormat.NumberDecimalSeparator;
            string currentDigitGroup = currentCultureInfo.NumberFormat.NumberGroupSeparator;

            var segements = normalizedText.Split(new char[] { '+', '-', ' ', '*', '/' });
            foreach (var item in segements)
            {
                var founded = false;
                var lastCommaIndex = item.LastIndexOf(",", StringComparison.Ordinal);
                var lastDotIndex = item.LastIndexOf(".", StringComparison.Ordinal);

                // With both separators present, whichever comes last is the decimal separator:
                // "1.234,56" is swapped to "1,234.56" and then loses its commas, giving "1234.56",
                // while "1,234.56" only loses its commas.
                if (lastCommaIndex >= 0 && lastDotIndex >= 0)
                {
                    //has comma and dot
                    if (lastCommaIndex > lastDotIndex)
                    {
                        //comma grouping => switch format
                        normalizedText = SwitchDecimalFormat(normalizedText);
                        //after switching remove the digit grouping (,)
                        normalizedText = normalizedText.Replace(",", "");
                        founded = true;

                    }
                    else
					{
                        //no comma format ==> remove grouping (,)
                        normalizedText = normalizedText.Replace(",", "");
                        founded = true;

                    }
                }
                else if (lastCommaIndex >= 0)
                {
                    //has only comma
                    var digits = item.Length - (lastCommaIndex + 1);
                    // A single comma before exactly three digits, as in "1,234", becomes a decimal
                    // point only when the UI culture uses a comma as its decimal separator;
                    // otherwise nothing changes and the next segment is examined. "12,5" is
                    // rewritten to "12.5".
                    if (digits == 3)
                    {
                        //digit group
                        if (currentDecimal == ",")
                        {
                            //comma grouping => need for calculation . instead of ,

                            normalizedText = normalizedText.Replace(",", ".");
                            founded = true;

                        }
                    }
                    else
                    {
                        //real comma format => replace real comma with dot (.)
                        normalizedText = normalizedText.Replace(",", ".");
                        founded = true;
                    }

                }
                else if (lastDotIndex >= 0)
                {
                    //has only dot
                    var digits = item.Length - (lastDotIndex + 1);
                    // A dot before exactly three digits is taken as grouping, so "1.234" becomes
                    // "1234", while "1.5" keeps its decimal point.
                    if (digits == 3)
                    {
                        //no comma format ==> remove grouping (.)
                        normalizedText = normalizedText.Replace(".", "");
                        founded = true;

                    }

                }

                if (founded)
                {
                    break;
                }
            }
            return normalizedText;
        }

        /// <summary>
        /// Swaps commas and dots through a '#' placeholder; the regex has already removed any '#'
        /// from the input, so the placeholder cannot collide.
        /// </summary>
        private static string SwitchDecimalFormat(string expression)
        {
            expression = expression.Replace(",", "#");
            expression = expression.Replace(".", ",");
            expression = expression.Replace("#", ".");
            return expression;
        }

        private static decimal? NCalcVersion(string textToSolve, out string errMessage, int decimalsToRound)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(textToSolve))
                {
                    errMessage = "Es wurde kein Wert eingegeben";
                    return null;
                }

                var expression = new Expression(textToSolve);

                // Malformed expressions throw here and are handled by the catch below.
                var result = expression.Evaluate();

                if (result != null)
                {
                    var v = Convert.ToDecimal(result);

                    // The object from NCalc is converted to decimal and then rounded to
                    // decimalsToRound places with the Round extension.
                    v = v.Round(decimalsToRound);

                    errMessage = "";
                    return v;
                }
                else
                {
                    errMessage = string.Format("Ausdruck kann nicht umgewandelt werden: {0}", textToSolve);
                    return null;
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Fallback for text NCalc cannot evaluate: dots and commas are swapped, and
                    // the result is parsed as a plain number with the current culture and returned
                    // without rounding.
                    textToSolve = SwitchDecimalFormat(textToSolve);
                    if (decimal.TryParse(textToSolve, out var retVal))
                    {
                        errMessage = "";
                        return retVal;
                    }
                }
                catch (Exception)
                {
                    _log.WarnFormat("Can not solve {0} ERR: {1}", textToSolve, e);
                }
                // When the fallback parse also fails, the message of the original evaluation
                // exception is reported.
                errMessage = e.Message;
                return null;
            }
        }

        private static bool ContainsAnyOperator(string textToSolve)
        {
            var operators = "*+/-";
            for (int i = 0; i < operators.Length; i++)
            {
                var op = operators[i];
                if (textToSolve.Contains(op.ToString()))
                    return true;
            }
            return false;
        }
    }
}
