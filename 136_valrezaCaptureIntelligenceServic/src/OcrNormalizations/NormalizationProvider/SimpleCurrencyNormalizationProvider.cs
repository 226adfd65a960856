/*
 * Cleans up an OCR-read currency amount so it can be parsed. TryNormalize needs a
 * NumberAndUnitFormatProvider with analysis settings. On the first call that finds a value list,
 * it loads the currency signs into an instance field and reuses them on later calls. It then
 * replaces common letter misreads unless that letter is itself a sign, strips unit words, maps
 * look-alikes to € and rewrites the separator before the trailing decimal digits. Any exception is
 * logged and gives false, with output still holding the original input.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.CI;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    public class SimpleCurrencyNormalizationProvider : OcrNormalizationBase
    {
        #region Logging

        private static readonly ILog Log = LogManager.GetLogger(typeof(SimpleCurrencyNormalizationProvider));

        #endregion Logging

        /// <summary>
        /// Group "sep" captures one punctuation or space character from the set, with an optional
        /// space on either side, so in "12 . 50" it captures " . ".
        /// </summary>
        private const string SeperatorRegex = @"(?<sep>( )?[-:,.#!';—•_""„ *]( )?)";

        /// <summary>
        /// Stays null until a call finds a configured value list.
        /// </summary>
        private List<string> possibleCurrencySigns;

        public override object Clone()
        {
            // Returns a fresh instance, so the cached signs are not carried over and are loaded
            // again on its first use.
            return new SimpleCurrencyNormalizationProvider();
        }

        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            // Every early return leaves output equal to the untouched input.
            output = input;

            try
            {
                NumberAndUnitFormatProvider extendedProvider = provider as NumberAndUnitFormatProvider;

                if (extendedProvider == null)
                    return false;

                if (extendedProvider.AnalyzationSettings == null)
                    return false;

                // An invariant culture counts as success with no changes made.
                if (extendedProvider.AnalyzationSettings.CultureIsInvariant)
                    return true;

                var valueListService = Kernel.Instance.Get<IValueListService>();
                // A ValueListId of zero or less skips the lookup entirely.
                var currencySignValueList = extendedProvider.ValueListId > 0 ? valueListService.GetValueList(extendedProvider.ValueListId) : null;
                // If no value list is configured and the signs were never loaded, an empty sign
                // list is used below.
                if (currencySignValueList != null && possibleCurrencySigns == null)
                {
                    possibleCurrencySigns = new List<string>();

                    IValueListServiceTemp value1 = Kernel.Instance.Get<IValueListServiceTemp>();
                    // Null synonyms or values are stored as empty strings.
                    possibleCurrencySigns.AddRange(value1.GetAllSynonymsAndValues(currencySignValueList).Select(x => (x != null ? x.ToString() : null) ?? ""));

                }

                // With no signs loaded, the list is empty. Every sign loop below then does
                // nothing, so no separator rewriting happens.
                List<string> currencySigns = possibleCurrencySigns ?? new List<string>();

                if (input.EndsWith("N") && !currencySigns.Contains("N"))
                {
                    // TrimEnd removes every trailing N, so "12,50NN" becomes "12,50".
                    input = input.TrimEnd(new[] { 'N' });
                }

                if (!currencySigns.Contains("S"))
                {
                    if (input.IndexOf("S", StringComparison.Ordinal) > -1)
                    {
                        // Every S is replaced, so "1S,50" becomes "15,50". Because this runs
                        // before the unit regex, "STD" has already become "5TD", which is why
                        // those patterns also accept 5.
                        input = input.Replace("S", "5");
                    }
                }

                // Removes one unit word at the very end, case-insensitively, so "8 Tage" becomes
                // "8 ".
                input = Regex.Replace(input, @"((St\.?)|(ZE)|(St(ue|ü|u)ck)|(AW)|((S|5)TD)|((S|5)TUNDEN?)|(Tag(e)?))$", "", RegexOptions.IgnoreCase);

                if (!currencySigns.Contains("O"))
                {
                    if (input.IndexOf("O", StringComparison.Ordinal) > -1)
                    {
                        // "1O,OO" becomes "10,00".
                        input = input.Replace("O", "0");
                    }
                }

                if (!currencySigns.Contains("z"))
                {
                    if (input.IndexOf("z", StringComparison.Ordinal) > -1)
                    {
                        // Only lowercase z is treated as a misread 2.
                        input = input.Replace("z", "2");
                    }
                }

                if (currencySigns.Count > 0)
                {
                    // Runs only when € is a known sign. Each Replace converts every occurrence of
                    // the letter in the string, not just the trailing one. £ is converted only for
                    // LCID 1031.
                    if (currencySigns.Contains("€"))
                    {
                        if (input.EndsWith("E"))
                        {
                            input = input.Replace("E", "€");
                        }
                        if (input.EndsWith("£") && extendedProvider.AnalyzationSettings.Lcid == 1031)
                        {
                            input = input.Replace("£", "€");
                        }
                        if (input.EndsWith("e"))
                        {
                            input = input.Replace("e", "€");
                        }
                    }
                }

                // Unlike the earlier regex, this one removes these words anywhere in the string,
                // including "5tück" produced by the S replacement.
                input = Regex.Replace(input, @"(AW)|((S|5)t(ue|ü)ck)|(St\.)", "", RegexOptions.IgnoreCase);

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount > 0)
                {
                    string decimalSeperator = extendedProvider.AnalyzationSettings.DecimalSeperator;

                    if (!string.IsNullOrEmpty(decimalSeperator))
                    {
                        // With DecimalDigitCount 2 and decimal separator ",", "12 . 50 €" matches
                        // with sep " . " and becomes "12,50 €". The digits and the sign are kept.
                        var lastRegex = SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";
                        foreach (var currencySign in currencySigns)
                        {
                            // Signs longer than one character are skipped.
                            if (currencySign.Length > 1) continue;

                            string regex =
                                            lastRegex
                                            +
                                            @"(( )?" + Regex.Escape(currencySign) + @")?$";

                            Match match2 = Regex.Match(input, regex);

                            if (match2.Success)
                            {
                                // Only the sep group is swapped for the decimal separator. Text on
                                // both sides stays as it was.
                                input = input.Substring(0, match2.Groups["sep"].Index) + decimalSeperator +
                                        input.Substring(match2.Groups["sep"].Index + match2.Groups["sep"].Length);

                                // The loop stops after the first sign whose pattern matched.
                                break;
                            }
                        }

                        // A second pass treats a trailing run of o, O or 0 of the decimal length
                        // as zeros. It runs on the result of the first pass.
                        lastRegex = SeperatorRegex + @"(?<rest>(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";

                        foreach (var currencySign in currencySigns)
                        {
                            if (currencySign.Length > 1) continue;

                            string regex =
                                            lastRegex
                                            +
                                            @"(( )?" + Regex.Escape(currencySign) + @")?)$";

                            Match match2 = Regex.Match(input, regex);

                            if (match2.Success)
                            {
                                // Cuts the input at sep, then appends the rest with the o/O run
                                // turned into zeros. With decimal ",", "7.oo €" becomes "7,00 €".
                                input = input.Substring(0, match2.Groups["sep"].Index) + decimalSeperator;

                                Match m = Regex.Match(match2.Groups["rest"].Value, @"(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + "}");
                                input += match2.Groups["rest"].Value.Replace(m.Value, "".PadRight(m.Length, '0'));

                                break;
                            }
                        }

                        if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 2)
                        {
                            if (!string.IsNullOrEmpty(extendedProvider.AnalyzationSettings.ThousandSeperator))
                            {

                                // This pattern applies only to an input of one non-zero digit, a
                                // separator, three digits, a separator and two decimals. With
                                // thousand "." and decimal ",", the first pass turns "1'234.56"
                                // into "1'234,56", and this pass then gives "1.234,56".
                                lastRegex = @"^(?<thausend>[1-9][-:,.!';•_""„ *]\d{3})" + SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";
                                foreach (var currencySign in currencySigns)
                                {
                                    if (currencySign.Length > 1) continue;

                                    string regex =
                                                   lastRegex
                                                   +
                                                   @"(( )?" + Regex.Escape(currencySign) + @")?$";

                                    Match match2 = Regex.Match(input, regex);

                                    if (match2.Success)
                                    {
                                        // Every separator character in the part before sep becomes
                                        // the thousand separator.
                                        input = Regex.Replace(input.Substring(0, match2.Groups["sep"].Index), @"[-:,.!';•_""„ *]", extendedProvider.AnalyzationSettings.ThousandSeperator) + decimalSeperator +
                                                input.Substring(match2.Groups["sep"].Index + match2.Groups["sep"].Length);
                                    }
                                }
                            }
                        }
                    }
                }

                output = input;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method falls through to return false.
                Log.Warn(ex);
            }

            return false;
        }
    }
}
