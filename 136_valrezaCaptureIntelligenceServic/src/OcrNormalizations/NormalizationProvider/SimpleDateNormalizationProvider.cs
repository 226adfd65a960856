/*
 * Cleans OCR-read date text so that a DateTimeFormatProvider can parse it in its FormatString.
 * TryNormalize builds the composite regexes once per instance through Initialize, then runs
 * DoPatternNormalization. It then applies the base OCR_Normalisation and strips stray edge
 * characters. If the provider still cannot parse the result, DoPatternNormalization runs a second
 * time on that result. DoPatternNormalization picks its repairs from the exact format string and
 * the provider's Lcid; for month-year formats, and for day-space-month formats, it can return a
 * complete date built through MonthsRegexNormalisation and ParseDayOfMonth. The static switches
 * AllowSeparatorReplacement and UseLastDayOfMonth are shared by every instance.
 */
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    /// <summary>
    /// The composite patterns and the initialized flag belong to each instance, so a clone starts
    /// with them unset and rebuilds them on its first TryNormalize call.
    /// </summary>
    [Serializable]
    public class SimpleDateNormalizationProvider : OcrNormalizationBase
    {
        /// <summary>
        /// One separator character in a named group sep, used only as the separator piece of
        /// completeShortDateRegex.
        /// </summary>
        private string seperatorRegex = @"(?<sep>[-:,.#!';—•_""„ */\\])";
        /// <summary>
        /// The same separator set, allowing one space on either side. Month-year handling also uses
        /// it to replace or strip separators, e.g. "03 / 2021" becomes "03.2021".
        /// </summary>
        private string seperatorRegexRemoveBlanks = @"(?<sep>( )?[-:,.#!';—•_""„ */\\]( )?)";
        private string simplePaternRegex = @"(dd?|MM?|yy(yy)?)";

        /// <summary>
        /// One format token (d, dd, M, MM, yy or yyyy). Initialize renames its group g to g1, g2 or
        /// g3.
        /// </summary>
        private string simplePatternRegexWithGroup = @"(?<g>(dd?|MM?|yy(yy)?))";
        /// <summary>
        /// One date part as read: one or two 1/i characters, four digits, or one or two digits. The
        /// final empty alternative also lets the part match nothing.
        /// </summary>
        private string simpleDateRegexWithGroup = @"(?<g>(((i|1)(i|1)?)|\d{4}|\d{1,2}|))";
        /// <summary>
        /// A separator inside a format string, optionally escaped with a backslash as in
        /// dd\/MM\/yyyy. The variant below allows one space on each side.
        /// </summary>
        private string wellKnownSeperators = @"\\?(?<g>[-/\.\\])";
        private string wellKnownSeperatorsIgnoreBlanks = @"\\?(?<g>( )?[-/\.\\]( )?)";

        /// <summary>
        /// All four composite patterns stay null until Initialize builds them.
        /// </summary>
        private string completeShortPatternRegexRemoveBlanks = null;
        private string completeShortPatternRegex = null;

        private string completeShortDateRegexRemoveBlanks = null;
        private string completeShortDateRegex = null;

        /// <summary>
        /// Month-name patterns, tested case-insensitively and in calendar order by
        /// MonthsRegexNormalisation. They accept several spellings plus OCR confusions such as rn
        /// for m and 1 for I.
        /// </summary>
        public static string Regex_January = @"(Jan(\.)?(uar(y)?|v(I|1)(e|é)r)?)|(gennaio)";
        public static string Regex_February = @"(F(e|é)(v|b)(\.)?(ruar(y)?|r(I|1)er)?)|(febbraio)";
        public static string Regex_March = @"((m|rn)(a|ä|ae)r(\.)?(s|z|ch)?)|((m|rn)arzo)|(mrz)|(Mär)";
        public static string Regex_April = @"(A(p|v)r(\.)?((I|1)le?)?)";
        public static string Regex_May = @"((m|rn)a(\.)?((I|1)|y)?)|(maggio)";
        public static string Regex_June = @"(Juni?)|(Juin)|(June)|(giugno)";
        public static string Regex_July = @"(Ju(I|1)let)|Jul(I|1)|(July|Jul(\.)?)|(luglio)";
        public static string Regex_August = @"(Aug(\.)?(ust)?)|(A(O|0)(û|u)t)|(agosto)";
        public static string Regex_Septembre = @"Sep(\.)?t?(\.)?(e(m|rn)ber|e(m|rn)bre)?|(sette(m|rn)bre)";
        public static string Regex_Octobre = @"(O|0)(c|k)t(\.)?((O|0)ber|(O|0)bre)?|(ottobre)";
        public static string Regex_Novembre = @"Nov(\.)?(e(m|rn)ber|e(m|rn)bre)?";
        public static string Regex_Decembre = @"D(e|é)(c|z)(\.)?(e(m|rn)ber|e(m|rn)bre)?|(dice(m|rn)bre)";

        /// <summary>
        /// This is the only state WriteDataTo copies into a clone.
        /// </summary>
        char[] charactersToTrim = new char[] { '\'', '*', ',', '`', '.', '_', '-', '´' };
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(SimpleDateNormalizationProvider));

        bool intitialized = false;

        /// <summary>
        /// Builds each anchored pattern as token, separator, token, separator, token. For example,
        /// completeShortPatternRegexRemoveBlanks matched against "dd.MM.yyyy" gives g1 "dd", sep1
        /// ".", g2 "MM", sep2 "." and g3 "yyyy".
        /// </summary>
        private void Initialize()
        {
            if (!this.intitialized)
            {
                this.completeShortPatternRegex = @"^" + simplePatternRegexWithGroup.Replace("<g>", "<g1>") + wellKnownSeperators.Replace("<g>", "<sep1>") + simplePatternRegexWithGroup.Replace("<g>", "<g2>") + wellKnownSeperators.Replace("<g>", "<sep2>") + simplePatternRegexWithGroup.Replace("<g>", "<g3>") + "$";
                this.completeShortPatternRegexRemoveBlanks = @"^" + simplePatternRegexWithGroup.Replace("<g>", "<g1>") + wellKnownSeperatorsIgnoreBlanks.Replace("<g>", "<sep1>") + simplePatternRegexWithGroup.Replace("<g>", "<g2>") + wellKnownSeperatorsIgnoreBlanks.Replace("<g>", "<sep2>") + simplePatternRegexWithGroup.Replace("<g>", "<g3>") + "$";

                this.completeShortDateRegex = @"^" + simplePatternRegexWithGroup.Replace("<g>", "<g1>") + seperatorRegex.Replace("<g>", "<sep1>") + simplePatternRegexWithGroup.Replace("<g>", "<g2>") + seperatorRegex.Replace("<g>", "<sep2>") + simplePatternRegexWithGroup.Replace("<g>", "<g3>") + "$";
                this.completeShortDateRegexRemoveBlanks = @"^" + simpleDateRegexWithGroup.Replace("<g>", "<g1>") + seperatorRegexRemoveBlanks.Replace("<g>", "<sep1>") + simpleDateRegexWithGroup.Replace("<g>", "<g2>") + seperatorRegexRemoveBlanks.Replace("<g>", "<sep2>") + simpleDateRegexWithGroup.Replace("<g>", "<g3>") + "$";

                this.intitialized = true;
            }
        }

        /// <summary>
        /// The clone receives only what WriteDataTo copies. Its patterns are rebuilt lazily.
        /// </summary>
        public override object Clone()
        {
            var ret = new SimpleDateNormalizationProvider();
            this.WriteDataTo(ret);
            return ret;
        }
        public void WriteDataTo(SimpleDateNormalizationProvider target)
        {
            if (target == null)
                return;
            // This assigns the array reference, so the source and the target share one array.
            target.charactersToTrim = this.charactersToTrim;
        }

        /// <summary>
        /// Applies the repairs in a fixed order: cleanup and time cutting, exact-format reshaping,
        /// language fixes, OCR letter fixes, dropping a midnight time, separator rebuilding,
        /// month-name parsing, and finally RemoveNotExpectedChars. The month-name branches return
        /// early with provider.ToString and skip that last step.
        /// </summary>
        private string DoPatternNormalization(string input, DateTimeFormatProvider provider)
        {
            var output = input;
            // Line breaks and tabs are deleted rather than turned into spaces, so "12.03.\n2021"
            // joins to "12.03.2021".
            output = output.Replace("\n", "");
            output = output.Replace("\r", "");
            output = output.Replace("\t", "");

            // A date followed by a time after a comma keeps only the text before the first comma.
            // For example, "12.03.2021, 14:30" becomes "12.03.2021".
            bool foundTimeDat = output.Contains(",") && output.Contains(":");
            if (foundTimeDat)
            {
                output = output.Substring(0, output.IndexOf(","));
            }

            string sep1 = "";
            string sep2 = "";

            string g1 = "";
            string g2 = "";
            string g3 = "";

            // The format branches below start from this start-trimmed copy. When one of them
            // matches, it replaces output entirely.
            char[] removeStart = new char[] { ',', '.', '\'', ';', '•', ':', '/', '?' };
            string tempOutPutLocalVar1 = output.TrimStart(removeStart);
            if (provider.FormatString == @"dd.MM.yyyy")
            {
                // Tolerates single blanks between characters: "1 2.0 3.2 0 2 1" becomes
                // "12.03.2021".
                if (Regex.IsMatch(tempOutPutLocalVar1.TrimEnd(removeStart), @"^\d ?\d ?[,.';•-] ?\d ?\d ?[,.';•-] ?[0-9] ?[0-9] ?[0-9] ?[0-9]$"))
                {
                    output = tempOutPutLocalVar1.TrimEnd(removeStart).Replace(" ", "");
                }
            }


            if (provider.FormatString == "dd MMMM yyyy")
            {
                string t = tempOutPutLocalVar1.TrimEnd(removeStart);
                // Drops a TE or TEN suffix glued to the day number, so "12TEN Mai 2021" becomes
                // "12 Mai 2021". The suffix is only dropped when text follows it.
                Match m2 = System.Text.RegularExpressions.Regex.Match(t, @"^\d{1,2}TEN?");
                if (m2.Success && m2.Value.Length < t.Length)
                {
                    output = m2.Value.Replace("TEN", "").Replace("TE", "") + t.Substring(m2.Value.Length);
                }
            }


            // These Lcid flags select the German-specific fixes below and the " de " removal
            // further down.
            bool isDe = provider.Lcid == 1031;
            bool isDeAt = provider.Lcid == 1034;
            // For Lcid 3079 with full month names, variant spellings are mapped to Jänner and
            // Februar.
            if (provider.Lcid == 3079 && provider.FormatString.Contains("MMMM"))
            {
                output = Regex.Replace(output, "Janner", "Jänner", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Feber", "Februar", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Febeer", "Februar", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            }
            bool hasShortMonthName = provider.FormatString.Contains("MMM");
            // For Lcid 1031 with abbreviated month names, bilingual forms collapse to one name.
            // For example, "März/Mar." becomes "Mrz".
            if (isDe && hasShortMonthName && !provider.FormatString.Contains("MMMM"))
            {
                output = Regex.Replace(output, "März/Mar[.]?", "Mrz", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Mai/May[.]?", "Mai", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Juni/Jun[.]?", "Jun", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Juli/Jul[.]?", "Jul", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Okt[.]/Oct[.]?", "Okt", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                output = Regex.Replace(output, "Dez[.]/Dec[.]?", "Dez", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }


            // Escaping backslashes are ignored when comparing the format. The year must read 201x.
            // The second separator may also have been read as 1, so "12/0312019" becomes
            // "12/03/2019" through fixed substrings at positions 0, 3 and 6.
            if (provider.FormatString.Replace(@"\", "") == "dd/MM/yyyy" && output.Contains("/"))
            {
               
                if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d ?\d ?[,/.';•-] ?\d ?\d ?[,/1.';•-] ?[2] ?[0] ?[1] ?[0-9]$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "");
                    output = output.Substring(0, 2) + "/" + output.Substring(3, 2) + "/" + output.Substring(6, 4);
                }
            }
            else if (provider.FormatString == @"dd.MM.yyyy")
            {
                // Accepts a day and month run together with the year. The substrings assume the
                // cleaned text is the eight digits ddMMyyyy, so "01032021" gives "01.03.2021".
                if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{2}[,.';•-]?\d{2}[0-9] ?[0-9] ?[0-9] ?[0-9]$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 2) + "." + output.Substring(2, 2) + "." + output.Substring(4, 4);
                }
            } else if(provider.FormatString == @"dd-MM-yyyy" || provider.FormatString == @"MM-dd-yyyy")
            {
                // The same repair as above, but joined with hyphens, for day-first and month-first
                // formats.
                if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{2}[,.';•-]?\d{2}[0-9] ?[0-9] ?[0-9] ?[0-9]$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 2) + "-" + output.Substring(2, 2) + "-" + output.Substring(4, 4);
                }
            }
            else if (provider.FormatString == @"yyyy-dd-MM" || provider.FormatString == @"yyyy-MM-dd")
            {
                // The four patterns cover two- and one-digit month and day parts. Each set of
                // substrings assumes the separators are gone after cleaning, so "202135" gives
                // "2021-3-5".
                if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{4}[^A-Za-z0-9]\d{2}[^A-Za-z0-9]\d{2}$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 4) + "-" + output.Substring(4, 2) + "-" + output.Substring(6, 2);
                }
                else if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{4}[^A-Za-z0-9]\d{1}[^A-Za-z0-9]\d{1}$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 4) + "-" + output.Substring(4, 1) + "-" + output.Substring(5, 1);
                }
                else if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{4}[^A-Za-z0-9]\d{1}[^A-Za-z0-9]\d{2}$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 4) + "-" + output.Substring(4, 1) + "-" + output.Substring(5, 2);
                }
                else if (Regex.IsMatch(tempOutPutLocalVar1, @"^\d{4}[^A-Za-z0-9]\d{2}[^A-Za-z0-9]\d{1}$"))
                {
                    output = tempOutPutLocalVar1.Replace(" ", "").RemoveSpecialChars(true);
                    output = output.Substring(0, 4) + "-" + output.Substring(4, 2) + "-" + output.Substring(6, 1);
                }
            }
            // Normalisierung Datum "dd-MMM-yy"
            else if (provider.FormatString == @"dd-MMM-yy")
            {
                // This only applies when the text has exactly the nine characters of the format.
                // The day and year get digit fixes, while the month gets letter fixes. For
                // example, "O5-0CT-2I" becomes "05-OCT-21".
                if (output.Length == provider.FormatString.Length)
                {
                    string[] split = output.Split(new char[] { '-' });
                    if (split.Length == 3)
                    {
                        output = NormalizeCharToInt(split[0]) + "-" + NormalizeIntToChar(split[1]) + "-" + NormalizeCharToInt(split[2]);
                    }
                }
            }

            if (hasShortMonthName)
            {
                if (isDe)
                {
                    output = output.Replace("Marz", "März").Replace("Maerz", "März").Replace("Mär,", "März,");
                }

                if (isDeAt)
                {
                    output = output.Replace(" de ", "");
                }
                // This runs for both MMM and MMMM formats, since both contain MMM.
                output = output.Replace("N0V", "NOV");
            }

            if (provider.FormatString.StartsWith("dd"))
            {
                if(output.StartsWith("ll"))
                {
                    // Replace changes every "ll", not just the leading one. For example,
                    // "ll.03.2021" becomes "11.03.2021".
                    output = output.Replace("ll", "11");
                }
            }


            // A midnight time part is dropped unless the format itself expects minutes or seconds.
            if (provider.FormatString.Contains("ss") == false && provider.FormatString.Contains("mm") == false && output.Contains("00"))
            {
                // The longer form is removed first. Otherwise "00:00:00" would leave ":00" behind.
                output = output.Replace("00:00:00", "");
                output = output.Replace("00:00", "");
                output = output.Trim();
            }


            // True when the format has a space after its first character. It selects the strict
            // pattern pair; otherwise the blank-tolerant pair is used.
            bool format_noBlanksBetweenSeperators = provider.FormatString.IndexOf(" ") > 0;

            Match m = null;
            if (format_noBlanksBetweenSeperators == false)
            {
                // wenn das Format nicht vorsieht, dass Blanks um die Trennzeichen stehen, wird das WELLKNOWN-PATTERN "komplett"-abgefragt (zur Sicherheit)..
                m = Regex.Match(provider.FormatString, completeShortPatternRegexRemoveBlanks);
            }
            else
            {
                m = Regex.Match(provider.FormatString, completeShortPatternRegex);
            }
            // This step only applies when the format itself is three short tokens joined by
            // separators.
            if (m.Success)
            {
                // Letter-to-digit fixes are applied to the whole text before it is matched against
                // the date pattern.
                output = NormalizeCharToInt(output);

                Match mDate = null;
                if (format_noBlanksBetweenSeperators == false)
                {
                    mDate = System.Text.RegularExpressions.Regex.Match(output, completeShortDateRegexRemoveBlanks);
                }
                else
                {
                    mDate = System.Text.RegularExpressions.Regex.Match(output, completeShortDateRegex);
                }
                if (mDate.Success)
                {

                    System.Text.RegularExpressions.Group gs1 = null;
                    System.Text.RegularExpressions.Group gss1 = null;
                    System.Text.RegularExpressions.Group gs2 = null;
                    System.Text.RegularExpressions.Group gss2 = null;
                    System.Text.RegularExpressions.Group gs3 = null;

                    // The g values come from the format, not the text, and only sep1 and sep2 are
                    // used afterwards.
                    gs1 = m.Groups["g1"];
                    if (gs1 != null)
                    {
                        g1 = gs1.Value;
                    }

                    gss1 = m.Groups["sep1"];
                    if (gss1 != null)
                    {
                        sep1 = gss1.Value;
                    }

                    gs2 = m.Groups["g2"];
                    if (gs2 != null)
                    {
                        g2 = gs2.Value;
                    }

                    gss2 = m.Groups["sep2"];
                    if (gss2 != null)
                    {
                        sep2 = gss2.Value;
                    }

                    gs3 = m.Groups["g3"];
                    if (gs3 != null)
                    {
                        g3 = gs3.Value;
                    }

                    // The text is rebuilt with the format's separators, and i is turned into 1 in
                    // every part. Unless AllowSeparatorReplacement is set, both separators must
                    // already appear in the raw input.
                    if (AllowSeparatorReplacement || (input.Contains(sep1) && input.Contains(sep2)))
                    {
                        output = mDate.Groups["g1"].Value.Replace("i", "1") + sep1 + mDate.Groups["g2"].Value.Replace("i", "1") + sep2 + mDate.Groups["g3"].Value.Replace("i", "1");
                    }

                }
            }

            // Month-year formats are parsed straight from the raw input, and the result is pinned
            // to the first or last day of the month.
            if (provider.FormatString.Contains("MM") && !provider.FormatString.Contains("d"))
            {
                string dateString2 = input;

                int month2 = -1;
                // For "MM y..." formats, separators become dots. A leading two-digit number below
                // 13 is taken as the month: "03 2021" becomes "03.2021" with month 3.
                if (provider.FormatString.StartsWith("MM y"))
                {
                    dateString2 = Regex.Replace(dateString2, seperatorRegexRemoveBlanks, ".");
                    var mresult = Regex.Match(dateString2, @"^\d{2}\.");
                    if (mresult.Success)
                    {
                        int mmm = int.Parse(mresult.Value.Trim().Substring(0, 2));
                        if (mmm < 13)
                        {
                            month2 = mmm;
                        }
                    }
                }
                else
                {
                    // Other month-year formats drop their separators entirely, so a month name and
                    // a year join together, e.g. "März 2021" becomes "März2021".
                    dateString2 = Regex.Replace(dateString2, seperatorRegexRemoveBlanks, "");
                }

                

                // A matching month name overrides a numeric month. "März2021" becomes "03.2021"
                // with month 3.
                MonthsRegexNormalisation(ref dateString2, ref month2);
                if (month2 > 0)
                {
                    var x = ParseDayOfMonth(provider, dateString2, month2);
                    if (x != null)
                    {
                        // UseLastDayOfMonth is static, so changing it affects every instance.
                        if (UseLastDayOfMonth)
                        {
                            x = x.Value.GetLastDayOfMonth();
                        }
                        else
                        {
                            x = x.Value.GetFirstDayOfMonth();
                        }
                        return provider.ToString(x.Value);
                    }
                }
                
            }
            else if (provider.FormatString.Contains("MM") && provider.FormatString.StartsWith("d"))
            {
                // Only "d " and "dd " formats fill daypart. For others, such as dd.MM.yyyy, both
                // strings stay empty and nothing is parsed here.
                if (input.Length >= 3)  //// anything unrealistically short gets discarded.
                {

                    // Beginning with a day digit, parsing will otherwise fail. Day digit is not necessary for us.
                    string daypart = "";
                    string dateString2 = "";
                    int month2 = -1;
                    if (provider.FormatString.StartsWith("d "))
                    {
                        daypart = input.Substring(0, 1);
                        dateString2 = input.Substring(1);
                    }
                    else if (provider.FormatString.StartsWith("dd "))
                    {
                        // For "05 März 2021", daypart is "05" and dateString2 is " März 2021".
                        daypart = input.Substring(0, 2);
                        dateString2 = input.Substring(2);
                    }

                    // The text " März 2021" becomes "03.2021" with month 3, so ParseDayOfMonth
                    // yields 5 March 2021.
                    MonthsRegexNormalisation(ref dateString2, ref month2);
                    int number;
                    if (month2 > 0 && int.TryParse(daypart, out number))
                    {
                        // An impossible day, such as 31 with February, makes the DateTime
                        // constructor throw. TryNormalize catches this and returns false.
                        var x = ParseDayOfMonth(provider, dateString2, month2, number);
                        if (x != null)
                        {
                            return provider.ToString(x.Value);
                        }
                    }
                }
            }

            output = RemoveNotExpectedChars(provider, output);
            return output;
        }

        /// <summary>
        /// Expects dateString in the form "MM.yyyy" or "MM.yy" as left by MonthsRegexNormalisation,
        /// and returns null when it does not match. Two-digit years are placed in 20xx, so "03.21"
        /// gives 2021.
        /// </summary>
        private static DateTime? ParseDayOfMonth(DateTimeFormatProvider provider, string dateString, int month, int day = 1)
        {
            DateTime? x = null;
            if (provider.FormatString.EndsWith("yyyy"))
            {
                Match mresult = Regex.Match(dateString, @"^\d{2}\.\d{4}$");
                if (mresult.Success)
                {
                    int year = int.Parse(dateString.Substring(dateString.Length - 4, 4));
                    x = new DateTime(year, month, day);
                }
            }
            else if (provider.FormatString.EndsWith("yy"))
            {
                Match mresult = Regex.Match(dateString, @"^\d{2}\.\d{2}$");
                if (mresult.Success)
                {
                    int year = int.Parse("20" + dateString.Substring(dateString.Length - 2, 2));
                    x = new DateTime(year, month, day);
                }
            }
            else
            {
                // Formats that start with the year are only parsed when DebugTools reports the
                // Work machine. Otherwise the result stays null.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Work))
                {
                    if (provider.FormatString.StartsWith("yyyy"))
                    {
                        Match mresult = Regex.Match(dateString, @"^\d{4}\.\d{2}$");
                        if (mresult.Success)
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Format Matches: " +provider.FormatString);
                            int year = int.Parse(dateString.Substring(0, 4));
                            x = new DateTime(year, month, day);
                        }
                    }
                    else if (provider.FormatString.StartsWith("yy"))
                    {
                        Match mresult = Regex.Match(dateString, @"^\d{2}\.\d{2}$");
                        if (mresult.Success)
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Format Matches: "+ provider.FormatString);
                            int year = int.Parse("20" + dateString.Substring(0, 2));
                            x = new DateTime(year, month, day);
                        }
                    }
                }
            }

            return x;
        }

        /// <summary>
        /// Only the first month pattern that matches is applied, in calendar order. This order
        /// keeps "März" as March even though the May pattern would also fit a leading "Ma". Every
        /// match of that pattern is replaced with ".MM.". Spaces are then removed and leading dots
        /// are trimmed. When no pattern matches, both arguments are left unchanged.
        /// </summary>
        private static void MonthsRegexNormalisation(ref string dateString, ref int month)
        {
            if (Regex.IsMatch(dateString, Regex_January, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_January, ".01.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 1;
            }
            else if (Regex.IsMatch(dateString, Regex_February, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_February, ".02.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 2;
            }
            else if (Regex.IsMatch(dateString, Regex_March, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_March, ".03.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 3;
            }
            else if (Regex.IsMatch(dateString, Regex_April, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_April, ".04.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 4;
            }
            else if (Regex.IsMatch(dateString, Regex_May, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_May, ".05.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 5;
            }
            else if (Regex.IsMatch(dateString, Regex_June, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_June, ".06.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 6;
            }
            else if (Regex.IsMatch(dateString, Regex_July, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_July, ".07.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 7;
            }
            else if (Regex.IsMatch(dateString, Regex_August, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_August, ".08.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 8;
            }
            else if (Regex.IsMatch(dateString, Regex_Septembre, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_Septembre, ".09.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 9;
            }
            else if (Regex.IsMatch(dateString, Regex_Octobre, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_Octobre, ".10.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 10;
            }
            else if (Regex.IsMatch(dateString, Regex_Novembre, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_Novembre, ".11.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 11;
            }
            else if (Regex.IsMatch(dateString, Regex_Decembre, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dateString = Regex.Replace(dateString, Regex_Decembre, ".12.", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                dateString = dateString.Replace(" ", "").TrimStart(new char[] { '.' });
                month = 12;
            }
        }

        /// <summary>
        /// Each character in the list is removed wherever it appears in the text, unless the format
        /// contains it. For example, with dd.MM.yyyy, "12-03-2021" becomes "12032021". If an
        /// exception occurs, it is logged and the text is returned as processed so far.
        /// </summary>
        private static string RemoveNotExpectedChars(DateTimeFormatProvider provider, string ret)
        {
            try
            {
                List<string> removeNotExpectedWhiteChars = new List<string>() { " ", "/", "\\", "-", ":", ";" };
                if (provider.FormatString.Contains("MMM"))
                {
                    // A dot is kept for abbreviated-month formats in a culture whose name starts
                    // with fr.
                    if (provider.CultureInfo == null || provider.CultureInfo.Name.StartsWith("fr") == false)
                    {
                        removeNotExpectedWhiteChars.Add(".");
                    }
                }
                else
                {
                    removeNotExpectedWhiteChars.Add(".");
                }
                foreach (var removeItem in removeNotExpectedWhiteChars)
                {
                    if (provider.FormatString.Contains(removeItem) == false)
                    {
                        if (ret.Contains(removeItem))
                        {
                            ret = ret.Replace(removeItem, "");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
            }
            return ret;
        }

        /// <summary>
        /// This maps letters that OCR often reads in place of digits. For example, "2O2I" becomes
        /// "2021".
        /// </summary>
        private static string NormalizeCharToInt(string ret)
        {
            ret = ret.Replace("o", "0")
            .Replace("O", "0")
            .Replace("i", "1")
            .Replace("I", "1")
            .Replace("Z", "2")
            .Replace("S", "5")
            .Replace("B", "8");
            ret = ret.Trim();
            return ret;
        }

        /// <summary>
        /// This is the reverse mapping for month abbreviations. Note that 1 becomes a lowercase i.
        /// </summary>
        private static string NormalizeIntToChar(string ret)
        {
            
            ret = ret.Replace("0", "O")
            .Replace("1", "i")
            .Replace("2", "Z")
            .Replace("5", "S")
            .Replace("8", "B");
            ret = ret.Trim();
            return ret;
        }
        /// <summary>
        /// Allow separators will be replaced with normalized values.
        /// </summary>
        [NonSerialized]
        public static bool AllowSeparatorReplacement = false;
        /// <summary>
        /// This selects the last rather than the first day for month-year formats. The setting is
        /// shared by all instances.
        /// </summary>
        [NonSerialized]
        public static bool UseLastDayOfMonth = false;
        /// <summary>
        /// Returns true whenever the provider is a DateTimeFormatProvider and nothing throws, even
        /// if the result still does not parse. For any other provider it returns false and leaves
        /// the input as the output.
        /// </summary>
        public override bool TryNormalize(string input, Learning.Domain.ValueObjects.CI.IFormatProvider provider, out string output)
        {
            output = input;
            try
            {
                DateTimeFormatProvider dtProvider = provider as DateTimeFormatProvider;
                if (dtProvider != null)
                {
                    Initialize();



                    #region Normalisieren .Pattern

                    string addOutput = DoPatternNormalization(input, dtProvider);

                    #endregion

                    addOutput = OCR_Normalisation(addOutput);

                    // This drops a midnight time left behind by the earlier steps.
                    addOutput = addOutput.Replace(" 00:00:00", "");

                    // Removes at most one leading and one trailing character that falls outside
                    // the listed class.
                    addOutput = Regex.Replace(addOutput, @"^[^a-zA-Z0-9\.-/\\]", "");
                    addOutput = Regex.Replace(addOutput, @"[^a-zA-Z0-9\.-/\\]$", "");

                    var ok1 = dtProvider.Parse(addOutput);
                    if (ok1 == null)
                    {
                        // The second pass starts from the already-cleaned text, so repairs that
                        // need its shape can now match.
                        addOutput = DoPatternNormalization(addOutput, dtProvider);
                    }
                    output = addOutput;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                _log.Warn(ex);
            }
            return false;
        }
    }
}
