/*
 * Normalises and corrects text such as recognition output: it detects amount formats, normalises
 * dates, folds look-alike characters, strips special characters, and converts between a mask
 * notation and regular expressions. Dates go through the NormalizeDate overloads, optionally
 * through PreCorrectDate first. The text then gets separator and digit repairs, month-name
 * replacement through the shared month pattern fields, and a field split into dd.mm.yyyy, with
 * SimpleDateReplacement as the fallback. Masks use '#' for any character and double-quoted runs
 * for literals. ToRegexForRegexList turns masks into patterns through ToRegex, CorrectRegex and
 * TrimRegexStringStartEndAnchorsPlusGroup, and ToStringForRegexList reads them back through
 * CreateStringFromRegex. The month pattern fields are the only static data, read by NormalizeDate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.Extensions
{
    /// <summary>
    /// Apart from the public month pattern fields, no member keeps state; every method works only
    /// on its arguments.
    /// </summary>
    public static class StringNormalizationAndCorrectionExtensions
    {
        /// <summary>
        /// Returns the first of five amount patterns the input matches, tried in this order, or an
        /// empty string for null, empty or unmatched input. The order decides the result: '123,45E'
        /// already fits the first pattern because [A-Z] covers 'E', so the optional E in the second
        /// only matters for '€' or no suffix. '1.234,56' lands in the second, '12,5' in the third,
        /// '12,345' in the fourth and '1234' in the last, while '12345' gets an empty string.
        /// </summary>
        public static string GetAmountFormat(this string input)
		{
            // example: 123.123,83E
            string resultRegex = "";

            if (string.IsNullOrEmpty(input))
            {
                return resultRegex;
            }

            // with $
            if (Regex.IsMatch(input, @"^\d{1,6}( )?(\,|\.)( )?\d{2}[A-Z]$|^\d{1,2}\.\d{3}[,.]\d{2}[A-Z]$"))
            {
                resultRegex = @"^\d{1,6}( )?(\,|\.)( )?\d{2}[A-Z]$|^\d{1,2}\.\d{3}[,.]\d{2}[A-Z]$";
            }
            else if (Regex.IsMatch(input, @"^\d{1,6}( )?(\,|\.)( )?\d{2}(E|€)?$|^\d{1,2}\.\d{3}[,.]\d{2}$"))
            {
                resultRegex = @"^\d{1,6}( )?(\,|\.)( )?\d{2}(E|€)?$|^\d{1,2}\.\d{3}[,.]\d{2}$";
            }                        
            else if (Regex.IsMatch(input, @"^\d{1,6}( )?(\,|\.)( )?\d{1}$"))
            {               
                // The test allows exactly one decimal digit, but the returned pattern accepts one
                // or two, so it also matches the two-digit form of the same amount.
                resultRegex = @"^\d{1,6}( )?(\,|\.)( )?\d{1,2}$";
            }
            else if (Regex.IsMatch(input, @"^\d{1,6}( )?(\,|\.)( )?\d{3}$"))
            {
                resultRegex = @"^\d{1,6}( )?(\,|\.)( )?\d{3}$";
            }
            else if (Regex.IsMatch(input, @"^\d{1,4}$"))
            {
                resultRegex = @"^\d{1,4}$";
            }

            return resultRegex;
        }
        /// <summary>
        /// Returns true as soon as one pattern matches, and false when regexes is null or empty or
        /// nothing matches. An exception from a single pattern is swallowed and counts as no match,
        /// and the loop goes on with the next pattern. Such exceptions include an invalid pattern,
        /// a null pattern, or a null text, for which Regex.IsMatch throws ArgumentNullException.
        /// </summary>
        public static bool IsMatch(this string text, IEnumerable<string> regexes, RegexOptions options = RegexOptions.None)
        {
            bool rv = false;
            if (regexes != null)
            {
                foreach (var pattern in regexes)
                {
                    try
                    {
                        if (Regex.IsMatch(text, pattern, options))
                        {
                            rv = true;
                            break;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return rv;
        }
        /// <summary>
        /// Escapes regex meta characters in a literal, including the backslash and '|'. '#' is left
        /// as it is.
        /// </summary>
        public static string CorrectRegex(this string input)
        {
            // Null or empty input is returned as it is. '-', whitespace and letters pass through,
            // so 'a.b(c)' becomes 'a\.b\(c\)'.
            if (!string.IsNullOrEmpty(input))
            {
                // The backslash has to be doubled first. Doubled later, it would also double the
                // backslashes that the following replacements add, so '.' would end as '\\.'
                // instead of '\.'.
                input = input.Replace(@"\", @"\\");
                input = input.Replace(@"|", @"\|");
                input = input.Replace(@".", @"\.");
                input = input.Replace(@"?", @"\?");
                input = input.Replace(@"+", @"\+");
                input = input.Replace(@"^", @"\^");
                input = input.Replace(@"$", @"\$");
                input = input.Replace(@"(", @"\(");
                input = input.Replace(@")", @"\)");
                input = input.Replace(@"[", @"\[");
                input = input.Replace(@"]", @"\]");
                input = input.Replace(@"*", @"\*");
                input = input.Replace(@"{", @"\{");
                input = input.Replace(@"}", @"\}");
            }

            return input;
        }        
        /// <summary>
        /// Prüft, ob ein Text einen anderten Text enthält
        /// </summary>
        /// <param name="textFromRecognition">der Text, der geprüft werden soll; zb. von der Erkennung</param>
        /// <param name="referenceText">der Text, der geprüft werden soll</param>
        /// <param name="minEqualPercentage">Wenn ungleich 100%, dann werden die Texte Buchstabenweise mit Levensthein verglichen und je nach minEqualPercentage wird der ermittelte Gleichheitswert des Vergleichs akzeptiert. zb 0% = akzeptiere jeden Text, gleichgültig, wie ungleich die Texte sind; 80% = akzeptiere Texte, die sich zu min 80% gleichen; 100% Texte müssen komplett gleich sein.
        /// </param>
        public static bool ContainsReferenceText(this string textFromRecognition, string referenceText, decimal minEqualPercentage = 100)
        {
            // A blank reference or a blank recognised text gives false, so an empty reference is
            // never counted as contained.
            if (string.IsNullOrWhiteSpace(referenceText))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(textFromRecognition))
            {
                return false;
            }

            // When the reference holds no digit, digits in the recognised text are read as the
            // letters they resemble. For example, 'T0TAL' becomes 'TOTAL' and then matches a
            // reference 'Total'. When the reference has digits, the recognised digits stay.
            if (!ContainsAnyNumber(referenceText))
            {
                textFromRecognition = textFromRecognition.Replace("0", "O").Replace("1", "l").Replace("3", "B").Replace("5", "S").Replace("6", "G").Replace("7", "T").Replace("8", "B").Replace("9", "B");          
            }

            // ersetze aufkommende Fehler, nach Rechnung                            
            textFromRecognition = textFromRecognition.Replace("|", "l");

            // Both sides lose whitespace and every character outside a–z, ü ö ä á é ß and digits,
            // and are then lower-cased. So 'Total Sum:' and 'totalsum' compare equal, and a
            // reference can match across spaces in the recognised text.
            textFromRecognition = RemoveSpecialChars(textFromRecognition).ToLower();
            referenceText = RemoveSpecialChars(referenceText).ToLower();

            bool containsReference = textFromRecognition.Contains(referenceText);
            
            // The fuzzy comparison runs only when plain containment failed and the threshold is
            // below 100. It gets the whole cleaned texts, and its percentage must be strictly
            // greater than minEqualPercentage, so with 80 a result of exactly 80 is rejected. With
            // the default of 100, only containment counts.
            if (!containsReference && minEqualPercentage < 100)
            {
                if (new Levensthein.VectorLevenshtein().GetEqualPercentage(textFromRecognition, referenceText) > minEqualPercentage)
                {
                    containsReference = true;
                }
            }

            return containsReference;
        }

        /// <summary>
        /// Only ASCII digits 0–9 count. A null text makes Regex.IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public static bool ContainsAnyNumber(this string text)
        {
            return Regex.IsMatch(text, "[0-9]", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Only ASCII letters count, so a text with only umlauts or ß gives false.
        /// </summary>
        public static bool ContainsAnyChar(this string text)
        {
            return Regex.IsMatch(text, "[A-Z]|[a-z]", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Spaces are ignored by default.
        /// </summary>
        public static int CountNumberAndSpecialChar( this string text)
        {
            return CountNumberAndSpecialChar(text, true);
        }

        /// <summary>
        /// Counts the characters that are not a–z or ö ä ü in either case, as the length lost when
        /// they are removed. Only the plain space is dropped beforehand, so tabs still count.
        /// 'AB-12 c' gives 6 − 3 = 3 with spaces ignored and 7 − 3 = 4 without; ß counts as
        /// special.
        /// </summary>
        public static int CountNumberAndSpecialChar(this string text, bool ignoreWhiteSpaces)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            if (ignoreWhiteSpaces)
			{
                text = text.Replace(" ", "");
            }

            var cleanString = Regex.Replace(text, @"[^a-zöäü]", "", RegexOptions.IgnoreCase);

            return text.Length - cleanString.Length;
        }

        /// <summary>
        /// Forwards to CreateLookExString with special-character handling switched on.
        /// </summary>
        public static string ToLookEx(this string input)
        {
            return CreateLookExString(input);
        }

        public static string ToLookEx(this string input, bool ignoreSpecialChars)
        {
            return CreateLookExString(input, ignoreSpecialChars);
        }

        /// <summary>
        /// Month-name patterns used by NormalizeDate, matched case-insensitively anywhere in the
        /// text, without anchors. They accept German, English, French and Italian spellings,
        /// abbreviations with an optional dot, and swaps such as 'rn' for 'm', '1' for 'I' and '0'
        /// for 'O'. The fields are public and settable, and NormalizeDate reads their current
        /// values.
        /// </summary>
        public static string Regex_January = @"(Jan(\.)?(uar(y)?|v(I|1)(e|é)r)?)|(gennaio)";
        public static string Regex_February = @"(F(e|é)(v|b)(\.)?(ruar(y)?|r(I|1)er)?)|(febbraio)";
        /// <summary>
        /// March is tried before May, and both patterns begin with '(m|rn)a'. Once a March name has
        /// been turned into '.03.', the May pattern finds no 'ma' left there.
        /// </summary>
        public static string Regex_March = @"((m|rn)(a|ä)r(\.)?(s|z|ch)?)|((m|rn)arzo)";
        public static string Regex_April = @"(A(p|v)r(\.)?((I|1)le?)?)";
        public static string Regex_May = @"((m|rn)a(\.)?((I|1)|y)?)|(maggio)";
        public static string Regex_June = @"(Juni?)|(Juin)|(June)|(giugno)";
        public static string Regex_July = @"(Ju(I|1)let)|Jul(I|1)|(July|Jul(.)?)|(luglio)";
        public static string Regex_August = @"(Aug(\.)?(ust)?)|(A(O|0)(û|u)t)|(agosto)";
        public static string Regex_Septembre = @"Sep(\.)?t?(\.)?(e(m|rn)ber|e(m|rn)bre)?|(sette(m|rn)bre)";
        public static string Regex_Octobre = @"(O|0)(c|k)t(\.)?((O|0)ber|(O|0)bre)?|(ottobre)";
        public static string Regex_Novembre = @"Nov(\.)?(e(m|rn)ber|e(m|rn)bre)?";
        public static string Regex_Decembre = @"D(e|é)(c|z)(\.)?(e(m|rn)ber|e(m|rn)bre)?|(dice(m|rn)bre)";

        /// <summary>
        /// Fallback of NormalizeDate: it drops spaces and turns each '/' and '-' into '.', without
        /// checking the fields. So '12 / 03 / 2020' becomes '12.03.2020'.
        /// </summary>
        private static string SimpleDateReplacement(string date){
            date = date.Replace(" ", "");
            date = Regex.Replace(date, @"\/|-", ".");
            return date;        
        }

        /// <summary>
        /// Tries to make a parseable date from raw text and returns null when it cannot. Text that
        /// already parses comes back in the current culture's short date format. Otherwise the
        /// non-digits are dropped and, for 4 to 8 digits, dots are put at fixed places, and the
        /// first candidate DateTime.TryParse accepts wins. Whether a candidate parses, and in which
        /// field order, depends on the current culture. The text must not be null: TryParse then
        /// fails and Regex.Replace throws ArgumentNullException.
        /// </summary>
        public static string PreCorrectDate(string date)
        {
            DateTime dt;
            if (DateTime.TryParse(date, out dt))
            {
                return dt.ToShortDateString();
            }
            var newDate = Regex.Replace(date, "[^0-9]", "");
            // An empty digit string, or one above Int32.MaxValue, fails here and gives null; the
            // parsed number itself is not used. Digit counts other than 4 to 8 also end in null.
            if (int.TryParse(newDate, out int result))
            {
                if (newDate.Length == 4)
                {
                    var newDate1 = new StringBuilder(newDate);
                    // Each Insert shifts the later positions, so the second index already counts
                    // the first dot: '1203' becomes '1.203' and then '1.2.03'.
                    newDate1.Insert(1, '.');
                    newDate1.Insert(3, '.');
                    if (DateTime.TryParse(newDate1.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    return null;
                }
                else if (newDate.Length == 5)
                {
                    var newDate1 = new StringBuilder(newDate);
                    // '12320' is tried first as '12.3.20', then as '1.23.20'.
                    newDate1.Insert(2, '.');
                    newDate1.Insert(4, '.');
                    if (DateTime.TryParse(newDate1.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    var newDate2 = new StringBuilder(newDate);
                    newDate2.Insert(1, '.');
                    newDate2.Insert(4, '.');
                    if (DateTime.TryParse(newDate2.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    return null;
                }
                else if (newDate.Length == 6)
                {
                    var newDate1 = new StringBuilder(newDate);
                    // '120320' is tried first as '12.03.20', then as '1.2.0320'.
                    newDate1.Insert(2, '.');
                    newDate1.Insert(5, '.');
                    if (DateTime.TryParse(newDate1.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    var newDate2 = new StringBuilder(newDate);
                    newDate2.Insert(1, '.');
                    newDate2.Insert(3, '.');
                    if (DateTime.TryParse(newDate2.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    return null;
                }
                else if (newDate.Length == 7)
                {
                    var newDate1 = new StringBuilder(newDate);
                    // '1032020' is tried first as '1.03.2020', then as '10.3.2020'.
                    newDate1.Insert(1, '.');
                    newDate1.Insert(4, '.');
                    if (DateTime.TryParse(newDate1.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    var newDate2 = new StringBuilder(newDate);
                    newDate2.Insert(2, '.');
                    newDate2.Insert(4, '.');
                    if (DateTime.TryParse(newDate2.ToString(), out dt))
                    {
                        return dt.ToShortDateString();
                    }

                    return null;
                }
                else if (newDate.Length == 8)
                {
                    StringBuilder sb = new StringBuilder(newDate);
                    // '12032020' becomes '12.03.2020'. Unlike the other branches, this one returns
                    // the dotted text itself, not the culture's short date format.
                    sb.Insert(2, '.');
                    sb.Insert(5, '.');
                    var date1 = sb.ToString();
                    if (DateTime.TryParse(date1, out dt))
                    {
                        return date1;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Korrigiert einen Datumstext nach dd.mm.yyyy; 
        /// wichtig ist, wenn möglich den Jahrtagn richtig zu erkennen
        /// </summary>
        public static string NormalizeDate(this string input)
        {
            // With lcid 0, the two-digit slash branch is left out.
            return NormalizeDate(input, 0);
        }

        /// <summary>
        /// Korrigiert einen Datumstext nach dd.mm.yyyy; 
        /// wichtig ist, wenn möglich den Jahrtagn richtig zu erkennen
        /// </summary>
        public static string NormalizeDate(this string date, int lcid)
        {
            try
            {
                // Null or empty input is returned as it is.
                if (String.IsNullOrEmpty(date))
                    return date;
                // Only for lcid 7177 or 1033, a dd/dd/dd text keeps its slashes and field order
                // and gets a four-digit year. The limit is the current year minus 1980, so with a
                // limit of 44, '03/15/25' gives '03/15/2025' and '03/15/60' gives '03/15/1960'.
                if (lcid == 7177 || lcid == 1033)
                {
                    if (Regex.IsMatch(date, @"^\d{2}\/\d{2}\/\d{2}$"))
                    {
                        var year = date.Substring(6, 2);                        
                        if (Int32.Parse(year) < DateTime.Now.Year - 1980)
                        {
                            year = "20" + year;
                        }
                        else
                        {
                            year = "19" + year;
                        }
                        date = date.Substring(0,2) + @"/" + date.Substring(3, 2) + @"/" + year;                        
                        return date;
                    }
                }

                var mm = "";
                // Handles ten-digit text with a '1' in each separator position. '2510512020'
                // splits as 25, 1, 05, 1, 2020 and becomes '25.05.2020'. Values outside the
                // pattern's month and year ranges are left to the later steps.
                if (Regex.IsMatch(date, @"^([012][0-9]|(30|31))1([0][1-9]|[1][1-2])1(200[0-9]|201[0-9]|202[0-9])$"))
                {
                    date = date.Substring(0, 2) + "." + date.Substring(3, 2) + "." + date.Substring(6, 4);
                }

                // A space in front of a trailing four-digit year that starts with 19 or 20 becomes
                // a dot, so '12.03 2020' turns into '12.03.2020'.
                if (date.Length > 5)
                {
                    var whitespaceMatch = Regex.Match(date, @"( )(19|20)\d{2}$");
                    if (whitespaceMatch.Success)
                    {
                        date = date.Substring(0, whitespaceMatch.Index) + "." + date.Substring(whitespaceMatch.Index + 1);
                    }
                }
                // Underscores become dashes only when a dd?dd?dd form is present. The dash
                // collapse further down then turns them into dots, so '12_03_2020' ends as
                // '12.03.2020'.
                if (Regex.IsMatch(date, @"\d{2}(_|-|\.)\d{2}(_|-|\.)\d{2,4}"))
                {
                    date = date.Replace("_", "-");
                }
                // Eight bare digits are read as ddmmyyyy, so '12032020' becomes '12.03.2020'.
                // Otherwise, text ending in six digits is cut as dd.mm.yy from its first
                // characters, so '120320' becomes '12.03.20'.
                if (Regex.IsMatch(date, @"^\d{8}$"))
                {
                    date = date.Substring(0, 2) + "." + date.Substring(2, 2) + "." + date.Substring(4, 4);
                }
                else if (Regex.IsMatch(date, @"\d{6}$"))
                {
                    date = date.Substring(0, 2) + "." + date.Substring(2, 2) + "." + date.Substring(4, 2);
                }
                // Each month pattern in turn replaces a month name with '.MM.', then spaces and
                // leading dots go: '12 März 2020' ends as '12.03.2020'. mm keeps the number of the
                // last pattern that matched and is used below to spot a month-first text.
                if (Regex.IsMatch(date, Regex_January, RegexOptions.IgnoreCase))
                {                    
                    date = Regex.Replace(date, Regex_January, ".01.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "01";
                }
                if (Regex.IsMatch(date, Regex_February, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_February, ".02.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "02";
                }
                if (Regex.IsMatch(date, Regex_March, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_March, ".03.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "03";
                }
                if (Regex.IsMatch(date, Regex_April, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_April, ".04.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "04";
                }
                if (Regex.IsMatch(date, Regex_May, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_May, ".05.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "05";
                }
                if (Regex.IsMatch(date, Regex_June, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_June, ".06.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "06";
                }
                if (Regex.IsMatch(date, Regex_July, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_July, ".07.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "07";
                }
                if (Regex.IsMatch(date, Regex_August, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_August, ".08.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "08";
                }
                if (Regex.IsMatch(date, Regex_Septembre, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_Septembre, ".09.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "09";
                }
                if (Regex.IsMatch(date, Regex_Octobre, RegexOptions.IgnoreCase))
                {                    
                    date = Regex.Replace(date, Regex_Octobre, ".10.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "10";
                }
                if (Regex.IsMatch(date, Regex_Novembre, RegexOptions.IgnoreCase))
                {                    
                    date = Regex.Replace(date, Regex_Novembre, ".11.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "11";
                }
                if (Regex.IsMatch(date, Regex_Decembre, RegexOptions.IgnoreCase))
                {
                    date = Regex.Replace(date, Regex_Decembre, ".12.", RegexOptions.IgnoreCase);
                    date = date.Replace(" ", "").TrimStart('.');
                    mm = "12";
                }

                // Dash runs become one dot, then runs of up to three dots shrink to one, so
                // '12--03..2020' becomes '12.03.2020'.
                date = Regex.Replace(date, @"-{1,3}", ".");
                date = Regex.Replace(date, @"\.{1,3}", ".");

                // The split needs at least one separator left. Without one, the text goes straight
                // to the fallback at the end.
                if (Regex.IsMatch(date, @"\.|( )|-|\/|,"))

                {
                    var yy = "";
                    var mmm = "";
                    var dd = "";

                    // The first field runs up to the first separator, and the rest is split again
                    // at its own first separator. If the rest has no separator, it is split by
                    // length: four characters as mm + yy, as in '0320', and five or six as month +
                    // four-digit year, as in '32020' or '032020'. Other lengths leave month and
                    // year empty.
                    var dayValue = date.Substring(0, Regex.Match(date, @"\.|( )|-|\/|,").Index);
                    var monthValue = "";
                    var yearValue = "";
                    var restTodate = date.Substring(Regex.Match(date, @"\.|( )|-|\/|,").Index + 1);
                    if (Regex.IsMatch(restTodate, @"\.|( )|-|\/|,"))
                    {                        
                        monthValue = restTodate.Substring(0, Regex.Match(restTodate, @"\.|( )|-|\/|,").Index);
                        yearValue = restTodate.Substring(Regex.Match(restTodate, @"\.|( )|-|\/|,").Index + 1);
                    }
                    else if (restTodate.Length == 4)
                    {
                        monthValue = restTodate.Substring(0, 2);
                        yearValue = restTodate.Substring(2);
                    }
                    else if (restTodate.Length == 5 || restTodate.Length == 6)
                    {
                        yearValue = restTodate.Substring(restTodate.Length - 4);
                        monthValue = restTodate.Substring(0, restTodate.Length - 4);
                    }

                    // An empty or non-numeric day, month or year field ends in the plain fallback,
                    // which keeps the field order.
                    if (String.IsNullOrEmpty(dayValue) || String.IsNullOrEmpty(monthValue) || String.IsNullOrEmpty(yearValue))
                    {
                        return SimpleDateReplacement(date);
                    }

                    int dayTemp = -1;
                    int monthTemp = -1;
                    int yearTemp = -1;
                    if (!Int32.TryParse(dayValue, out dayTemp))
                    {
                        return SimpleDateReplacement(date);
                    }
                    if (!Int32.TryParse(monthValue, out monthTemp))
                    {
                        return SimpleDateReplacement(date);
                    }
                    if (!Int32.TryParse(yearValue, out yearTemp))
                    {
                        return SimpleDateReplacement(date);
                    }

                    // The current year is used below to tell which outer field holds the year.
                    var year = DateTime.Now.Year;

                    // A four-digit first field with a month of at most 12 is read year-first:
                    // '2016.12.10' gives yy 2016, dd 10 and finally '10.12.2016'.
                    if (dayValue.Length == 4 && monthTemp <= 12)
                    {
                        //Input: 2016.12.10
                        yy = dayValue;
                        mmm = monthValue;
                        dd = yearValue;                        
                    }
                    // When a month name set mm and the first field equals it, the text was
                    // month-first, so the second field is the day: '03.5.2020' with mm '03' gives
                    // '05.03.2020'.
                    if (dayValue == mm && yearValue.Length == 4)
                    {
                        return (monthValue.PadLeft(2, '0') + "." + mm + "." + yearValue);
                    }
                    // A month field longer than two digits, or above 12, ends in the fallback.
                    if (!((monthValue.Length == 2 || monthValue.Length == 1) && monthTemp <= 12))
                    {
                        return SimpleDateReplacement(date);
                    }

                    mmm = monthValue;

                    // A four-digit last field is the year; failing that, a four-digit first field
                    // from the year-first reading is the year.
                    if (yearValue.Length == 4)
                    {                        
                        yy = yearValue;
                    }
                    else if (dayValue.Length == 4)
                    {
                        yy = dayValue;
                    }

                    // A first field from 13 to 31 can only be a day. It fixes dd, takes the last
                    // field as the year, and overrides the year-first reading.
                    if (dayTemp > 12 && dayTemp < 32)
                    {
                        dd = dayValue;
                        yy = yearValue;
                    }

                    // This is reached when neither outer field is settled, for example when both
                    // have two digits and the first is at most 12. Equal fields serve as both, and
                    // a field equal to the current year is the year. Otherwise the text stays
                    // day-first, so '05.06.21' gives dd 05 and yy 21.
                    if (yy == "" || dd == "")
                    {
                        if (dayValue == yearValue)
                        {
                            yy = dayValue;
                            dd = dayValue;
                        }
                        else if (dayTemp == year)
                        {
                            yy = dayValue;
                            dd = yearValue;
                        }
                        else if (yearTemp == year)
                        {
                            yy = yearValue;
                            dd = dayValue;
                        }
                        else
                        {
                            //default
                            yy = yearValue;
                            dd = dayValue;
                        }

                    }

                    // Two-digit years pivot at 50: '21' becomes '2021' and '50' becomes '1950'.
                    // Day and month are padded to two digits, so '5.6.21' ends as '05.06.2021'.
                    if (yy != "" && mmm != "" && dd != "")
                    {
                        int year_temp;
                        if (yy.Length == 2 && Int32.TryParse(yy, out year_temp))
                        {
                            if (year_temp < 50)
                            {
                                yy = "20" + yy;
                            }
                            else
                            {
                                yy = "19" + yy;
                            }
                        }
                        return (dd.PadLeft(2, '0') + "." + mmm.PadLeft(2, '0') + "." + yy);
                    }
                }
            }
            catch (Exception)
            {

            }
            
            // Exceptions are swallowed, and the fallback then works on the text as far as it had
            // been changed. The same return serves text with no separator.
            return SimpleDateReplacement(date);
        }

		public static string NormalizeDate(this string input, int lcid, bool preCorrect)
        {
            // A non-empty PreCorrectDate result replaces the input before normalising; a null
            // result keeps the original text.
            if (preCorrect)
            {
                var temp = PreCorrectDate(input);
                if (!string.IsNullOrEmpty(temp))
                {
                    input = temp;
                }
            }

			return NormalizeDate(input, lcid);
        }

		/// <summary>
		/// Falls die einzelnen Werte nach der Korrektur nicht ermittelt werden können, wird der Wert zurückgegeben
		/// </summary>
		public static string NormalizeDate(this string input, bool preCorrect)
        {
            return NormalizeDate(input, 0, preCorrect);
        }

        /// <summary>
        /// Turns a pattern of the kind ToRegex writes back into mask notation, consuming it from
        /// the front. '.' and the combined letter-digit class become '#', [0-9] becomes '0',
        /// uppercase classes become 'A' and lowercase classes 'a'. An escaped or single-bracketed
        /// character becomes that character, and a bare run up to the next '[' or '_' is put in
        /// double quotes. So '^([0-9][0-9][A-ZÄÖÜÍ])$' gives '00A'.
        /// </summary>
        public static string CreateStringFromRegex(this string input)
        {
            try
            {
                if (string.IsNullOrEmpty(input))
                {
                    return input;
                }

                string result = "";
                // The '^(' … ')$' frame is removed first; otherwise its characters would fall into
                // the quoted-run branch.
                input = input.TrimRegexStringStartEndAnchorsPlusGroup();

                while (input != "")
                {
                    if (input.StartsWith(@"[A-ZÄÖÜÍ0-9a-zöäüß]"))
                    {
                        // 19 is the length of the class text tested above. Every Remove count in
                        // this loop equals the length of the token just read.
                        input = input.Remove(0, 19);
                        result += "#";
                    }
                    if (input.StartsWith("."))
                    {
                        input = input.Remove(0, 1);
                        result += "#";
                    }
                    else if (input.StartsWith("[0-9]"))
                    {
                        input = input.Remove(0, 5);
                        result += "0";
                    }
                    else if (Regex.IsMatch(input, @"^[\\]."))
                    {
                        // An escaped character yields itself, so '\.' gives '.' and '\(' gives
                        // '('.
                        result += input.Substring(1, 1);
                        input = input.Remove(0, 2);
                    }
                    else if (input.StartsWith("[A-ZÄÖÜÍ]"))
                    {
                        result += "A";
                        input = input.Remove(0, 9);
                    }
                    else if (input.StartsWith("[A-ZÄÖÜ]"))
                    {
                        result += "A";
                        input = input.Remove(0, 8);
                    }
                    else if (input.StartsWith("[A-ZÀ-Ÿ]"))
                    {
                        result += "A";
                        input = input.Remove(0, 9);
                    }
                    else if (input.StartsWith("[a-zöäü]"))
                    {
                        result += "a";
                        input = input.Remove(0, 8);
                    }
                    else if (input.StartsWith("[a-zöäüß]"))
                    {
                        result += "a";
                        input = input.Remove(0, 9);
                    }
                    else if (input.StartsWith("[a-zà-ÿß]"))
                    {
                        result += "a";
                        input = input.Remove(0, 9);
                    }
                    //_
                    else if (input.StartsWith("_"))
                    {
                        result += "_";
                        input = input.Remove(0, 1);
                    }
                    //–
                    else if (input.StartsWith("[–]"))
                    {
                        result += "–";
                        input = input.Remove(0, 3);
                    }
                    //-
                    else if (input.StartsWith("[-]"))
                    {
                        result += "-";
                        input = input.Remove(0, 3);
                    }
                    // [ ] = Leerzeichen
                    else if (input.StartsWith("[ ]"))
                    {
                        result += " ";
                        input = input.Remove(0, 3);
                    }
                    // [,]
                    else if (input.StartsWith("[,]"))
                    {
                        result += ",";
                        input = input.Remove(0, 3);
                    }
                    // [:]
                    else if (input.StartsWith("[:]"))
                    {
                        result += ":";
                        input = input.Remove(0, 3);
                    }
                    // [;]
                    else if (input.StartsWith("[;]"))
                    {
                        result += ";";
                        input = input.Remove(0, 3);
                    }
                    // [=]
                    else if (input.StartsWith("[=]"))
                    {
                        result += "=";
                        input = input.Remove(0, 3);
                    }
                    // [´]
                    else if (input.StartsWith("[´]"))
                    {
                        result += "´";
                        input = input.Remove(0, 3);
                    }
                    // [`]
                    else if (input.StartsWith("[`]"))
                    {
                        result += "`";
                        input = input.Remove(0, 3);
                    }
                    // [@]
                    else if (input.StartsWith("[@]"))
                    {
                        result += "@";
                        input = input.Remove(0, 3);
                    }
                    else if (input.StartsWith("[']"))
                    {
                        result += "'";
                        input = input.Remove(0, 3);
                    }
                    // '
                    else if (input.StartsWith("'"))
                    {
                        result += "#";
                        input = input.Remove(0, 1);
                    }
                    else if (input.StartsWith("."))
                    {
                        result += "#";
                        input = input.Remove(0, 1);
                    }
                    //außerhalb [] sind nur noch Buchstaben, Zahlen und whitespaces
                    else
                    {
                        // Outside brackets, a run ends at the next '[' or '_': 'ab[0-9]' emits ab
                        // in double quotes and leaves '[0-9]' for the next pass.
                        var startIndex1 = input.IndexOf("[");
                        var startIndex2 = input.IndexOf("_");
                        var startIndex3 = -1;

                        if (startIndex1 == -1)
                        {
                            startIndex1 = input.Length;
                        }

                        if (startIndex2 == -1)
                        {
                            startIndex2 = input.Length;
                        }

                        if (startIndex3 == -1)
                        {
                            startIndex3 = input.Length;
                        }

                        var count = Math.Min(startIndex1, Math.Min(startIndex2, startIndex3));

                        // A '[' at the front that matched no known token gives count 0. The rest
                        // of the input is then dropped, and the result so far is returned.
                        if (count == 0)
                        {
                            input = "";
                        }
                        else
                        {
                            // Backslashes are removed from the quoted run, so 'a\-b' is emitted as
                            // a-b in double quotes.
                            result = result + "\"" + input.Substring(0, count).Replace(@"\", "") + "\"";
                            input = input.Remove(0, count);
                        }
                    }

                }

                return result;
            }
            catch
            {
                // On an exception, the remaining, partly consumed input is returned, not the
                // result built so far.
                return input;
            }
        }

        /// <summary>
        /// Builds a pattern that matches the text literally, wrapped in one group, with optional
        /// '^' and '$'. Regex metacharacters and '&lt;', '&gt;', '/' and '&amp;' are escaped, while
        /// '*' becomes the wildcard '.*': 'a.b*' with both flags gives '^(a\.b.*)$'. The '*' test
        /// comes before IsSpecialRegexChar, which also lists '*', and this order is what keeps the
        /// wildcard.
        /// </summary>
        public static string ToRegexForExactMatch(this string input, bool checkStart = false, bool checkEnd = false)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            string result = "";
            if (checkStart)
            {
                result += "^";
            }

            result += "(";

            string charToTest = input;

            for (int i = 0; i < charToTest.Length; ++i)
            {
                char target = charToTest[i];
                if (target.ToString() == ")")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "$")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "[")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "]")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "(")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == ".")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "<")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == ">")
                {
                    result += @"\" + target;
                }
                else if (target.ToString() == "*")
                {
                    result += @".*";
                }
                else if (IsSpecialRegexChar(target))
                {
                    result += @"\" + target;
                }
                else
                {
                    result += target.ToString();
                }
            }

            result += ")";

            if (checkEnd)
            {
                result += "$";
            }

            return result;
        }

        public static string ToRegex(this string input)
        {
            //WICHTIG, NICHT ENTFERNEN
            if (string.IsNullOrEmpty(input))
            {
                // Null or empty input comes back unchanged; everything else is built without
                // quantifiers.
                return input;
            }

            return ToRegex(input, false);
        }

        /// <summary>
        /// Builds an anchored, grouped pattern with one token per character. '#' becomes any
        /// character, digits become [0-9], and letters become an uppercase class with Ä Ö Ü Í or a
        /// lowercase class with ö ä ü ß. '_' stays itself, metacharacters are escaped, and anything
        /// else goes in single brackets, so ' ' gives '[ ]' and 'é' gives '[é]'. These bracket
        /// forms are the ones CreateStringFromRegex reads back. With useQuantifier, 'AB12' gives
        /// '^([A-ZÄÖÜÍ]{2}[0-9]{2})$' instead of four separate tokens.
        /// </summary>
        public static string ToRegex(this string input, bool useQuantifier)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var resultRegex = @"^(";
            int counter = 1;
            string regexLast = "";

            for (var i = 0; i < input.Length; i++)
            {
                var c = input[i];

                string regexChar;

                var chact = c.ToString();

                if (Regex.IsMatch(chact, @"\#"))
                {
                    regexChar = ".";
                }
                else if (Regex.IsMatch(chact, @"[0-9]"))
                {
                    regexChar = @"[0-9]";
                }
                else if (Regex.IsMatch(chact, @"[A-ZÄÖÜÍ]"))
                {
                    regexChar = @"[A-ZÄÖÜÍ]";
                }
                else if (Regex.IsMatch(chact, @"[a-zöäüß]"))
                {
                    regexChar = @"[a-zöäüß]";
                }
                else if (Regex.IsMatch(chact, @"[_]"))
                {
                    regexChar = @"_";
                }
                else if (IsSpecialRegexChar(c))
                {
                    regexChar = @"\" + chact;
                }
                else
                {
                    regexChar = "[" + c.ToString() + "]";
                }

                if (useQuantifier)
                {
                    // A run is written only when a different token follows, and counter holds the
                    // length of the pending run in regexLast. For the first character, the empty
                    // regexLast is appended.
                    if (regexChar == regexLast)
                    {
                        counter++;
                    }
                    else
                    {
                        resultRegex += regexLast;
                        if (counter > 1)
                        {
                            resultRegex += @"{" + counter.ToString() + @"}";
                        }
                        counter = 1;
                        regexLast = regexChar;
                    }

                    // The last run has no following token to flush it, so it is written here; for
                    // a one-character input, this is the only write.
                    if (i == input.Length - 1)
                    {
                        resultRegex += regexLast;
                        if (counter > 1)
                        {
                            resultRegex += @"{" + counter.ToString() + @"}";
                        }
                    }
                }
                else
                {
                    resultRegex += regexChar;
                }

            }
            resultRegex += ")$";



            return resultRegex;
        }

        /// <summary>
        /// A linear check against a fixed set of 18 characters, which holds the regex
        /// metacharacters plus '/', '&lt;', '&gt;' and '&amp;'; '-' is not among them.
        /// </summary>
        private static bool IsSpecialRegexChar(char charToTest)
        {
            foreach (var target in new char[] { '/', '.', '*', '+', '?', '|', '(', ')', '[', ']', '{', '}', '\\', '^', '<', '>', '&', '$' })
            {
                if (target == charToTest)
                {
                    return true;
                }
            }

            return false;
        }

        public static string ToRegexForRegexList(this string input)
        {
            //WICHTIG, NICHT ENTFERNEN
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Builds the pattern without quantifiers.
            return ToRegexForRegexList(input, false);
        }

        /// <summary>
        /// Converts mask notation into a pattern. Text in double quotes is a literal, escaped with
        /// CorrectRegex. A run of '#' gives one '.' per '#'. Other text goes through ToRegex with
        /// its frame trimmed. For AB"-x"## the result is '[A-ZÄÖÜÍ][A-ZÄÖÜÍ]-x..$'.
        /// </summary>
        public static string ToRegexForRegexList(this string input, bool useQuantifier)
        {
            //WICHTIG, NICHT ENTFERNEN
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            string resultRegex = "";
            // Every 'EIGENE:' in the input is removed, but only a leading one is carried to the
            // front of the result.
            if (input.StartsWith("EIGENE:"))
            {
                resultRegex = "EIGENE:";
                input = input.Replace("EIGENE:", "");
            }

            while (input.Length > 0)
            {
                // The quoted pair is matched lazily, so a"b"c"d" gives two literals. Text before a
                // quote goes through ToRegex, so a '#' there becomes '.' without the '^' that the
                // '#' branch below adds.
                Match match = Regex.Match(input, "\".*?\""); //match = never null
                if (match.Success)
                {
                    // before group
                    if (match.Index > 0)
                    {
                        resultRegex += (input.Substring(0, match.Index)).ToRegex(useQuantifier).TrimRegexStringStartEndAnchorsPlusGroup();
                    }

                    // group
                    resultRegex += match.Value.Substring(1, match.Length - 2).CorrectRegex();

                    // remove
                    input = input.Substring(match.Index + match.Length);
                }
                else
                {
                    // This is reached only when no quoted literal remains.
                    match = Regex.Match(input, "#+");
                    if (match.Success)
                    {
                        //  Am Anfang > ^
                        if (match.Index > 0)
                        {
                            resultRegex += (input.Substring(0, match.Index)).ToRegex(useQuantifier).TrimRegexStringStartEndAnchorsPlusGroup();
                        }
                        else if (resultRegex == "" || resultRegex == "EIGENE:")
                        {
                            // A '#' run at the very start of the pattern puts a '^' anchor first;
                            // a run that uses up the input puts a '$' after it.
                            resultRegex += "^";
                        }

                        //match.Value = #####; =ständig . wiederholen (bis zu #Anzahl)
                        for (int count = 1; count <= match.Length; count++)
                        {
                            // '###' gives '...', one any-character per '#', not a quantifier.
                            resultRegex += ".";
                        }

                        // remove
                        input = input.Substring(match.Index + match.Length);

                        //wenn es danach nichts mehr gibt > $
                        if (input == "")
                        {
                            resultRegex += "$";
                        }
                    }
                    else
                    {
                        // With no quote and no '#' left, the rest is converted in one piece and
                        // the loop ends.
                        resultRegex += input.ToRegex(useQuantifier).TrimRegexStringStartEndAnchorsPlusGroup();
                        input = "";
                    }
                }
                
            }

            return resultRegex;
        }

        /// <summary>
        /// Reverses ToRegexForRegexList. Unescaped parenthesised groups become quoted literals with
        /// their content copied as is, each unescaped '.' becomes '#', and the text between them
        /// goes through CreateStringFromRegex. '[A-ZÄÖÜÍ](-x)..' gives A"-x"##. A leading 'EIGENE:'
        /// is moved to the front of the result.
        /// </summary>
        public static string ToStringForRegexList(this string regex)
        {
            //WICHTIG, NICHT ENTFERNEN
            if (string.IsNullOrEmpty(regex))
            {
                return regex;
            }

            string resultString = "";

            if (regex.StartsWith("EIGENE:"))
            {
                resultString = "EIGENE:";
                regex = regex.Replace("EIGENE:", "");
            }

            string currentRegexString = "";

            regex = regex.TrimRegexStringStartEndAnchorsPlusGroup();

            while (regex.Length > 0)
            {
                // The lookbehinds skip escaped '\(' and '\)', and a group ends at the first
                // unescaped ')' after its start.
                Match match = Regex.Match(regex, @"(?<!\\)\(.*?(?<!\\)\)"); //match immer ungleich NULL
                if (match.Success)
                {
                    if (match.Index > 0)
                    {
                        currentRegexString += regex.Substring(0, match.Index).CreateStringFromRegex().TrimStart('(').TrimEnd(')');
                    }

                    currentRegexString += @"""" + match.Value.Substring(1, match.Length - 2) + @"""";
                    regex = regex.Substring(match.Index + match.Length);
                }
                else
                {
                    // Each match is a single '.', so one '#' is added per match.
                    match = Regex.Match(regex, @"(?<!\\)\.");
                    if (match.Success)
                    {
                        if (match.Index > 0)
                        {
                            string resultString2 = regex.Substring(0, match.Index);
                            currentRegexString += resultString2.CreateStringFromRegex();
                        }

                        for (int count = 1; count <= match.Length; count++)
                        {
                            currentRegexString += "#";
                        }
                        regex = regex.Substring(match.Index + match.Length);
                    }
                    else
                    {
                        string resultString3 = regex.CreateStringFromRegex();
                        currentRegexString += resultString3;
                        regex = "";
                    }
                }
            }

            return resultString + currentRegexString;
        }

        /// <summary>
        /// Strips the '^(' … ')$' frame that ToRegex writes. TrimStart removes every leading '^'
        /// and '(' and TrimEnd every trailing '$'. A closing ')' is dropped only when it is not
        /// part of an escaped '\)', so '…\))' loses one ')' and keeps the escaped one. The last
        /// check handles '…]\\)', an escaped backslash after a class, whose ')' the '\)' test would
        /// otherwise keep.
        /// </summary>
        public static string TrimRegexStringStartEndAnchorsPlusGroup(this string regex)
        {
            string result = regex.TrimStart('^', '(').TrimEnd('$');
            if (result.EndsWith(@"\))"))
            {
                result = result.Substring(0, result.Length - 1);
            }
            if (!result.EndsWith(@"\)"))
            {
                if (result.EndsWith(@")"))
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }
            if (result.EndsWith(@"]\\)"))
            {
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }
        
        /// <summary>
        /// Drops a leading one- or two-character code of letters, '0' or '1' followed by '-', so
        /// 'D-80331' gives '80331'. Text starting with two digits, '-' and three digits, such as
        /// '13-490', is kept. The tests use the trimmed text, while the cut comes after the first
        /// '-' of the untrimmed input. A null input throws on Trim.
        /// </summary>
        public static string RemoveCountryPrefix(this string input)
        {
            Regex regex = new Regex(@"^[A-Za-z01]{1,2}-"); // zb. D-, I-, E-, F-, O4-...
            Regex regexPlz = new Regex(@"^\d{2}-\d{3}"); // ausnahme zb. 13-490

            if (regex.IsMatch(input.Trim()) && !regexPlz.IsMatch(input.Trim()))
            {
                return input.Substring(input.IndexOf('-') + 1);
            }

            return input;
        }

        public static string RemoveNonNumberChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Keeps digits, ',', '.', '+' and '-', so 'EUR -1.234,50' gives '-1.234,50'. \d also
            // keeps other Unicode decimal digits.
            var obj = Regex.Replace(text, @"[^\d,.+-]", "", RegexOptions.IgnoreCase);

            return obj;
        }

        /// <summary>
        /// Like RemoveNonNumberChars, but only at the start and the end of the text.
        /// </summary>
        public static string TrimNonNumberChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // 'Total: 12,50 EUR' gives '12,50'. Characters between the first and last kept ones
            // stay, so '12 50' keeps its space.
            return Regex.Replace(text, @"^[^\d,.+-]+|[^\d,.+-]+$", "");
        }

        public static string RemoveSpecialChars(this string text, bool removeWhiteSpaces = true)
        {
            // Removing whitespace as well is the default.
            if(removeWhiteSpaces)
                return RemoveSpecialCharsAndWhitespaces(text);
            else
                return RemoveSpecialCharsExceptWhitespaces(text);

		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call to it fails to compile.
		/// </summary>
		[Obsolete("use RemoveSpecialCharsExceptWhitespaces", true)]
		public static string RemoveSpecialCharsExceptWithespace(this string text)
		{
			return RemoveSpecialCharsExceptWhitespaces(text);
		}

		public static string RemoveSpecialCharsExceptWhitespaces(this string text)
		{
			// Null or whitespace-only text is returned unchanged, not trimmed.
			if (string.IsNullOrWhiteSpace(text))
			{
				return text;
			}

			// Keeps the letters a–z and ü ö ä á é ß in either case, digits, and the plain space;
			// tabs and other whitespace are removed.
			string pattern = @"[^a-züöäáéß0-9 ]";

			var obj = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase);

			return obj.Trim();
		}

		public static string RemoveSpecialCharsAndWhitespaces(this string text)
        {
            // Unlike the variant above, null or empty text gives string.Empty, not the input.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            string pattern = @"[^a-züöäáéß0-9]";

            var obj = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase);

            return obj.Trim();
        }

        public static bool IsTextToIgnore(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            // A single character that RemoveSpecialChars removes is ignored: '-' and ' ' give
            // true, 'a' and '7' give false. Text of two or more characters always gives false,
            // even '--'.
            if (text.Length == 1)
            {
                text = text.RemoveSpecialChars(true);
                if (string.IsNullOrEmpty(text))
                {
                    return true;
                }
            }

            return false;
        }

        public static string TrimSpecialChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            //^ string beginning
            //$ string end


            string pattern = @"[_|\W]+$";
            // [_|\W] covers '_', '|' and any non-word character. Trailing runs go first, then
            // leading ones, then spaces and underscores, so '__Total:!' gives 'Total'. Letters
            // with umlauts are word characters and stay.
            text = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase);

            pattern = @"^[_|\W]+";
            text = Regex.Replace(text, pattern, "", RegexOptions.IgnoreCase);
            return text.Trim(' ', '_');
        }

        public static string RemoveNumberChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Only ASCII 0–9 are removed.
            return Regex.Replace(text, @"[0-9]", "", RegexOptions.IgnoreCase);
        }

        public static string CreateLookExString(this string input)
        {
            return CreateLookExString(input, false);
        }

        /// <summary>
        /// Folds characters that look alike into one form, so that two texts can be compared in
        /// spite of look-alike glyphs. The order matters: 't' becomes 'L' before 'LI' becomes 'U',
        /// and '°' and '()' become 'O' before every 'O' becomes 'D'. 'Rechnung' ends as 'heohnuno'.
        /// </summary>
        public static string CreateLookExString(this string input, bool ignoreSpecialChars)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            input = input.Replace("R", "H");
            input = input.Replace("ri", "n");
            input = input.Replace("t", "L");
            input = input.Replace("rn", "m");
            input = input.Replace("c", "o");
            input = input.Replace("g", "o");
            input = input.Replace("/", "l");
            input = input.Replace("LI", "U");

            if (!ignoreSpecialChars)
            {
                input = input.Replace("°", "O");
                input = input.Replace("()", "O");
            }
            input = input.Replace("O", "D");


            // From here on the text is lower case with no spaces, so the later replacements see
            // only lower-case letters.
            input = input.ToLower().Replace(" ", "");
            input = input.Replace("i", "l");
            input = input.Replace("ii", "u");

            if (!ignoreSpecialChars)
            {
                // '|-|' is read as 'h' only when special characters are handled; with
                // ignoreSpecialChars, the bar sequence is kept.
                input = input.Replace("|-|", "h");
            }

            if (!ignoreSpecialChars)
            {                
                // Trimming touches only the ends, and runs after spaces were removed.
                input = input.TrimStart('—', '•','-',':',',','.', '\\', '#', '\'', ';');
                input = input.TrimEnd('—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';');
            }

            input = input.Replace("ü", "u");
            input = input.Replace("ä", "a");
            input = input.Replace("ö", "o");
            input = input.Replace("vv", "w");

            // This applies only when ASCII letters make up more than half the text: then '.', ','
            // and '-' go, and 0, 2, 1 and '!' become o, z, l and l. 'T0TAL 1' arrives as 't0tal1',
            // with four letters out of six, and ends as 'totall'. A mostly numeric text like
            // '12.50' keeps its digits.
            if (Regex.Replace(input, "[a-z]", "").Length * 2 < input.Length && ignoreSpecialChars == false)
            {
                input = input.Replace(".", "");
                input = input.Replace(",", "");
                input = input.Replace("-", "");
                input = input.Replace('0', 'o');
                input = input.Replace('2', 'z');
                input = input.Replace('1', 'l');
                input = input.Replace('!', 'l');
            }

            return input;
        }
    }
}
