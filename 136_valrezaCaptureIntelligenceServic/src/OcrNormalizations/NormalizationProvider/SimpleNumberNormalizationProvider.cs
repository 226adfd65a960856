/*
 * Cleans up an OCR-read plain number through a fixed chain of rewrites. It requires a
 * NumberAndUnitFormatProvider with settings, then runs the inherited OCR_Normalisation and unifies
 * dash variants. Next it strips stray stars, quotes and plus signs, collapses doubled separators
 * and rewrites the separator before the decimal digits. Finally it trims leftover punctuation and
 * trailing letters. It keeps no state and uses no value list. Exceptions are logged and give
 * false, leaving output as the original input.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    public class SimpleNumberNormalizationProvider : OcrNormalizationBase
    {
        #region Logging

        private static readonly ILog Log = LogManager.GetLogger(typeof(SimpleNumberNormalizationProvider));

        #endregion Logging

        /// <summary>
        /// Matches one character that, when doubled, is collapsed to one.
        /// </summary>
        private const string SmallSeperatorRegex = @"[,.'•""„]";
        private const string SeperatorRegex = @"(?<sep>( )?[-:,.#!';—•_""„ *]( )?)";

        public override object Clone()
        {
            return new SimpleNumberNormalizationProvider();
        }

        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            output = input;

            try
            {
                // Characters trimmed from both ends near the end of the chain. Dashes are added
                // below when no negative sign is expected.
                List<char> trimmChars = new List<char>() { '*', '_', '.', ';', ':', '=', ' ' };

                NumberAndUnitFormatProvider extendedProvider = provider as NumberAndUnitFormatProvider;

                if (extendedProvider == null)
                    return false;

                if (extendedProvider.AnalyzationSettings == null)
                    return false;

                if (extendedProvider.AnalyzationSettings.CultureIsInvariant)
                    return true;

                input = OCR_Normalisation(input);

                if (extendedProvider.AnalyzationSettings.NegativeSign == "—")
                {
                    // Makes every dash match the configured negative sign.
                    input = input.Replace("-", "—");
                }
                else if (extendedProvider.AnalyzationSettings.NegativeSign == "-")
                {
                    input = input.Replace("—", "-");
                }

                // If no negative sign is set, or it is expected at neither end, leading and
                // trailing dashes are later trimmed away, so "-12" becomes "12".
                if (string.IsNullOrEmpty(extendedProvider.AnalyzationSettings.NegativeSign) ||
                    !extendedProvider.AnalyzationSettings.StartsWithNegativeSign && !extendedProvider.AnalyzationSettings.EndsWithNegativeSign)
                {
                    trimmChars.Add('-');
                    trimmChars.Add('—');
                }

                if (Regex.IsMatch(input, @"\*\*?$"))
                {
                    // The pattern checks for one or two trailing stars, but TrimEnd removes all of
                    // them.
                    input = input.TrimEnd(new[] { '*' });
                }

                if (Regex.IsMatch(input, "^" +                  @"\d\,\d{2}\,\d{2}" +                "$"))
                {
                    // Drops the first comma, so "1,23,45" becomes "123,45".
                    input = input.Substring(0, 1) + input.Substring(2);
                }

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 2)
                {
                   if(Regex.IsMatch(input, "^" + @"\d{1,3}" + @"( )" + @"\d{2}" + "$"))
                    {
                        // "123 45" becomes "123,45". The comma is later rewritten to the
                        // configured decimal separator, since SeperatorRegex includes it.
                        input = input.Replace(" ", ",");
                    }
                }

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 0 && input.Length == 1)
                {
                    // Only a one-character input "i" becomes "1", and only when no decimals are
                    // expected.
                    input = input.Replace('i', '1');
                }

                // remove * at the begin
                input = input.TrimStart(new[] { '*' });
                // remove ' at the begin
                input = input.TrimStart(new[] { '\'' });
                // remove + at the begin
                input = input.TrimStart(new[] { '+' });

                Match match = Regex.Match(input, @"(?<sep>" + SmallSeperatorRegex + @"{2})");

                if (match.Success)
                {
                    // Only the first doubled pair is collapsed, to its first character, so
                    // "12,.50" becomes "12,50".
                    input = input.Substring(0, match.Groups["sep"].Index) + match.Groups["sep"].Value[0] + input.Substring(match.Groups["sep"].Index + match.Groups["sep"].Length);
                }

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount > 0)
                {
                    if (input.EndsWith("A"))
                    {
                        // A trailing A is removed only if the input contains two digits in a row.
                        if (Regex.IsMatch(input, @"\d{2}"))
                        {
                            input = input.TrimEnd(new[] { 'A' });
                        }
                    }

                    if (extendedProvider.AnalyzationSettings.DecimalDigitCount % 2 == 0 && !extendedProvider.AnalyzationSettings.NoDigitsBeforeDecimalSeperator)
                    {
                        // Each TrimEnd runs once in the listed order, so "12,50." becomes "12,50".
                        input = input.TrimEnd(new char[] { '.' })
                                     .TrimEnd(new char[] { '\'' })
                                     .TrimEnd(new char[] { ';' })
                                     .TrimEnd(new char[] { ',' })
                                     .TrimStart(new char[] { '.' })
                                     .TrimStart(new char[] { '\'' })
                                     .TrimStart(new char[] { ',' });
                    }

                    string decimalSeperator = extendedProvider.AnalyzationSettings.DecimalSeperator;

                    if (!string.IsNullOrEmpty(decimalSeperator))
                    {
                        if (Regex.IsMatch(input, SeperatorRegex + @"\-\-?$"))
                        {
                            // A trailing dash after a separator stands for zero decimals: "12,-"
                            // becomes "12,00", and the next step then sets the separator.
                            input = Regex.Replace(input, SeperatorRegex + @"\-\-?$", ",00");
                        }

                        // With decimal ",", "1 234.56" matches with sep "." and becomes "1
                        // 234,56".
                        var stringRegex = SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";
                        stringRegex += @"$";

                        match = Regex.Match(input, stringRegex);

                        if (match.Success)
                        {
                            input = input.Substring(0, match.Groups["sep"].Index) + decimalSeperator + input.Substring(match.Groups["sep"].Index + match.Groups["sep"].Length);
                        }

                        // Treats a trailing o, O or 0 run of the decimal length as zeros, so
                        // "5.oo" becomes "5,00".
                        stringRegex = SeperatorRegex + @"(?<rest>(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";

                        stringRegex += @")";
                        stringRegex += "$";

                        match = Regex.Match(input, stringRegex);

                        if (match.Success)
                        {
                            input = input.Substring(0, match.Groups["sep"].Index) + decimalSeperator;

                            Match m = Regex.Match(match.Groups["rest"].Value, @"(o|O|0){" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + "}");
                            input += match.Groups["rest"].Value.Replace(m.Value, "".PadRight(m.Length, '0'));
                        }

                        if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 2)
                        {
                            if (!string.IsNullOrEmpty(extendedProvider.AnalyzationSettings.ThousandSeperator))
                            {
                                // With thousand "." and decimal ",", "1'234,56" becomes
                                // "1.234,56". The prefix separators are rewritten first, then the
                                // decimal one.
                                stringRegex =
                                    @"^(?<thausend>[1-9][-:,.!';•_""„ *]\d{3})" + SeperatorRegex + @"\d{" + extendedProvider.AnalyzationSettings.DecimalDigitCount.ToString(CultureInfo.InvariantCulture) + @"}";

                                stringRegex += @"$";

                                match = Regex.Match(input, stringRegex);

                                if (match.Success)
                                {
                                    input = Regex.Replace(input.Substring(0, match.Groups["sep"].Index), @"[-:,.!';•_""„ *]", extendedProvider.AnalyzationSettings.ThousandSeperator) + decimalSeperator +
                                            input.Substring(match.Groups["sep"].Index + match.Groups["sep"].Length);
                                }
                            }
                        }
                    }
                }

                // If one to three digits, a space and two digits appear anywhere, all spaces are
                // removed: "1 234,56" becomes "1234,56".
                if (Regex.IsMatch(input, @"\d{1,3} \d{2}"))
                {
                    input = input.Replace(" ", "");
                }

                input = input.Trim();

                char[] replacementArray = trimmChars.ToArray();

                input = input.TrimEnd(replacementArray);
                input = input.TrimStart(replacementArray);

                input = input.Trim();

                // Removes a trailing run of whitespace, punctuation, ASCII letters or pipes, so
                // "42 kg" becomes "42".
                input = Regex.Replace(input, @"[\s*.;:_a-zA-Z|]+$", "");

                if (extendedProvider.AnalyzationSettings.DecimalDigitCount == 2)
                {
                   if(string.IsNullOrEmpty(extendedProvider.AnalyzationSettings.ThousandSeperator))
                   {
                       // With two decimals and no thousand separator, a trailing 1 after the
                       // decimals is dropped: "123,451" becomes "123,45".
                       if (Regex.IsMatch(input, "^" + @"\d{1,10}" + @"\,\d{2}" + @"1" +"$"))
                       {
                           input = input.Substring(0, input.Length - 1);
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
