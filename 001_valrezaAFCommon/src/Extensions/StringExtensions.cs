using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.DateAndTime;

namespace valreza.AF.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Siehe <see cref="Tools.FileTools.IsExtension"/>.</summary>
        public static bool IsExtension(this string file, string extension) => Tools.FileTools.IsExtension(file, extension);

        /// <summary>Siehe <see cref="Tools.FileTools.SetExtensionTo"/>.</summary>
        public static string SetExtensionTo(this string file, string extension) => Tools.FileTools.SetExtensionTo(file, extension);

        private static readonly FuzzySearch _fuzzySearch = new FuzzySearch();

        public static string CreateName(this string prefix, List<string> reservedNames)
        {
            var found = true;
            var i = 0;

            // Once the bare prefix is taken, numbering starts at " (2)"; if it is free, i stays 0
            // and the bare prefix is used. The chosen name is added to the list, so repeated calls
            // on the same list yield "A", "A (2)", "A (3)".
            if (reservedNames.Contains(prefix) == true)
            {
                i = 2;
            }
            while (found == true)
            {
                if (reservedNames.Contains(prefix + " (" + i + ")"))
                {
                    i++;
                }
                else
                {
                    found = false;
                }
            }


            if (i == 0)
            {
                reservedNames.Add(prefix);
            }
            else
            {
                reservedNames.Add(prefix + " (" + i + ")");
            }

            // Returns the name just added, which is always last because Add appends.
            return reservedNames.Last();
        }


        public static string NormalizeText(this string text)
        {
            string ret;

            // A leading "K " is dropped before upper-casing, so only an upper-case K is stripped.
            if (Regex.IsMatch(text, "^K ") == true)
            {
                text = Regex.Replace(text, "^K ", "");
            }

            // Leading zeros are trimmed after spaces go, so " 0 012" becomes "12"; an all-zero
            // text becomes empty.
            ret = text.ToUpper().Replace(" ", "").Replace(Environment.NewLine, "").TrimStart(new char[] { '0' });

            return ret;
        }

        /// <summary>
        /// Berechnet den Anteil eines Strings an einem Referenzstring
        /// </summary>
        /// <param name="input">Eingabe-Text (wird z.B. von der Kamera übertragen)</param>
        /// <param name="referenceWord">Referenz-Text (soll z.B. vorhanden sein)</param>
        /// <param name="fieldType">Art des Feldes (bestimmt, ob Leerzeichen enfernt werden sollen</param>
        public static int GetPercentMatching(this string input, string referenceWord, Recognition.FieldType fieldType)
        {
            return _fuzzySearch.GetPercentMatching(input, referenceWord, fieldType);
        }

        public static bool IsSimilar(this string wordFromRecognition, IEnumerable<string> referenceWords, int minPoints, bool ignoreCase = true)
        {
            return AreWordsEqualByLevenshtein(wordFromRecognition, referenceWords, minPoints, ignoreCase);
        }

        public static bool IsSimilar(this IEnumerable<string> referenceWords, string wordFromRecognition, int minPoints, bool ignoreCase = true)
        {
            return AreWordsEqualByLevenshtein(wordFromRecognition, referenceWords, minPoints, ignoreCase);
        }

        public static bool IsSimilar(this string referenceWord, string wordFromRecognition, int minPoints, bool ignoreCase = true)
        {
            return AreWordsEqualByLevenshtein(wordFromRecognition, referenceWord, minPoints, ignoreCase);
        }

        #region AreWordsEqualByLevenshteinZufallstreffer
        // *******************************************************
        // * Vergleicht, ob ein Wort aus der OCR eines der gegebenen Schlagworte entspricht. Hier wird das Leventstein-Entfernungsmaß benutzt
        // * Verwendung zur eigentlichen Bestimmung, ob der Beleg mit Inhalt für das jeweilügige Feld in Frage kommt!
        // * ***************************************************

        public static bool AreWordsEqualByLevenshtein(this IEnumerable<string> referenceWords, string wordFromRecognition, int minPoints, bool ignoreCase = true)
        {
            return AreWordsEqualByLevenshtein(wordFromRecognition, referenceWords, minPoints, ignoreCase);
        }

        /// <summary>
        /// Vergleicht, ob ein Wort aus der OCR eines der gegebenen Schlagworte entspricht. Hier wird das Leventstein-Entfernungsmaß benutzt
        /// Verwendung zur eigentlichen Bestimmung, ob der Beleg mit Inhalt für das jeweilügige Feld in Frage kommt!
        /// </summary>
        /// <param name="wordFromRecognition">Wort aus der OCR (wird z.B. von der Kamera übertragen)</param>
        /// <param name="referenceWords">Liste von Worten, die mit dem OCR-Ergebnis verglichen werden sollen</param>
        /// <param name="minPoints">Minimalpunkte, die notwendig sind, dass diese Methode <c>true</c> zurückgibt</param>
        public static bool AreWordsEqualByLevenshtein(this string wordFromRecognition, IEnumerable<string> referenceWords, int minPoints, bool ignoreCase = true)
        {
            // The first reference word that reaches minPoints ends the loop; an empty list gives
            // false.
            foreach (string i in referenceWords)
            {
                if (ignoreCase)
                {
                    if (_fuzzySearch.AreWordsEqualByLevenshteinWithoutCase(i, wordFromRecognition, minPoints, Recognition.FieldType.Custom))
                    {
                        return true;
                    }
                }
                else 
                {
                    if (_fuzzySearch.AreWordsEqualByLevenshteinWithCase(i, wordFromRecognition, minPoints))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool AreWordsEqualByLevenshtein(this string referenceWord, string wordFromRecognition, int minPoints, bool ignoreCase = true)
        {
            if (ignoreCase)
            {
                // Spaces are removed from both words here, unlike the list overload, which passes
                // words unchanged.
                return _fuzzySearch.AreWordsEqualByLevenshteinWithoutCase(referenceWord.Replace(" ", ""), wordFromRecognition.Replace(" ",""), minPoints, Recognition.FieldType.Custom);
            }
            return _fuzzySearch.AreWordsEqualByLevenshteinWithCase(referenceWord.Replace(" ", ""), wordFromRecognition.Replace(" ",""), minPoints);            

        }
        #endregion
        public static string NormalizeCompany(this string input, string city)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Wir machen genau das Selbe mit der Stadt, damit das Replace auch funktioniert
            // eventuell stehen da nicht-regex-kompatible Zeichen in der Stadt in den KKML-Regionen wie (CTLine) oder (CTStar) und dann kommt ein Fehler am Ende.
            city = city.Replace(")", "").Replace("(", "").Replace("\\", "").CorrectRegex().ToUpper().ReplaceUmlaut();
            // Car dealer words are removed before legal forms, so "Autohaus Muster GmbH" becomes
            // "Muster".
            string output = Regex.Replace(input, "AUTOH(AUS)? ?|(AU)?TOHAUS | AUTO |^AUTO ", "", RegexOptions.IgnoreCase).Trim();
            output = Regex.Replace(output, "(GMBH(( )?((&|8|R)(\\.)?( )?CO\\.?( )?K?G?)?)?|( )KG|( )AG|LTD\\.?|LIMITED|(S|8)\\.?A\\.?(S|8)\\.?|S\\.?A\\.?R\\.?L\\.?|E(\\.)?G(\\.)?$|O\\.?H\\.?G\\.?|GBR| SA$)", "", RegexOptions.IgnoreCase).Trim();
            output = Regex.Replace(output, "^DEUTSCHE ", "", RegexOptions.IgnoreCase);
            output = Regex.Replace(output, " [A-Z-ÜÖÄ]{1,25}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
            output = Regex.Replace(output, "^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();
            // The city is removed once in the umlaut-free form, then again with "ss" as "ß".
            output = Regex.Replace(output.ReplaceUmlaut(), city, "", RegexOptions.IgnoreCase);
            output = Regex.Replace(output, city.Replace("ss", "ß"), "", RegexOptions.IgnoreCase);

            // If stripping leaves nothing, the original name is returned upper-cased instead of an
            // empty string.
            if (!string.IsNullOrEmpty(output))
            {
                return output.ToUpper().Trim();
            }

            return input.ToUpper();
        }

        public static string NormalizePhoneFax(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return input.RemoveSpecialChars(true);
        }

        public static string SubstringWithLengthCheck(this string source, int length)
        {
            return source.Truncate(length);
        }

        public static string Truncate(this string source, int length)
        {
            // Null is returned as it is, and shorter strings are returned unchanged.
            if (source != null && source.Length > length)
            {
                source = source.Substring(0, length);
            }
            return source;
        }

        public static string GetFirstNumericSubstring(this string baseString)
        {
            // Every part is optional and lazy, so the match always succeeds at position 0 and the
            // group captures only digits right at the start. "12ab" gives "12", "ab12" gives an
            // empty string.
            var result = Regex.Match(baseString, @".*?(\d*)?.*?");
            if(result.Success)
            {
                return result.Groups[1].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Entfernt alle Leerzeichen
        /// </summary>
        /// <param name="s">Der String, aus dem die Leerzeichen entfernt werden soll</param>
        public static string RemoveBlanks(this string s)
        {
            return Regex.Replace(s, @"\s", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Entfernt ein bestimmtes Zeichen
        /// </summary>
        /// <param name="s">Der String, aus dem das Zeichen entfernt werden soll</param>
        /// <param name="c">Das zu entfernende Zeichen</param>
        public static string RemoveChar(this string s, char c)
        {
            // The character is placed inside a character class, so "]", "\\" or "^" change the
            // pattern.
            return Regex.Replace(s, "[" + c + "]", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Berechnet anhand eines Nettowertes und einer Mehrwertsteuer den Mehrwertsteuer-Satz. Beide dürfen <b>nicht</b> 0 sein, ansonsten wird NULL zurückgegeben
        /// </summary>
        public static decimal? GetVatRatio(this decimal? net, decimal vat, bool round, int decimals, RoundingMode mode)
        {
            decimal? ret = null;

            // Null or non-positive net yields null; a vat of 0 with positive net gives 0, not
            // null. Example: net 100, vat 19 gives 0.19.
            if (net > 0)
            {
                var res = vat / net;

                ret = round ? res.Round(decimals, mode) : res;
            }
            
            return ret;
        }


        [Obsolete("Bitte überladung mit CultureInfo verwenden!")]
        public static DateTime GetDateFromTextForCompletion(this string input)
        {
            var culture = new CultureInfo("DE-de");
            return GetDateFromTextForCompletion(input, culture);

        }

        /// <summary>
        /// Generated aus einem String (welcher ein Datum abbilden sollte, in Form von z.B. <code>11/19</code>) ein DateTime-Objekt.
        /// Hierfür wird - falls möglich - das aktuelle Jahr übernommen.
        /// </summary>
        /// <param name="input">Eingabe aus dem die Zahlen herausgesucht und in ein Datum umgewandelt werden sollen</param>
        /// <param name="cultureInfo"></param>
        /// <returns><see cref="DateTime"/>-Objekt, sollte die Umwandlung funktionieren, ansonsten <see cref="DateTime.MinValue"/></returns>
        public static DateTime GetDateFromTextForCompletion(this string input,
            CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(input))
            {
                Console.WriteLine("nullorempty: " + input);
                return DateTime.MinValue;
            }
            
            var now = DateTimeHelper.Now;
            var month = now.Month;
            var year = now.Year;
            
            // Wir setzen die zweistelligen Jahre auf vierstellige um, dadurch wird
            // das Setzen des Jahres unten durchgeführt.
            if (year < 100)
            {
                year += 2000;
            }

            input = input.Replace(";", "").Replace("_", "").Replace(":", "");
            // Common OCR confusions are mapped to digits before matching. This also turns letters
            // in month names into digits, so only numeric dates survive.
            input = input.Replace("l", "1").Replace("I", "1").Replace("|", "1").Replace("S", "5").Replace("O", "0");
            input = input.Trim();

            var output = input;

            // Separators are counted before the digit-only branches rewrite the text, so dots
            // added there do not count.
            var count = input.Count(f => f == '.' || f=='/' || f=='-');
            if (Regex.IsMatch(output,
                @"^[0-9]{1,2}$")) // ^ und $ werden benötigt, sonst wird z.B. 15:40 auch von der obigen RexExp gefangen
            {
                // One or two digits are a day in the current month and year, e.g. "7" in March
                // 2024 becomes "07.3.2024".
                output = output.PadLeft(2, '0') + "." + month + "." + year;
            }
            else if (Regex.IsMatch(output,
                @"^[0-9]{4}$"))
            {
                var x = output.Substring(0, 2);
                var y = output.Substring(2, 2);
                var m = 0;
                // Four digits are read as day and month. In January or February a month of 10 to
                // 12 is taken as last year, so "1511" scanned in February becomes 15.11 of the
                // previous year.
                if (int.TryParse(y, out m) && month < 3 && m >= 10)
                {
                    year--;
                }
                
                output = x + "." + y + "." + year;
            }
            else if (Regex.IsMatch(output, @"^[0-9]{6}$"))
            {
                var x = output.Substring(0, 2);
                var y = output.Substring(2, 2);
                var z = output.Substring(4, 2);

                // Six digits become dd.MM.yy and the two-digit year is resolved by the culture's
                // calendar, not by the completion below, which skips it when "201" or "202"
                // appears.
                output = $"{x}.{y}.{z}";
            }
            else if (Regex.IsMatch(output, @"^[0-9]{8}$"))
            {
                var day = output.Substring(0, 2);
                var m = output.Substring(2, 2);
                var z = output.Substring(4, 4);

                output = $"{day}.{m}.{z}";
            }

            if (DateTime.TryParse(output, cultureInfo, DateTimeStyles.None, out DateTime newValue))
            {
                // Years are re-picked only when the text has no "201"/"202" and fewer than two
                // separators, so "03.11" gets the year nearest to now, while "03.11.2019" keeps
                // its year.
                if (!output.Contains("201") && !output.Contains("202") && count<2)
                {
                    //vermisste jahre korrigieren (Deckblatt oder OCR)
                    var rich = new DateTime(year, newValue.Month, Math.Min(newValue.Day, DateTime.DaysInMonth(year, newValue.Month)));
                    var alt = new DateTime(year - 1, newValue.Month, Math.Min(newValue.Day, DateTime.DaysInMonth(year - 1, newValue.Month)));
                    var neu = new DateTime(year + 1, newValue.Month, Math.Min(newValue.Day, DateTime.DaysInMonth(year + 1, newValue.Month)));                    
                    // Distances in whole days to now for last, this and next year; next year wins
                    // only if strictly closer, then last year, else this year. Example: now 5 Jan,
                    // input "28.12" gives last year's 28 Dec (8 days) over this year's (357 days).
                    var first = (int)Math.Abs((rich - now).TotalDays);
                    var second = (int)Math.Abs((alt - now).TotalDays);
                    var third = (int)Math.Abs((neu - now).TotalDays);
                    if (third < first)
                    {
                        newValue = neu;
                    }
                    else if (second < first)
                    {
                        newValue = alt;    
                    }
                    else
                    {
                        newValue = rich;    
                    }
                    
                }
                                
                return newValue;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Diese Methode prüft ob ein (Such-)Text (<paramref name="textToCheck"/>) komplett in einem größeren Text vorkommt.
        /// </summary>
        /// <param name="fullText">Der zu durchsuchende Text</param>
        /// <param name="textToCheck">Der Text, der in dem <paramref name="fullText"/> gesucht wird</param>
        /// <param name="foundAtIndex">Index an dem der Text vorkommt (wird z.B. von <see cref="String.IndexOf(string)"/> ermittelt)</param>
        /// <returns><code>true</code>, falls der gesuchte Text gefunden wurde, ansonsten <code>false</code></returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="foundAtIndex" /> is greater than the length of <paramref name="fullText"/> plus one.</exception>
        public static bool ContainsAsFullWord(this string fullText, string textToCheck, int foundAtIndex)
        {
            //ensure Searchindex is bigger than 0 (Regex)
            if (foundAtIndex > 0)
            {
                // The text is cut to begin one character before the hit, so the separator in front
                // of it becomes part of the matched pattern.
                fullText = fullText.Substring(foundAtIndex - 1);
            }

            // An exact match after cutting counts as a full word, even with no separator.
            if (fullText == textToCheck)
            {
                return true;
            }

            string rgxPattern;
            // At index 0 there is nothing in front, so the term must start the text and be
            // followed by a separator.
            if (foundAtIndex == 0)
            {
                rgxPattern = "^" +
                      textToCheck.ToRegexForExactMatch() +
                      "( |\\+|\\.|\\;|\\-|\\/|\\\\|\\&|\\,|\\:|\\*|\n|\r|\t)";

            }
            else if (fullText.EndsWith(textToCheck))
            {
                rgxPattern = @"(\ |\+|\.|\;|\-|\/|\\|\&|\,|\:|\*|\n|\r|\t)" + textToCheck.ToRegexForExactMatch() + "$";
            }
            else
            {
                rgxPattern = @"(\ |\+|\.|\;|\-|\/|\\|\&|\,|\:|\*|\n|\r|\t)" +
                             textToCheck.ToRegexForExactMatch() +
                             @"(\ |\+|\.|\;|\-|\/|\\|\&|\,|\:|\*|\n|\r|\t)";
            }

            // Separators are space, + . ; - / \ & , : * and line breaks or tabs. Example: "Nr.
            // 12/" contains "12" at index 4 as a full word.
            return Regex.IsMatch(fullText, rgxPattern);
        }
    }
}
