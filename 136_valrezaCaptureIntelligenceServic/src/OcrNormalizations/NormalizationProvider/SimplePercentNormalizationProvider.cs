/*
 * Cleans up an OCR-read percentage in the same way the currency normaliser handles amounts. The
 * percent signs come from a value list's synonyms and are cached in an instance field on the first
 * call that finds one. The provider and its settings are checked before the try block. The leading
 * minus is dropped from signed values, unit words are stripped and the decimal separator is
 * rewritten. Unlike the currency normaliser, it makes no letter-for-digit substitutions.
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
using System.Text.RegularExpressions;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    public class SimplePercentNormalizationProvider : OcrNormalizationBase
    {
        #region Logging

        private static readonly ILog Log = LogManager.GetLogger(typeof(SimplePercentNormalizationProvider));

        #endregion Logging

        /// <summary>
        /// Group "sep" captures one punctuation or space character, with an optional space on each
        /// side.
        /// </summary>
        private const string SeperatorRegex = @"(?<sep>( )?[-:,.#!';—•_""„ *]( )?)";

        /// <summary>
        /// Stays null until a call finds a configured value list. Clone does not copy it.
        /// </summary>
        private List<string> possiblePercentSigns;

        public override object Clone()
        {
            return new SimplePercentNormalizationProvider();
        }

        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            output = input;

            NumberAndUnitFormatProvider extendedProvider = provider as NumberAndUnitFormatProvider;

            if (extendedProvider == null)
                return false;

            if (extendedProvider.AnalyzationSettings == null)
                return false;

            try
            {
                // A ValueListId of zero or less skips the lookup.
                var percentValueList = extendedProvider.ValueListId > 0 ? Kernel.Instance.Get<IValueListService>().GetValueList(extendedProvider.ValueListId) : null;
                if (percentValueList != null && possiblePercentSigns == null)
                {
                    IValueListServiceTemp valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
                    possiblePercentSigns = valueListServiceTemp.GetAllSynonyms(percentValueList);
                }

                if (extendedProvider.AnalyzationSettings.NegativeSign == "-")
                {
                    if (percentValueList != null)
                    {
                        foreach (var percentSign in possiblePercentSigns)
                        {
                            // With "%" as a synonym, "-15%" becomes "15%". TrimStart removes every
                            // leading character found in NegativeSign.
                            if (input.StartsWith(extendedProvider.AnalyzationSettings.NegativeSign) && input.EndsWith(percentSign))
                            {
                                input = input.TrimStart(extendedProvider.AnalyzationSettings.NegativeSign.
                                                                         ToCharArray(0, extendedProvider.AnalyzationSettings.NegativeSign.Length));
                                break;
                            }
                        }
                    }
                }

                // Removes one trailing unit word, case-insensitively.
                input = Regex.Replace(input, @"((St\.?)|(ZE)|(St(ue|ü|u)ck)|(AW)|((S|5)TD)|((S|5)TUNDEN?)|(Tag(e)?))$", "", RegexOptions.IgnoreCase);

                // Also removes these words anywhere in the string.
                input = Regex.Replace(input, @"(AW)|((S|5)t(ue|ü)ck)|(St\.)", "", RegexOptions.IgnoreCase);

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount > 0)
                {
                    string decimalSeperator = extendedProvider.AnalyzationSettings.DecimalSeperator;

                    if (!string.IsNullOrEmpty(decimalSeperator))
                    {
                        // With DecimalDigitCount 2 and decimal ",", "12.50 %" becomes "12,50 %".
                        var lastRegEx = SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";
                        foreach (var percent in possiblePercentSigns)
                        {
                            if (percent.Length > 1) continue;

                            string regex =
                                lastRegEx
                                +
                                @"(( )?\" + percent + @")?$";

                            Match match = Regex.Match(input, regex);

                            if (match.Success)
                            {
                                input = input.Substring(0, match.Groups["sep"].Index) + decimalSeperator + input.Substring(match.Groups["sep"].Index + match.Groups["sep"].Length);

                                break;
                            }
                        }

                        // Treats a trailing o, O or 0 run as zeros: "3.oo%" becomes "3,00%".
                        lastRegEx = SeperatorRegex + @"(?<rest>(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";

                        foreach (var percent in possiblePercentSigns)
                        {
                            if (percent.Length > 1) continue;

                            string regex =
                                lastRegEx
                                +
                                @"(( )?\" + percent + @")?)$";

                            Match match = Regex.Match(input, regex);

                            if (match.Success)
                            {
                                input = input.Substring(0, match.Groups["sep"].Index) + decimalSeperator;

                                Match m = Regex.Match(match.Groups["rest"].Value, @"(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + "}");
                                input += match.Groups["rest"].Value.Replace(m.Value, "".PadRight(m.Length, '0'));

                                break;
                            }
                        }

                        if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 2)
                        {
                            if (!string.IsNullOrEmpty(extendedProvider.AnalyzationSettings.ThousandSeperator))
                            {

                                // With thousand "." and decimal ",", "1'234,56%" becomes
                                // "1.234,56%". The loop stops at the first sign that matches.
                                lastRegEx = @"^(?<thausend>[1-9][-:,.!';•_""„ *]\d{3})" + SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";
                                foreach (var percent in possiblePercentSigns)
                                {
                                    if (percent.Length > 1) continue;

                                    string regex =
                                    lastRegEx
                                    +
                                    @"(( )?\" + percent + @")?$";

                                    Match match = Regex.Match(input, regex);

                                    if (match.Success)
                                    {
                                        input = Regex.Replace(input.Substring(0, match.Groups["sep"].Index), @"[-:,.!';•_""„ *]", extendedProvider.AnalyzationSettings.ThousandSeperator) + decimalSeperator +
                                                input.Substring(match.Groups["sep"].Index + match.Groups["sep"].Length);

                                        break;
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
