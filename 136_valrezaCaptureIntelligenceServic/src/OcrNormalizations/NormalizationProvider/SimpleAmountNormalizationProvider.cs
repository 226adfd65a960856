/*
 * Turns OCR-read amount text into a cleaner numeric string shaped by an AmountFormatProvider's
 * separators, decimal digits, sign and currency symbol. TryNormalize is the single entry point and
 * runs a long fixed sequence of rewrites on one working string: unify separators and dashes, map
 * currency words to symbols, strip unit and currency suffixes, swap look-alike letters for digits,
 * then rebuild the decimal and thousands separators. It ends with NormalizeBySeparators, which
 * calls ReplaceIssuesFromOCR. Each later step depends on what earlier ones removed or rewrote, so
 * reordering steps changes results. The class keeps no instance state, only a static logger and
 * constant patterns.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.FormatProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using fp = valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common;
using Ninject;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    /// <summary>
    /// Stateless normalizer for amount fields; behaviour comes entirely from the format provider
    /// passed to TryNormalize.
    /// </summary>
    [Serializable()]
    public class SimpleAmountNormalizationProvider : Learning.Domain.ValueObjects.CI.OcrNormalizationBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SimpleAmountNormalizationProvider));
        /// <summary>
        /// One separator character with at most one space on either side, captured as "sep"; the
        /// inline patterns below repeat this same character class.
        /// </summary>
        private const String SeperatorRegex = "(?<sep>( )?[-:,.#!';—•_\"„ *]( )?)";
        private const String SmallSeperatorRegex = "[,.'•\"„]";

        /// <see cref="fp.OcrNormalizationBase.Clone"/>
        public override Object Clone()
        {
            // A fresh instance is a full copy because the class holds no per-instance data.
            return new SimpleAmountNormalizationProvider();
        }

        /// <see cref="fp.OcrNormalizationBase.TryNormalize"/>
        public override bool TryNormalize(String input, fp.IFormatProvider provider, out String output)
        {
            // Output starts as the input so that a thrown exception still leaves the caller with
            // the untouched text while false is returned; every successful path returns true, even
            // when the provider is not an AmountFormatProvider, in which case only the final
            // non-number trim and the letter-to-digit mapping run.
            var normalizedString = input;
            output = input;
            // Base set of edge characters stripped near the end; '-', '—' and '%' are added below
            // depending on the provider's sign and percent rules.
            var charsToTrim = new List<char> { '*', '_', ';', ':', '=', ' ', '(', ')','$', '[', ']', '<', '>', '{', '}', '\\', '/', '°', '#', '!' };

            try
            {
                AmountFormatProvider amountFormatProvider = provider as AmountFormatProvider;
                if (amountFormatProvider != null)
                {
                    normalizedString = OCR_Normalisation(normalizedString);
                    normalizedString = NormalizeCurrencyGroupSeparator(amountFormatProvider, normalizedString);

                    // All property checks from here on run after Initialize; the group-separator
                    // step above reads CurrencyGroupSeparator before this call.
                    amountFormatProvider.Initialize();

                    // Spaces are only dropped when no separator is a space; otherwise they are
                    // kept so later patterns such as "123 45" can still read a space as a
                    // separator.
                    if (amountFormatProvider.CurrencyDecimalSeparator != " " && amountFormatProvider.CurrencyGroupSeparator != " "
                        && amountFormatProvider.NumberGroupSeparator != " " && amountFormatProvider.NumberDecimalSeparator != " ")
                    {
                        normalizedString = normalizedString.Replace(" ", "");
                    }

                    normalizedString = normalizedString.Trim();

                    // Strips a trailing rate that follows a currency code, e.g. "12,50EUR19,00%"
                    // loses "19,00%" here and becomes "12,50€" after the next line.
                    if (Regex.IsMatch(normalizedString, @"\d[,.]\d{2}(EUR|GBP|USD|YEN|CHF|HUF)\d{1,2}[,.]\d{1,2}%?$"))
                    {
                        normalizedString = Regex.Replace(normalizedString, @"\d{1,2}[,.]\d{1,2}%?$", "");
                    }

                    // "EUR" must be replaced before "EU", otherwise "EUR" would become "€R".
                    normalizedString = normalizedString.Replace("EUR", "€").Replace("EU", "€");

                    // Unifies hyphen and em dash to whichever one the provider uses as its
                    // negative sign.
                    if (amountFormatProvider.NegativeSign == "—")
                    {
                        normalizedString = normalizedString.Replace("-", "—");
                    }
                    else if (amountFormatProvider.NegativeSign == "-")
                    {
                        normalizedString = normalizedString.Replace("—", "-");
                    }

                    // Dashes become trimmable only when there is no negative sign or it may appear
                    // at neither end.
                    if (String.IsNullOrEmpty(amountFormatProvider.NegativeSign) ||
                        (!amountFormatProvider.StartWithNegativeSign && !amountFormatProvider.EndsWithNegativeSign))
                    {
                        charsToTrim.Add('-');
                        charsToTrim.Add('—');
                    }

                    if (!amountFormatProvider.AllowPercent)
                    {
                        charsToTrim.Add('%');
                    }

                    // One or two trailing asterisks trigger the trim, which then removes every
                    // trailing asterisk.
                    if (Regex.IsMatch(normalizedString, @"\*\*?$"))
                    {
                        normalizedString = normalizedString.TrimEnd(new[] { '*' });
                    }


                    // A trailing "N" is dropped unless the text ends in "YEN" or "N" is itself the
                    // currency symbol; TrimEnd removes every trailing N, not just one.
                    if (!normalizedString.EndsWith("YEN"))
                    {
                        if (normalizedString.EndsWith("N") && amountFormatProvider.CurrencySymbol != "N") normalizedString = normalizedString.TrimEnd(new[] { 'N' });
                    }

                    // Drops the first comma in a "d,dd,dd" shape, e.g. "1,23,45" becomes "123,45".
                    if (Regex.IsMatch(normalizedString, @"^\d\,\d{2}\,\d{2}$"))
                    {
                        normalizedString = normalizedString.Substring(0, 1) + normalizedString.Substring(2);
                    }

                    if (amountFormatProvider.DecimalDigits == 2)
                    {
                        // Only reachable with a space left in the text, i.e. when some separator
                        // is a space: "123 45" becomes "123,45".
                        if (Regex.IsMatch(normalizedString, @"^\d{1,3}( )\d{2}$"))
                        {
                            normalizedString = normalizedString.Replace(" ", ",");
                        }
                    }

                    // Single characters are left alone here so a lone "L" or "." is not stripped
                    // to nothing.
                    if (normalizedString.Length > 1)
                    {
                        normalizedString = normalizedString.TrimEnd(new[] { '.', '|' });

                        // Removes one trailing unit word, case-insensitively, e.g. "12,50Stk"
                        // becomes "12,50"; because of IgnoreCase and the bare "L" alternative a
                        // trailing lowercase "l" is also removed.
                        normalizedString = Regex.Replace(normalizedString, @"(((St\.?)|(ZE)|((S|5)t(ue|ü|u)ck)|(Pa)|(kg)|(Pack)|(Packungen)|(Paletten)|((S|5)tck)|(ST)|((S|5)TK)|(AW)|((S|5)TD)|((S|5)TUNDEN?)|(Tag(e)?)|(SAVL))|(STK)|(PK)|(Pg)|(Kiste(n)?)|(Stk)|(Stück)|(Stueck)|STUECK|Bg|(DS)|(Dose(n)?)|(RO)|(BE)|(PO)|(KT)|(EI)|(BT)|(ML)|(SH)|(BD)|(GL)|AW|STD|L|STCK|Stck|Fl|FL|Flasche(n)?|Ltr|Satz|LTR|Liter)$", String.Empty, RegexOptions.IgnoreCase);
                    }

                    // Currency mapping only happens when the provider names a symbol; a leading
                    // pound sign is dropped regardless of which symbol that is.
                    if (!String.IsNullOrEmpty(amountFormatProvider.CurrencySymbol))
                    {
                        if (normalizedString.StartsWith("£"))
                        {
                            normalizedString = normalizedString.TrimStart('£');
                        }

                        if (amountFormatProvider.CurrencySymbol == "€")
                        {
                            // Replace changes every occurrence of the letter, not only the
                            // trailing one; the same holds for the "e", "c" and "C" checks below.
                            if (normalizedString.EndsWith("E"))
                            {
                                normalizedString = normalizedString.Replace("E", "€");
                            }
                            // The insert index is taken from the length before trimming, so with
                            // one leading "E" it equals the new length: "E12,50" (6 chars) trims
                            // to "12,50" and gets "€" at index 5, giving "12,50€".
                            if (normalizedString.StartsWith("E") && normalizedString[1] != ' ')
                            {
                                normalizedString = normalizedString.TrimStart(new[] { 'E' }).Insert(normalizedString.Length - 1, "€");
                            }
                            if (normalizedString.EndsWith("£") && amountFormatProvider.Lcid == 1031)
                            {
                                normalizedString = normalizedString.Replace("£", "€");
                            }
                            if (normalizedString.EndsWith("e"))
                            {
                                normalizedString = normalizedString.Replace("e", "€");
                            }
                            if (normalizedString.EndsWith("c"))
                            {
                                normalizedString = normalizedString.Replace("c", "€");
                            }
                            if (normalizedString.EndsWith("C"))
                            {
                                normalizedString = normalizedString.Replace("C", "€");
                            }
                            if (Regex.IsMatch(normalizedString, "(E|F)UR(O|0)?", RegexOptions.IgnoreCase))
                            {
                                normalizedString = Regex.Replace(normalizedString, "(E|F)UR(O|0)?", amountFormatProvider.CurrencySymbol, RegexOptions.IgnoreCase);
                            }

                        }

                        if (amountFormatProvider.CurrencySymbol == "$")
                        {

                            if (Regex.IsMatch(normalizedString, "DOLLAR|USD", RegexOptions.IgnoreCase))
                            {
                                normalizedString = Regex.Replace(normalizedString, "DOLLAR|USD", amountFormatProvider.CurrencySymbol, RegexOptions.IgnoreCase);
                            }
                        }

                        if (amountFormatProvider.CurrencySymbol == "£")
                        {
                            if (Regex.IsMatch(normalizedString, "GBP", RegexOptions.IgnoreCase))
                            {
                                normalizedString = Regex.Replace(normalizedString, "GBP", amountFormatProvider.CurrencySymbol, RegexOptions.IgnoreCase);
                            }
                        }

                        if (amountFormatProvider.CurrencySymbol == "SFr." || amountFormatProvider.CurrencySymbol == "Fr.")
                        {
                            if (Regex.IsMatch(normalizedString, "CHF|SFr.|Fr.", RegexOptions.IgnoreCase))
                            {
                                // Only the literal "CHF" is rewritten; "SFr." and "Fr." in the
                                // check just allow the replace to run.
                                normalizedString = Regex.Replace(normalizedString, "CHF", amountFormatProvider.CurrencySymbol, RegexOptions.IgnoreCase);
                            }
                        }
                    }

                    // Remaining currency codes, including digit-for-letter misreads like "N0K" and
                    // "U5D", are deleted; matching is case-sensitive.
                    string[] textToReplace = { "EUR", "NOK", "N0K", "SEK", "5EK", "YEN", "USD", "U5D", "GBP", "CHF", "KR", "kr", "HUF", "US$", "CAD" };

                    foreach (var replacer in textToReplace)
                        normalizedString = normalizedString.Replace(replacer, "");

                    // Each letter-to-digit swap is skipped when that letter is itself the currency
                    // symbol, so the symbol survives.
                    if (amountFormatProvider.CurrencySymbol != "S")
                    {
                        if (normalizedString.IndexOf("S") > -1) normalizedString = normalizedString.Replace("S", "5");
                    }
                    if (amountFormatProvider.CurrencySymbol != "O")
                    {
                        if (normalizedString.IndexOf("O") > -1) normalizedString = normalizedString.Replace("O", "0");
                    }
                    if (amountFormatProvider.CurrencySymbol != "o")
                    {
                        if (normalizedString.IndexOf("o") > -1) normalizedString = normalizedString.Replace("o", "0");
                    }
                    if (amountFormatProvider.CurrencySymbol != "z")
                    {
                        if (normalizedString.IndexOf("z") > -1) normalizedString = normalizedString.Replace("z", "2");
                    }
                    if (amountFormatProvider.CurrencySymbol != "Z")
                    {
                        if (normalizedString.Contains("Z")) normalizedString = normalizedString.Replace("Z", "2");
                    }

                    normalizedString = normalizedString.TrimEnd(new[] { '.' });
                    // With no decimals a one-character amount of "i" is read as "1".
                    if (amountFormatProvider.DecimalDigits == 0 && normalizedString.Length == 1)
                        normalizedString = normalizedString.Replace('i', '1');

                    normalizedString = normalizedString.TrimStart('*').TrimStart('\'').TrimStart('+');

                    // Collapses the first pair of adjacent separators to its first character, e.g.
                    // "12,,50" or "12,.50" becomes "12,50"; only one pair is handled.
                    var tmpMatch = Regex.Match(normalizedString, @"(?<sep>[,.'•\""„]{2})");
                    if (tmpMatch.Success)
                    {
                        normalizedString = normalizedString.Substring(0, tmpMatch.Groups["sep"].Index)
                            + tmpMatch.Groups["sep"].Value[0]
                            + normalizedString.Substring(tmpMatch.Groups["sep"].Index + tmpMatch.Groups["sep"].Length);
                    }

                    // Joins a trailing negative sign that a space split off, e.g. "1.234,56 -"
                    // becomes "1.234,56-", only if the result still fits the pattern.
                    if (amountFormatProvider.EndsWithNegativeSign && amountFormatProvider.DecimalDigits == 2 && Regex.IsMatch(normalizedString, @"\d*.\d{3},\d{2} -$"))
                    {
                        var simplified = normalizedString.Replace(" ", "");
                        if (Regex.IsMatch(simplified, @"\d*.\d{3},\d{2}-$"))
                        {
                            normalizedString = simplified;
                        }
                    }

                    if (amountFormatProvider.DecimalDigits > 0)
                    {
                        // A trailing "A" is dropped only if the text holds at least two
                        // consecutive digits.
                        if (normalizedString.EndsWith("A") && Regex.IsMatch(normalizedString, @"\d{2}"))
                        {
                            normalizedString = normalizedString.TrimEnd(new[] { 'A' });
                        }

                        var decimalSep = amountFormatProvider.NumberDecimalSeparator;
                        // Adds a leading zero to a bare decimal part, e.g. ",50" becomes "0,50",
                        // unless the provider expects no digits before the separator or the
                        // separator appears more than once.
                        if (!String.IsNullOrWhiteSpace(decimalSep) && !amountFormatProvider.NoDigitsBeforeSeperator
                            && normalizedString.StartsWith(decimalSep)
                            && normalizedString.ToCharArray().Count(x => x == decimalSep[0]) == 1)
                        {
                            normalizedString = "0" + normalizedString;
                        }

                        // With an even, non-zero digit count, trailing '.', then ''', then ';',
                        // then ',' runs are trimmed in that order, e.g. "12,50." becomes "12,50".
                        if (amountFormatProvider.DecimalDigits % 2 == 0)
                        {
                            normalizedString = normalizedString.TrimEnd(new[] { '.' })
                                .TrimEnd(new[] { '\'' })
                                .TrimEnd(new[] { ';' })
                                .TrimEnd(new[] { ',' });

                            // Providers whose amounts have no integer part get their leading
                            // separator removed instead of padded.
                            if (amountFormatProvider.NoDigitsBeforeSeperator && normalizedString.StartsWith(decimalSep))
                            {
                                normalizedString = normalizedString.TrimStart(new[] { '.' })
                                    .TrimStart(new[] { '\'' })
                                    .TrimStart(new[] { ',' });
                            }
                        }

                        if (!String.IsNullOrEmpty(decimalSep) && amountFormatProvider.DecimalDigits > 0)
                        {
                            // A dash-ended amount such as "12.--" or "12,-" is completed as
                            // "12,00"; the replacement is always ",00" whatever the decimal
                            // separator.
                            if (Regex.IsMatch(normalizedString, @"(?<sep>( )?[-:,.#!';—•_\""„ *]( )?)\-\-?$"))
                            {
                                normalizedString = Regex.Replace(normalizedString, @"(?<sep>( )?[-:,.#!';—•_\""„ *]( )?)\-\-?$", ",00");
                            }

                            var containsDot = normalizedString.Contains(".");
                            var containsComma = normalizedString.Contains(",");
                            var containsApo = normalizedString.Contains("'");
                            if (containsDot || containsComma || containsApo)
                            {
                                // Builds a pattern for the last separator followed by exactly
                                // DecimalDigits digits at the end, optionally followed by the
                                // one-character currency or percent symbol; with 2 digits and "€",
                                // "12.50€" matches with sep "." at index 2.
                                var string0 = @"(?<sep>( )?[-:,.#!';—•_\""„ *]( )?)\d{" + amountFormatProvider.DecimalDigits + "}";
                                if (!String.IsNullOrEmpty(amountFormatProvider.CurrencySymbol) && amountFormatProvider.CurrencySymbol.Length == 1)
                                {
                                    string0 = string0 + @"(( )?\" + amountFormatProvider.CurrencySymbol + ")?";
                                }
                                if (amountFormatProvider.AllowPercent)
                                {
                                    if (!String.IsNullOrEmpty(amountFormatProvider.PercentSymbol) && amountFormatProvider.PercentSymbol.Length == 1)
                                    {
                                        string0 = string0 + @"(( )?\" + amountFormatProvider.PercentSymbol + ")?";
                                    }
                                }
                                string0 = string0 + "$";

                                tmpMatch = Regex.Match(normalizedString, string0);

                                if (tmpMatch.Success)
                                {
                                    // The whole sep group, including any surrounding spaces, is
                                    // replaced by the provider's decimal separator, so "12.50€"
                                    // becomes "12,50€" when the separator is ",".
                                    var addSepIndex = tmpMatch.Groups["sep"].Index;
                                    var length = tmpMatch.Groups["sep"].Length;

                                    var tmp = normalizedString.Substring(0, addSepIndex)
                                        + decimalSep
                                        + normalizedString.Substring(addSepIndex + length);

                                    //this means a value with 3 digits for the cents has been found it means the decimal separator is defined badly
                                    if (amountFormatProvider.DecimalDigits == 3
                                        && (containsDot && !tmp.Contains(".")
                                            || containsComma && !tmp.Contains(",")))
                                    {
                                        //don't change amount because decimal sign is wrong
                                    }
                                    else
                                    {
                                        normalizedString = tmp;
                                    }
                                }
                            }
                            // Semicolons and inner underscores are read as commas; underscores at
                            // either end are trimmed first.
                            normalizedString = normalizedString.Replace(";", ",");
                            normalizedString = normalizedString.Trim(new[] { '_' }).Replace("_", ",");

                            if (amountFormatProvider.DecimalDigits == 2 && amountFormatProvider.HasThousands)
                            {
                                // Matches a single leading digit, a separator, three digits, then
                                // the decimal part, e.g. "1'234,56"; all separators before "sep"
                                // become NumberGroupSeparator and "sep" becomes the decimal
                                // separator, giving "1.234,56" for a "." group separator.
                                var thouSandCheck = @"^(?<thausend>[1-9][-:,.!';•_\""„ *]\d{3})(?<sep>( )?[-:,.#!';—•_\""„ *]( )?)\d{" + amountFormatProvider.DecimalDigits + "}";
                                if (!String.IsNullOrEmpty(amountFormatProvider.CurrencySymbol) && amountFormatProvider.CurrencySymbol.Length == 1)
                                {
                                    thouSandCheck = thouSandCheck + @"(( )?\" + amountFormatProvider.CurrencySymbol + ")?";
                                }

                                if (amountFormatProvider.AllowPercent)
                                {
                                    if (!String.IsNullOrEmpty(amountFormatProvider.PercentSymbol) && amountFormatProvider.PercentSymbol.Length == 1)
                                    {
                                        thouSandCheck = thouSandCheck + @"(( )?\" + amountFormatProvider.PercentSymbol + ")?";
                                    }
                                }

                                thouSandCheck = thouSandCheck + "$";
                                tmpMatch = Regex.Match(normalizedString, thouSandCheck);
                                if (tmpMatch.Success)
                                {
                                    var tmpString = normalizedString.Substring(0, tmpMatch.Groups["sep"].Index);

                                    tmpString = Regex.Replace(tmpString, @"[-:,.!';•_\""„ *]", amountFormatProvider.NumberGroupSeparator)
                                        + decimalSep + normalizedString.Substring(tmpMatch.Groups["sep"].Index + tmpMatch.Groups["sep"].Length);

                                    normalizedString = tmpString;
                                }
                            }
                        }
                    }

                    // A "(1)" or "(2)" anywhere cuts the string at its first "(", e.g. "12,50(1)"
                    // becomes "12,50"; a "(" at index 0 leaves the text unchanged.
                    if (Regex.IsMatch(normalizedString, @"(\()(1|2)(\))"))
                    {
                        var temp = normalizedString.IndexOf('(');
                        if (temp > 0)
                        {
                            normalizedString = normalizedString.Remove(temp);
                        }
                    }

                    // A space between digit groups, as in "1 234,56", causes every space to be
                    // removed.
                    if (Regex.IsMatch(normalizedString, @"\d{1,3} \d{2}"))
                    {
                        normalizedString = normalizedString.Replace(" ", "");
                    }

                    normalizedString = normalizedString.Trim();

                    var tmpCharsToTrim = charsToTrim.ToArray();
                    // End trim runs before the start trim, and trailing ',' and '.' are removed
                    // only after the set, so "12,50.*" becomes "12,50".
                    normalizedString = normalizedString.TrimEnd(tmpCharsToTrim);

                    normalizedString = normalizedString.TrimEnd(',', '.');

                    normalizedString = normalizedString.TrimStart(tmpCharsToTrim);

                    normalizedString = normalizedString.Trim();

                    //remove leading and trailing unicode characters higher than 60000
                    for (int i = 0; i < normalizedString.Length; i++)
                    {
                        // Scans from the start, dropping characters above 60000 until the first
                        // digit is reached; the second loop does the same from the end.
                        var c = normalizedString[i];
                        if (c > 60000)
                        {
                            normalizedString = normalizedString.RemoveChar(c);
                        }
                        else if (Char.IsDigit(c))
                        {
                            break;
                        }
                    }
                    for (int i = normalizedString.Length - 1; i >= 0; i--)
                    {
                        var c = normalizedString[i];
                        if (c > 60000)
                        {
                            normalizedString = normalizedString.RemoveChar(c);
                        }
                        else if (Char.IsDigit(c))
                        {
                            break;
                        }
                    }

                    if (amountFormatProvider.DecimalDigits == 2)
                    {
                        if (!amountFormatProvider.HasThousands)
                        {
                            // Without thousands a third decimal ending in 1 is dropped, e.g.
                            // "12,501" becomes "12,50".
                            if (Regex.IsMatch(normalizedString, @"^\d{1,10}\,\d{2}1$"))
                            {
                                // remove superfluous digit
                                normalizedString = normalizedString.Substring(0, normalizedString.Length - 1);
                            }
                        }
                        else
                        {
                            // With thousands, a four-to-six digit head before ".ddd,dd" gets a dot
                            // after its first digit, e.g. "1234.567,89" becomes "1.234.567,89".
                            if (Regex.IsMatch(normalizedString, @"^\d{4,6}\.\d{3}\,\d{2}$"))
                            {
                                normalizedString = normalizedString.Insert(1, ".");
                            }
                        }
                    }

                    normalizedString = NormalizeBySeparators(normalizedString, amountFormatProvider);
                }

                // This and the step below also run when the provider is not an
                // AmountFormatProvider.
                if (normalizedString.Length > 1)
                {
                    normalizedString = normalizedString.TrimNonNumberChars();
                }

                if (!String.IsNullOrWhiteSpace(normalizedString))
                {
                    // Letter-to-digit mapping is skipped while "EU", "GB" or "US" remain, so
                    // currency text is not turned into digits.
                    if(!normalizedString.Contains("EU") && !normalizedString.Contains("GB") && !normalizedString.Contains("US"))
                    {                        
                        normalizedString = ReplaceIssuesFromOCR(normalizedString);
                    }
                }

                output = normalizedString;

                return true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex);
                return false;
            }
        }

        /// <summary>
        /// Maps common OCR look-alike characters to digits and removes spaces, e.g. "l2,5O" becomes
        /// "12,50"; every replacement yields a digit, so the order of the calls does not affect the
        /// result.
        /// </summary>
        private static string ReplaceIssuesFromOCR(string normalizedInput)
        {
            normalizedInput = normalizedInput
                    .Replace("o", "0")
                    .Replace("O", "0")
                    .Replace("Q", "0")
                    .Replace("U", "0")
                    .Replace("D", "0")
                    .Replace("I", "1")
                    .Replace("i", "1")
                    .Replace("|", "1")
                    .Replace("l", "1")
                    .Replace("z", "2")
                    .Replace("Z", "2")
                    .Replace("A", "4")
                    .Replace("S", "5")
                    .Replace("G", "6")
                    .Replace("T", "7")
                    .Replace("B", "8")
                    .Replace("E", "8")
                    .Replace("&", "8").Replace(" ", "");
            return normalizedInput;
        }

        private bool ContainsAnyText(string normalizedInput)
        {
            return normalizedInput.IsMatch(new List<string> { "[A-Z]+" }, RegexOptions.Singleline);
        }

        /// <summary>
        /// Rebuilds the amount around the decimal separator, splitting on each of its characters.
        /// With thousands expected but no group separator found, parts before the last two are
        /// joined with the group separator: "1,234,56" with "," and "." gives "1.234,56". With four
        /// or more parts the second loop pass finds the index past the end and the input is
        /// returned as is. Otherwise both sides of a two-part amount are passed through
        /// ReplaceIssuesFromOCR only when the decimal part has exactly DecimalDigits characters.
        /// Exceptions are logged and the text built so far is returned.
        /// </summary>
        private static string NormalizeBySeparators(string input, AmountFormatProvider amountFormatProvider)
        {
            var tmpAmount = input;
            try
            {
                if (amountFormatProvider.HasThousands && (String.IsNullOrWhiteSpace(amountFormatProvider.CurrencyGroupSeparator) || !input.Contains(amountFormatProvider.CurrencyGroupSeparator)))
                {
                    var str = tmpAmount.Split(amountFormatProvider.NumberDecimalSeparator.ToCharArray());
                    if (str.Length > 1)
                    {
                        var tmpAmount2 = "";

                        for (int k = 0; k < str.Length - 2; k++)
                        {
                            // Index equals the current length only on the first pass; on any later
                            // pass it exceeds it, which triggers the early return.
                            var index = k + tmpAmount2.Length;
                            var tmp = ReplaceIssuesFromOCR(str[k]);
                            var thousends = tmp + amountFormatProvider.CurrencyGroupSeparator;

                            if (tmpAmount2.Length < index)
                            {
                                return tmpAmount;
                            }
                            tmpAmount2 = tmpAmount2.Insert(index, thousends);
                        }

                        // The integer part next to the decimals is appended without
                        // letter-to-digit mapping, unlike the earlier parts and the cents.
                        var before = str[str.Length - 2];
                        if (!String.IsNullOrWhiteSpace(before))
                        {
                            tmpAmount2 = tmpAmount2.Insert(tmpAmount2.Length, before);
                        }

                        var cents = ReplaceIssuesFromOCR(str[str.Length - 1]).RemoveNonNumberChars();

                        tmpAmount = tmpAmount2 + amountFormatProvider.NumberDecimalSeparator + cents;
                    }
                }
                else
                {
                    string[] split = tmpAmount.Split(amountFormatProvider.NumberDecimalSeparator.ToCharArray());
                    if (split.Length == 2)
                    {
                        string decimals = split[1];
                        if (decimals.Length == amountFormatProvider.DecimalDigits)
                        {
                            string numbers = ReplaceIssuesFromOCR(split[0]);
                            tmpAmount = numbers + amountFormatProvider.NumberDecimalSeparator + ReplaceIssuesFromOCR(decimals);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex);
            }

            return tmpAmount;
        }

        private static string NormalizeCurrencyGroupSeparator(AmountFormatProvider amountFormatProvider, string output)
        {
            // Brings the straight and typographic apostrophe to whichever one the provider uses as
            // group separator, e.g. "1’234" becomes "1'234" when the separator is "'".
            if (amountFormatProvider.CurrencyGroupSeparator == "'")
            {
                output = output.Replace("’", "'");
            }
            else if (amountFormatProvider.CurrencyGroupSeparator == "’")
            {
                output = output.Replace("'", "’");
            }

            return output;
        }         

        private static bool LengthCheckFailed(string input, AmountFormatProvider amountFormatProvider)
        {
            return false;
        }

    }
}
