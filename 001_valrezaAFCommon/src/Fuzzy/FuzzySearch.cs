/*
 * Scores how closely a word read from recognition matches reference words, and picks matching
 * candidates from lists. The private GetCharDistanceFor* helpers first normalize both words for
 * the field type, then return an edit distance from LevenstheinFunctions.VectorLevenshtein or a
 * fixed small score for containment and prefix cases. Company and city distances try several
 * normalized variants produced by BuildCompanyResult and BuildCityResult, and keep the smallest
 * score. The public methods turn that distance into a percentage of a word length and return a
 * yes/no answer, a quote, or the first, best or sorted matching candidates. The keyword arrays are
 * shared state: setting KeywordType copies one of them into words, which RunLevenshtein then
 * scans.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Fuzzy
{
    /// <summary>
    /// Marked serializable, so instances carry the keyword arrays and settings; the static logger
    /// is not part of an instance's serialized state.
    /// </summary>
    [Serializable]
    public class FuzzySearch
    {
        /// <summary>
        /// Regex alternation of punctuation, space and bullet characters; each match is a single
        /// character to remove.
        /// </summary>
        public const string SoundexReplacement = "\\.|-|&|,| |\\:|\\>|\\*|\'|\\<|!|•";
        /// <summary>
        /// Exposes the default strip pattern. It removes dots, hyphens, ampersands, commas and
        /// colons but keeps spaces, so multi-word names keep their word boundaries.
        /// </summary>
        public static string Replacement { get { return replacement; } }
        private const string replacement = "\\.|-|&|,|:";
        private const string replacement2 = "\\.|-|&|,|:| ";
        /// <summary>
        /// Same as replacement but keeps the hyphen. GetCharDistanceForCity needs the hyphen to
        /// survive so that BuildCityResult can cut a city name at its first '-'.
        /// </summary>
        private const string replacement3 = "\\.|&|,|:";
        private char seperator = '\t';
        private string fileName;
        
        public  string Filename
        {
            get { return fileName; }
            set { fileName = value; }
        }
        private Dictionary<int, List<string>> wordLists;
        private string[] allWords;
        private string[] safeWords;
        private string[] unsafeWords;
        /// <summary>
        /// Word list scanned by RunLevenshtein. It holds the array reference that was current when
        /// KeywordType was set, so reassigning SafeWords, UnsafeWords or AllWords afterwards leaves
        /// it unchanged until KeywordType is set again.
        /// </summary>
        private string[] words;
         private KeywordType keywordType;
        /// <summary>
        /// String with all words
        /// </summary>
        public string[] AllWords
        {
            get { return allWords; }
            set { allWords = value; }
        }
        /// <summary>
        /// Strings with all words that are safe: if we found any of the words of the array contained, the document is save
        /// </summary>
        public string[] SafeWords
        {
            get { return safeWords; }
            set { safeWords = value; }
        }
        /// <summary>
        /// Strings with all words that are unsafe: if we found any of the words of the array contained, the document is surely not save
        /// </summary>
        public string[] UnsafeWords
        {
            get { return unsafeWords; }
            set { unsafeWords = value; }
        }
        public string[] Words
        {
            get { return words; }
            set { words = value; }
        }
        /// <summary>
        /// Case-sensitive distance: only the recognition word has punctuation stripped, so the
        /// reference must already be in the form it is compared in. With justLevenshtein false, two
        /// words longer than five characters where one contains the other count as identical (0);
        /// for example "MUELLERSTR" inside "MUELLERSTR12" gives 0.
        /// </summary>
        public int GetCharDistanceForCustomWithCase(string referenceWord, string wordFromRecognition, bool justLevenshtein = true, int maxDistanceToBreak = -1)
        {
            string recogWord = Regex.Replace(wordFromRecognition, replacement, "");

            // An exact match after stripping skips the distance computation.
            if (recogWord == referenceWord)
            {
                return 0;
            }
            if (!justLevenshtein)
            {
                // Both lengths must exceed 5, so short words such as "AG" cannot match by being
                // contained in a longer word.
                int minLenghWordsToCompare = 5;
                if (referenceWord.Length > minLenghWordsToCompare && recogWord.Length > minLenghWordsToCompare)
                {
                    if (recogWord.IndexOf(referenceWord) > -1 || referenceWord.IndexOf(recogWord) > -1)
                    {
                        return 0;
                    }
                }
            }

            // maxDistanceToBreak is passed through unchanged; the default is -1.
            return LevenstheinFunctions.VectorLevenshtein(referenceWord, recogWord, maxDistanceToBreak);
        }

        /// <summary>
        /// The true flag makes every call site a compile error, and the body throws in case it is
        /// reached by reflection.
        /// </summary>
        [Obsolete("Use GetCharDistanceFor...", true)]
        public int CompareCustom(string referenceWord, string wordFromRecognition)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Compares the words as they are: the character distance and the matching percent it leaves
        /// of the longer word (100 for equal words, 0 at most).
        /// </summary>
        public void GetPercentMatchingAndDistance(string referenceWord, string wordFromRecognition, bool justLevenshtein, out int charDistance, out int percentMatching)
        {
            charDistance = GetCharDistanceForCustomWithCase(referenceWord, wordFromRecognition, justLevenshtein);
            // The length uses the unstripped recognition word, so stripped punctuation still
            // counts toward the denominator.
            int length = Math.Max(referenceWord.Length, wordFromRecognition.Length);
            // Integer arithmetic truncates. A distance of 2 on a length of 8 gives 100 - 200/8 =
            // 75. Distances longer than the word are clamped to 0, and two empty words give 100.
            percentMatching = length == 0 ? 100 : Math.Max(0, 100 - charDistance * 100 / length);
        }

        /// <summary>
        /// Uppercases only the recognition word, so the early equality test can succeed only when
        /// referenceWord is already uppercase.
        /// </summary>
        public int GetCharDistanceForCustom(string referenceWord, string wordFromRecognition, bool justLevenshtein = true, bool removeSpecialChars = true, int maxDistanceToBreak = -1)
        {
            string recogWord = null;
            if (removeSpecialChars)
            {
                recogWord = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            }
            else
            {
                recogWord = wordFromRecognition.ToUpper();
            }
            // With removeSpecialChars false, only this check sees the unstripped word. The
            // delegated call strips the replacement characters again before computing the
            // distance.
            if (recogWord == referenceWord)
            {
                return 0;
            }
            // Passing maxDistanceToBreak through lets the distance routine receive the caller's
            // cutoff.
            return GetCharDistanceForCustomWithCase(referenceWord, recogWord, justLevenshtein, maxDistanceToBreak);
        }
        /// <summary>
        /// Street distance. Both words are uppercased and "STRASSE"/"STRAßE" is shortened to "STR",
        /// so "HAUPTSTRASSE" and "HAUPTSTR" compare equal. "AV " is expanded to "AVENUE ", and
        /// umlauts are replaced on both sides before comparing.
        /// </summary>
        private int GetCharDistanceForStreet(string word1, string word2, bool justLevenshtein)
        {
            string compareWord = word2.RemoveSpecialChars(true).ToUpper().Replace("STRASSE", "STR").Trim();
            string referenceWord = word1.RemoveSpecialChars(true).ToUpper().Replace("STRASSE", "STR").Trim();
            // ToUpper keeps ß, so the spelling with ß needs its own replacement after uppercasing.
            referenceWord = referenceWord.Replace("STRAßE", "STR").Trim();
            compareWord = compareWord.Replace("STRAßE", "STR").Trim();
            referenceWord = referenceWord.Replace("AV ", "AVENUE ").Trim();
            compareWord = compareWord.Replace("AV ", "AVENUE ").Trim();
            referenceWord = referenceWord.ReplaceUmlaut();
            compareWord = compareWord.ReplaceUmlaut();

            // The greedy pattern removes everything from the first '(' to the last ')', including
            // any text between two bracketed parts.
            referenceWord = Regex.Replace(referenceWord, @"\(.*\)", "");
            compareWord = Regex.Replace(compareWord, @"\(.*\)", "");
            // int.MaxValue signals an unusable reference. Callers that compare the result against
            // a word length treat it as no match.
            if (string.IsNullOrEmpty(referenceWord))
            {
                return int.MaxValue;
            }
            if (compareWord == referenceWord)
            {
                return 0;
            }

            // The containment test uses word1 as passed in, not the normalized referenceWord, and
            // it scores 1 rather than 0, so it never counts as a perfect match.
            if (!justLevenshtein && word1.Length > 5 && compareWord.Length > 5)
            {
                if (compareWord.IndexOf(word1) > -1 || word1.IndexOf(compareWord) > -1)
                {
                    return 1;
                }
            }

            // Case for a leading house number: if the compared word starts with a digit 1–9 and
            // both words are longer than 7 characters, equal first 7 characters give 1.
            if (!justLevenshtein && Regex.IsMatch(compareWord, "^[1-9]{1}")
                && compareWord.Length > 7 && referenceWord.Length > 7 &&
                referenceWord.Substring( 0, 7) == compareWord.Substring( 0, 7))
            {
                return 1;
            }

            // Case for a trailing house number: two digits 1–9 with an optional letter A–G at the
            // end and equal last 6 characters score 1. For example "BAHNHOFSTR 15" and "BAHNOFSTR
            // 15" both end in "STR 15".
            if (!justLevenshtein && Regex.IsMatch(compareWord, @"[1-9]{2}(A|B|C|D|E|F|G)?$")
                && compareWord.Length > 7 && referenceWord.Length > 7 &&
                referenceWord.Substring(referenceWord.Length - 6) == compareWord.Substring(compareWord.Length - 6))
            {
                return 1;
            }

            return LevenstheinFunctions.VectorLevenshtein(referenceWord, compareWord);
        }
        /// <summary>
        /// City distance. It tries the whole stripped word and, if the word contains a hyphen, its
        /// part before the first hyphen, and keeps the lowest score (1000 if no candidate is
        /// non-empty). The reference is not uppercased here, so callers pass it already uppercased.
        /// </summary>
        private int GetCharDistanceForCity(string referenceWord, string wordFromRecognition, bool justLevenshtein)
        {
            if (string.IsNullOrEmpty(referenceWord) && string.IsNullOrEmpty(wordFromRecognition))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(referenceWord))
            {
                return wordFromRecognition.Length;
            }
            if (string.IsNullOrEmpty(wordFromRecognition))
            {
                return referenceWord.Length;
            }
            // Umlauts fold to single vowels only when the lengths are equal, so "KÖLN" equals
            // "KOLN". After this branch the reference already holds plain vowels, so the OE/AE/UE
            // expansion below only changes words of different lengths.
            if (referenceWord.Length == wordFromRecognition.Length)
            {
                referenceWord = referenceWord.Replace("Ö", "O").Replace("Ä", "A").Replace("Ü", "U");
                wordFromRecognition = wordFromRecognition.Replace("Ö", "O").Replace("Ä", "A").Replace("Ü", "U");

                if (referenceWord == wordFromRecognition)
                {
                    return 0;
                }
            }
            // Expanding umlauts to two letters lets "MUENCHEN" match "MÜNCHEN". "VV" becomes "W"
            // on both sides.
            referenceWord = referenceWord.Replace("Ö", "OE");
            referenceWord = referenceWord.Replace("Ä", "AE");
            referenceWord = referenceWord.Replace("Ü", "UE");

            referenceWord = referenceWord.Replace("VV", "W");
            wordFromRecognition = wordFromRecognition.Replace("VV", "W");
            wordFromRecognition = wordFromRecognition.Replace("Ö", "OE");
            wordFromRecognition = wordFromRecognition.Replace("Ä", "AE");
            wordFromRecognition = wordFromRecognition.Replace("Ü", "UE");

            // recogWord loses hyphens and recogWord2 keeps them. For "FRANKFURT-MAIN" the
            // candidates are "FRANKFURTMAIN" (index 1) and "FRANKFURT" (index 2).
            string recogWord = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            string recogWord2 = Regex.Replace(wordFromRecognition, replacement3, "").ToUpper();
            string string1 = "";
            int index = 1;
            int wordLength = 1000;
            // The loop ends when BuildCityResult returns false: after index 1 when there is no
            // hyphen, otherwise after index 2.
            while (BuildCityResult(recogWord, recogWord2, index, out string1))
            {
                if (string1 != "")
                {
                    if (string1.Replace(" ", "") == referenceWord.Replace(" ", ""))
                    {
                        return 0;
                    }
                    else
                    {
                        int tmpWordLength;

                        // Containment of one word in the other scores 2 when both are longer than
                        // 5 and the lengths differ by less than 10. With reference "FRANKFURT",
                        // candidate 1 "FRANKFURTMAIN" scores 2, and candidate 2 then matches
                        // exactly and returns 0.
                        if (referenceWord.Length > 5 && string1.Length > 5
                            && (string1.IndexOf(referenceWord) > -1 || referenceWord.IndexOf(string1) > -1)
                            && referenceWord.Length - wordFromRecognition.Length < 10 && wordFromRecognition.Length - referenceWord.Length < 10)
                        {
                            tmpWordLength = 2;
                            if (tmpWordLength < wordLength)
                                wordLength = tmpWordLength;
                        }
                        else if (referenceWord.Length > 10 && string1.Length > 10 && referenceWord.StartsWith(string1))
                        {
                            // A long reference that starts with a long candidate scores 4, so
                            // prefix matches rank below containment matches.
                            tmpWordLength = 4;
                            if (tmpWordLength < wordLength)
                                wordLength = tmpWordLength;
                        }
                        else
                        {
                            tmpWordLength = LevenstheinFunctions.VectorLevenshtein(referenceWord, string1);
                            if (tmpWordLength < wordLength)
                                wordLength = tmpWordLength;
                        }
                    }
                }
                // A perfect score stops the loop before the hyphen variant is tried.
                if (wordLength == 0)
                {
                    return wordLength;
                }
                index++;
            }
            return wordLength;
        }

        /// <summary>
        /// Convenience overload that always allows the Levenshtein fallback.
        /// </summary>
        private int GetCharDistanceForCompany(string referenceWord, string wordFromRecognition, bool justLevenshtein, string city, out int wordLength, int percentToBreak = -1)
        {
            return GetCharDistanceForCompany(referenceWord, wordFromRecognition, justLevenshtein, city, true, out wordLength, percentToBreak);
        }

        /// <summary>
        /// Company distance. It returns the lowest score over up to three normalized variants of
        /// the pair, and through wordLength the longer length of the pair that produced that score,
        /// which callers use as the percentage denominator. If no rule scores, the result stays at
        /// the longer raw length, which callers turn into 0 percent.
        /// </summary>
        private int GetCharDistanceForCompany(string referenceWord, string wordFromRecognition, bool justLevenshtein, string city, bool allowLevenshtein, out int wordLength, int percentToBreak = -1)
        {
            wordLength = Math.Max(wordFromRecognition.Length, referenceWord.Length);
            if (string.IsNullOrEmpty(referenceWord) && string.IsNullOrEmpty(wordFromRecognition))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(referenceWord))
            {
                return wordFromRecognition.Length;
            }
            if (string.IsNullOrEmpty(wordFromRecognition))
            {
                return referenceWord.Length;
            }

            // Case-insensitive equality returns 0 before any normalization.
            if (string.Equals(referenceWord, wordFromRecognition, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }
            // The cleaned city is used as a regex pattern in BuildCompanyResult. Removing
            // parentheses and backslashes keeps them from acting as groups or escapes, and the
            // umlaut and ß handling mirrors what BuildCompanyResult applies to the names before
            // removing the city.
            if (!string.IsNullOrEmpty(city))
            {
                city = CoreExtensions.ReplaceUmlaut(city.Replace(")", "").Replace("(", "").Replace(@"\", "").ToUpper()).RemoveSpecialChars(true);
                city = city.Replace("ß", "SS").ToUpper();
            }


            // Only the reference side is stripped and uppercased here. The recognition word is
            // used as passed, so callers strip and uppercase it beforehand.
            string recogWord = Regex.Replace(referenceWord, Replacement, "").ToUpper();
            string string1;
            string string2;
            int index = 1;
            int lastMinValue = Math.Max(wordFromRecognition.Length, referenceWord.Length);
            var newWords = new Dictionary<string, string>();
            // string1 comes from the recognition word and string2 from the reference.
            while (BuildCompanyResult(recogWord, wordFromRecognition, index, city, out string1, out string2))
            {
                if (!string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2))
                {
                    // Pairs already scored are skipped, for example when a later variant produces
                    // the same strings as an earlier one.
                    if (newWords.ContainsKey(string1) && newWords[string1] == string2)
                    {
                        index++;
                        continue;
                    }
                    // Comparing without spaces lets "AUTO HAUS" match "AUTOHAUS" with a distance
                    // of 0.
                    if (string1.Replace(" ", "") == string2.Replace(" ", ""))
                    {
                        return 0;
                    }
                    else
                    {
                        int minLengthWord = Math.Min(string2.Length, string1.Length);
                        int maxLength = Math.Max(string2.Length, string1.Length);
                        // Each rule only lowers lastMinValue, and wordLength moves with it so that
                        // the denominator always belongs to the pair that gave the best score.
                        if (string2.Length > 5 && string1.Length > 5
                            && (string1.IndexOf(string2) > -1 || string2.IndexOf(string1) > -1)
                            && wordFromRecognition.Length - referenceWord.Length < 10 && referenceWord.Length - wordFromRecognition.Length < 10)
                        {
                            // Containment scores 2 when both strings are longer than 5 and the raw
                            // inputs differ in length by less than 10.
                            int tmpWordLength = 2;
                            if (tmpWordLength < lastMinValue)
                            {
                                wordLength = Math.Max(string2.Length, string1.Length);
                                lastMinValue = tmpWordLength;
                            }
                        }
                        else if (wordFromRecognition.Length > 10 && string1.Length > 10 && string2.StartsWith(string1))
                        {
                            // Score 4 when the recognition input and string1 are longer than 10
                            // and the reference variant starts with string1.
                            int tmpWordLength = 4;
                            if (tmpWordLength < lastMinValue)
                            {
                                wordLength = Math.Max(string2.Length, string1.Length);
                                lastMinValue = tmpWordLength;
                            }
                        }
                        else if (string2.Length > 4 && string1.StartsWith(string2) && !string1.Contains("autoh"))
                        {
                            // The reverse prefix case also scores 4, but is skipped when string1
                            // contains lowercase "autoh". The check is case-sensitive, so
                            // uppercase text never triggers the exclusion.
                            int tmpWordLength = 4;
                            if (tmpWordLength < lastMinValue)
                            {
                                wordLength = Math.Max(string2.Length, string1.Length);
                                lastMinValue = tmpWordLength;
                            }
                        }
                        else if (index == 2 && string1.Length > 2 && string2.Length > 2 && (string1.StartsWith(string2) || string2.StartsWith(string1)))
                        {
                            // Only on the index 2 pair, after legal forms and prefixes are
                            // removed, does a prefix relation between strings longer than 2 score
                            // 1.
                            int tmpWordLength = 1;
                            if (tmpWordLength < lastMinValue)
                            {
                                wordLength = Math.Max(string2.Length, string1.Length);
                                lastMinValue = tmpWordLength;
                            }
                        }
                        else if (minLengthWord * 2 >= maxLength)
                        {
                            // The distance is computed only when the shorter string is at least
                            // half the longer one. The current best is passed as a cutoff, so a
                            // worse pair can stop early.
                            if (allowLevenshtein)
                            {
                                int tmpWordLength = LevenstheinFunctions.VectorLevenshtein(string2, string1, lastMinValue);
                                if (tmpWordLength < lastMinValue)
                                {
                                    wordLength = Math.Max(string2.Length, string1.Length);
                                    lastMinValue = tmpWordLength;
                                }
                            }
                        }
                        else
                        {
                            // Pairs with very different lengths are neither scored nor recorded.
                            index++;
                            continue;
                        }
                    }
                    // The pair is recorded only after it has been scored.
                    if (newWords.ContainsKey(string1))
                    {
                        newWords[string1] = string2;
                    }
                    else
                    {
                        newWords.Add(string1, string2);
                    }
                }
                // 0 cannot be improved, so the remaining variants are skipped.
                if (lastMinValue == 0)
                {
                    break;
                }
                // Optional early exit once the match is good enough. With wordLength 20 and
                // lastMinValue 2, the percentage is 90, so a percentToBreak of 80 returns 2
                // without trying later variants.
                if (percentToBreak > 0)
                {
                    int diff = Math.Abs(wordLength - lastMinValue);
                    int tmpPercent = Convert.ToInt32((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(wordLength)));
                    if (tmpPercent > percentToBreak)
                    {
                        return lastMinValue;
                    }
                }
                index++;
            }
            return lastMinValue;
        }



        /// <summary>
        /// Returns true only when some normalized variant pair is exactly equal (case-sensitive).
        /// No edit distance is computed. The city is used as a regex pattern without the cleanup
        /// done in GetCharDistanceForCompany.
        /// </summary>
        public bool AreWordsEqualByLevenshtein(string referenceWord, string wordFromRecognition, string city)
        {
            if (string.IsNullOrEmpty(wordFromRecognition) || string.IsNullOrEmpty(referenceWord))
            {
                return false;
            }
            // Only the reference is stripped and uppercased, so an uppercase recognition word is
            // needed for equality.
            string recogWord = Regex.Replace(referenceWord, replacement, "").ToUpper();
            string string1;
            string string2;
            int index = 1;
            while (BuildCompanyResult(recogWord, wordFromRecognition, index, city, out string1, out string2))
            {
                if (!string.IsNullOrEmpty(string2) && string1 == string2)
                {
                    return true;
                }
                index++;
            }
            return false;
        }
        /// <summary>
        /// Returns the first candidate, in list order, whose percentage is strictly above
        /// minPercent, not the best one. It returns null for a word that is empty after stripping
        /// and "" when nothing qualifies. The recognition word is passed in the reference position
        /// of each helper.
        /// </summary>
        public string RunGeneralFuzzyForFirstMatch(string wordFromRecognition, string[] wordsToCompareWith, int minPercent, FieldType fieldType, out int matchingPercent)
        {
            string recogWord = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            int result = -1;
            int percent = 0;
            matchingPercent = 0;
            if (recogWord == "")
            {
                return null;
            }
            int recWordLenght = recogWord.Length;

            for (int i = 0; i < wordsToCompareWith.Length; i++)
            {
                if (fieldType == FieldType.Company)
                {
                    // Company candidates are scored only when the lengths differ by less than 10.
                    if (recogWord.Length - wordsToCompareWith[i].Length < 10 && wordsToCompareWith[i].Length - recogWord.Length < 10)
                    {
                        result = GetCharDistanceForCompany(recogWord, wordsToCompareWith[i], false, null, out recWordLenght);
                    }
                }
                else if (fieldType == FieldType.Street)
                {
                    result = GetCharDistanceForStreet(recogWord, wordsToCompareWith[i], false);
                }
                else if (fieldType == FieldType.City)
                {
                    result = GetCharDistanceForCity(recogWord, wordsToCompareWith[i], false);
                }
                else
                {
                    result = GetCharDistanceForCustom(recogWord, wordsToCompareWith[i], false, true);
                }
                // Requiring the distance to be no larger than the length keeps the percentage
                // non-negative and filters out the int.MaxValue street result.
                if (result != -1 && result <= recWordLenght)
                {
                    int diff = Math.Abs(recWordLenght - result);
                    // For Company the denominator is the pair length from the out parameter.
                    // Convert.ToInt32 rounds half to even, so a distance of 1 on a length of 10
                    // gives 90.
                    percent = Convert.ToInt32((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(recWordLenght)));
                    if (percent > minPercent)
                    {
                        matchingPercent = percent;
                        return wordsToCompareWith[i];
                    }
                }
            }
            // "" (not null) means the input was usable but no candidate passed.
            return "";
        }

        /// <summary>
        /// Collects every candidate scoring at least MinPoints (inclusive) and returns their
        /// indexes in ascending order of percentage, so the best match is last. percentages
        /// receives the matching sorted scores, or stays null when the word is empty.
        /// </summary>
        public int[] RunGeneralFuzzyForSortedMatches(string Word, string[] possibleWords, int MinPoints, FieldType fieldType, out int[] percentages)
        {
            percentages = null;
            if (string.IsNullOrEmpty(Word))
            {
                return null;
            }
            string recogWord = Regex.Replace(Word, replacement, "").ToUpper();
            List<int> matchedPercent = new List<int>();
            List<int> matchedIndexes = new List<int>();

            int result = -1;
            int percent = 0;
            int recWordLenght = recogWord.Length;

            if (recogWord == "")
            {
                return null;
            }

            for (int i = 0; i < possibleWords.Length; i++)
            {
                if (fieldType == FieldType.Company)
                {
                    result = GetCharDistanceForCompany(recogWord, possibleWords[i], false, null, out recWordLenght);
                }
                else if (fieldType == FieldType.Street)
                {
                    result = GetCharDistanceForStreet(recogWord, possibleWords[i], false);
                }
                else if (fieldType == FieldType.City)
                {
                    result = GetCharDistanceForCity(recogWord, possibleWords[i], false);
                }
                else
                {
                    result = GetCharDistanceForCustom(recogWord, possibleWords[i], false, true);
                }
                // Requiring a positive length also protects the division below when the company
                // helper reports a length of 0.
                if (result > -1 && recWordLenght > 0 && result <= recWordLenght)
                {
                    int diff = Math.Abs(recWordLenght - result);
                    percent = Convert.ToInt32(((double)100) * (Convert.ToDouble(diff) / Convert.ToDouble(recWordLenght)));
                    if (percent >= MinPoints)
                    {
                        matchedPercent.Add(percent);
                        matchedIndexes.Add(i);
                    }
                }


            }
            // Example: percents [90, 70, 85] for indexes [0, 2, 5] become [70, 85, 90] and [2, 5,
            // 0]. Array.Sort is not stable, so the order of equal percentages is unspecified.
            int[] selectedWordIndexes= matchedIndexes.ToArray();
            int[] percentsToSort = matchedPercent.ToArray();
            Array.Sort(percentsToSort, selectedWordIndexes);
            Array.Sort(percentsToSort);
            percentages = percentsToSort;
            return selectedWordIndexes;
         }
        /// <summary>
        /// Plain Levenshtein without stripping. Only Word is uppercased, so candidates should be
        /// uppercase. Indexes scoring strictly above MinPoints come back ordered by ascending
        /// percentage, best last. index receives the position of the smallest distance below 101,
        /// or 0.
        /// </summary>
        public int[] RunLevenshteinForSortedMatches(string Word, string[] possibleWords, int MinPoints, out int index)
        {
            string recogWord = Word.ToUpper();
            List<int> matchedPercent = new List<int>();
            List<int> matchedIndexes = new List<int>();
            
            int result = -1;
            // Despite its name, this holds a distance. Starting at 101 means only distances up to
            // 100 can set index.
            int tmpPercent = 101;
            index = 0;
            int matchedPoints = 0;
            if (recogWord == "")
            {
                return null;
            }

            for (int i = 0; i < possibleWords.Length; i++)
            {
                int tmpResult = LevenstheinFunctions.VectorLevenshtein(recogWord, possibleWords[i]);
                if (tmpResult < tmpPercent)
                {
                    tmpPercent = tmpResult;
                    index = i;
                }
                if (tmpResult > -1)
                {
                    result = tmpResult;
                    // The percentage is relative to the original Word length, and a distance
                    // larger than the word gives a negative value.
                    matchedPoints = Convert.ToInt32(((double)100) * (Convert.ToDouble(Word.Length-result) / Convert.ToDouble(Word.Length)));
                    if (matchedPoints > MinPoints)
                    {
                        matchedPercent.Add(matchedPoints);
                        matchedIndexes.Add(i);
                    }
                }
            }
            int[] selectedWordIndexes = matchedIndexes.ToArray();

            // Only selectedWordIndexes is kept after the sort. The sorted copy of the percentages
            // is discarded.
            Array.Sort(matchedPercent.ToArray(), selectedWordIndexes);
        
            return selectedWordIndexes;
        }


        /// <summary>
        /// Like RunGeneralFuzzyForFirstMatch but with justLevenshtein true, so no containment or
        /// house-number shortcuts apply. The first candidate strictly above minPercent wins. It
        /// returns null for empty input and "" when nothing qualifies.
        /// </summary>
        public string RunLevenstheinForFirstMatch(string wordToCheck, string[] possibleWords, int minPercent, FieldType fieldType, out int matchedPercent)
        {
            string recogWord = Regex.Replace(wordToCheck, replacement, "").ToUpper();
            matchedPercent = 0;
            if (recogWord == "")
            {
                return null;
            }
            int recWordLenght = recogWord.Length;
            for (int i = 0; i < possibleWords.Length; i++)
            {
                int result = -1;
                if (fieldType == FieldType.Company)
                {
                    if (recogWord.Length - possibleWords[i].Length < 10 && possibleWords[i].Length - recogWord.Length < 10)
                    {
                        result = GetCharDistanceForCompany(recogWord, possibleWords[i], true, null, out recWordLenght);
                    }
                }
                else if (fieldType == FieldType.Street)
                {
                    result = GetCharDistanceForStreet(recogWord, possibleWords[i], true);
                }
                else if (fieldType == FieldType.City)
                {
                    result = GetCharDistanceForCity(recogWord, possibleWords[i], true);
                }
                else
                {
                    result = GetCharDistanceForCustom(recogWord, possibleWords[i], true, true);
                }
                // result is reset to -1 for each candidate, so a company candidate skipped for its
                // length is not scored.
                if (result > -1 && recWordLenght > 0)
                {
                    int tmpPercent = Convert.ToInt32((double)100 * (Convert.ToDouble(recWordLenght - result) / Convert.ToDouble(recWordLenght)));
                    if (tmpPercent > minPercent)
                    {
                        matchedPercent = tmpPercent;
                        return possibleWords[i];
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Finds the candidate with the smallest case-insensitive distance; on ties the earliest
        /// wins. It returns the candidate's original spelling if its percentage is strictly above
        /// minPercent, otherwise "" with selectedWordIndex -1.
        /// </summary>
        public string RunLevenshteinForBestMatch(string wordToCheck, string[] possibleWords, int minPercent, out int selectedWordIndex)
        {
            selectedWordIndex = -1;
            if (string.IsNullOrWhiteSpace(wordToCheck))
            {
                return string.Empty;
            }
            wordToCheck = wordToCheck.ToUpper();
            string foundWord = string.Empty;
            int minLevensteinResult = int.MaxValue;
            // The scan stops at the first exact match, since no later candidate can do better.
            for (int i = 0; i < possibleWords.Length; i++)
            {
                string possibleWord = possibleWords[i];
                int tmpResult = LevenstheinFunctions.VectorLevenshtein(wordToCheck, possibleWord.ToUpper());
                if (tmpResult < minLevensteinResult)
                {
                    minLevensteinResult = tmpResult;
                    foundWord = possibleWord;
                    selectedWordIndex = i;
                    if (tmpResult == 0)
                    {
                        break;
                    }
                }
            }

            // A distance of 1 on a 6-letter word gives round(100*5/6) = 83.
            if (selectedWordIndex >= 0 && minLevensteinResult >= 0 && minLevensteinResult <= wordToCheck.Length)
            {
                int tmpPercent = Convert.ToInt32((double)100 * (Convert.ToDouble(wordToCheck.Length - minLevensteinResult) / Convert.ToDouble(wordToCheck.Length)));
                if (tmpPercent > minPercent)
                {
                    return foundWord;
                }
            }
            selectedWordIndex = -1;
            return string.Empty;
        }

        /// <summary>
        /// Percentage quote for company names with optional city removal. It returns 0 for blank
        /// input or when the quote does not exceed minPercent, and 100 for identical strings.
        /// </summary>
        public int GetMatchingQuoteForCompany(string referenceWord, string wordFromRecognition, int minPercent, string city)
        {
            if (string.IsNullOrWhiteSpace(wordFromRecognition) || string.IsNullOrWhiteSpace(referenceWord))
            {
                return 0;
            }

            if (wordFromRecognition == referenceWord)
            {
                return 100;
            }

            // Stripping and uppercasing happen here because GetCharDistanceForCompany uses the
            // recognition word as passed.
            string word = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            int wordLength;
            int result = GetCharDistanceForCompany(referenceWord, word, false, city, out wordLength);
            if (result == -1)
            {
                return 0;
            }
            if (wordLength == 0)
            {
                return 0;
            }
            // wordLength 12 and distance 2 give round(100*10/12) = 83.
            int diff = Math.Abs(wordLength - result);

            int percent = Convert.ToInt32((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(wordLength)));
            if (percent > minPercent)
            {
                return percent;
            }
            return 0;
        }

        /// <summary>
        /// Percentage quote with strategy chosen by field type. Unlike the company quote, a result
        /// equal to minPercent is accepted. It returns 100 for equal strings or a distance of 0.
        /// </summary>
        public int GetMatchingQuoteForWordsGeneral(string referenceWord, string wordFromRecognition, int minPercent, FieldType fieldType)
        {
            if (string.IsNullOrEmpty(wordFromRecognition) || string.IsNullOrEmpty(referenceWord))
            {
                return 0;
            }
            if (wordFromRecognition == referenceWord)
            {
                return 100;
            }
            // Denominator for non-company fields. It uses raw lengths, so stripped punctuation
            // still counts.
            int maxLength = Math.Max(wordFromRecognition.Length, referenceWord.Length);
            string word = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            int result;
            switch (fieldType)
            {
                case FieldType.Company:
                    result = GetCharDistanceForCompany(referenceWord, word, false, null, out maxLength);
                    break;
                case FieldType.Street:
                    result = GetCharDistanceForStreet(referenceWord, word, false);
                    break;
                case FieldType.City:
                    result = GetCharDistanceForCity(referenceWord, word, false);
                    break;
                // Bank account numbers use the defaults, justLevenshtein true, so no containment
                // shortcut applies to digit strings.
                case FieldType.BankAccountNo:
                    result = GetCharDistanceForCustom(referenceWord, word);
                    break;
                case FieldType.Custom:
                    result = GetCharDistanceForCustom(referenceWord, word, false);
                    break;
                default:
                    result = GetCharDistanceForCustom(referenceWord, word, false);
                    break;
            }
            if (result == -1)
            {
                return 0;
            }
            if (maxLength == 0)
            {
                return 0;
            }
            if (result == 0)
            {
                return 100;
            }
            // Rejects distances longer than the word, including the int.MaxValue street result,
            // before any percentage is computed.
            if (result > maxLength)
            {
                return 0;
            }

            int diff = Math.Abs(maxLength - result);
            if (diff > 0)
            {
                // Conversion errors are logged with the values involved and give 0 instead of
                // propagating.
                try
                {
                    int percent = Convert.ToInt32((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(maxLength)));
                    if (percent >= minPercent)
                    {
                        return percent;
                    }
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("{0} Correct:{1} Length:{2}", ex.Message, diff, maxLength);
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Case-sensitive percentage test. The distance uses default settings, and the percentage
        /// is relative to the raw length of wordFromRecognition with punctuation, accepting values
        /// equal to minPercent. For "Müller" vs "Muller" a distance of 1 on 6 characters gives 83.
        /// </summary>
        public bool AreWordsEqualByLevenshteinWithCase(string referenceWord, string wordFromRecognition, int minPercent)
        {
            if (string.IsNullOrEmpty(wordFromRecognition) || string.IsNullOrEmpty(referenceWord))
            {
                return false;
            }
            if (wordFromRecognition == referenceWord)
            {
                return true;
            }
            // Only the recognition side is stripped, matching what
            // GetCharDistanceForCustomWithCase does internally.
            string xWord = Regex.Replace(wordFromRecognition, replacement, "");

            int result = GetCharDistanceForCustomWithCase(referenceWord, xWord);
            if (result == -1)
            {
                return false;
            }
            if (wordFromRecognition.Length == 0 || result > wordFromRecognition.Length)
            {
                return false;
            }
            int correct = Math.Abs(wordFromRecognition.Length - result);
            int percent = Convert.ToInt32((double)100 * (Convert.ToDouble(correct) / Convert.ToDouble(wordFromRecognition.Length)));
            if (percent >= minPercent)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Percentage from a strict edit distance (justLevenshtein true) over the longer of the two
        /// lengths. It returns 100 only for identical inputs or a distance of 0, and 0 for empty
        /// input.
        /// </summary>
        public int GetPercentMatching(string referenceWord, string wordFromRecognition, FieldType fieldType = FieldType.Custom)
        {
            if (string.IsNullOrEmpty(wordFromRecognition) || string.IsNullOrEmpty(referenceWord))
            {
                return 0;
            }
            if (wordFromRecognition == referenceWord)
            {
                return 100;
            }
            string tmpWord = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            // Raw recognition length with punctuation, replaced by the pair length for companies.
            int maxLength = wordFromRecognition.Length;
            int result;
            if (fieldType == FieldType.Company)
            {
                result = GetCharDistanceForCompany(referenceWord, tmpWord, true, null, out maxLength);
            }
            else if (fieldType == FieldType.Street)
            {
                result = GetCharDistanceForStreet(referenceWord, tmpWord, true);
            }
            else if (fieldType == FieldType.City)
            {
                result = GetCharDistanceForCity(referenceWord, tmpWord, true);
            }
            else
            {
                result = GetCharDistanceForCustom(referenceWord, tmpWord, true);
            }
            if (result == -1)
            {
                return 0;
            }
            result = Math.Abs(result);
            // Takes the longer of the two lengths so that a short recognition word cannot inflate
            // the score.
            int maxResult = Math.Max(maxLength, referenceWord.Length);

            // Truncates instead of rounding, so a distance of 1 on 3 characters gives 66 here,
            // where the Convert.ToInt32 methods would give 67.
            return (int)(((1) - ((double)result / (double)maxResult)) * 100.0);
        }

        /// <summary>
        /// The arguments are passed in swapped positions. In the case-sensitive path the percentage
        /// is therefore relative to the length of referenceWord.
        /// </summary>
        public bool AreWordsEqualByLevenshtein(string referenceWord, string wordFromRecognition, int minPercent, bool ignoreCase = true)
        {
            if (ignoreCase)
            {
                return AreWordsEqualByLevenshteinWithoutCase(wordFromRecognition, referenceWord, minPercent, FieldType.Custom);
            }
            return AreWordsEqualByLevenshteinWithCase(wordFromRecognition, referenceWord, minPercent);
        }
        /// <summary>
        /// Case-insensitive test: both words are stripped and uppercased, and equality at any stage
        /// returns true. Otherwise the percentage must be strictly above minPercent. For the
        /// default field types, umlauts are replaced on both sides before the distance is computed.
        /// </summary>
        public bool AreWordsEqualByLevenshteinWithoutCase(string referenceWord, string wordFromRecognition, int minPercent, FieldType fieldType)
        {
            if (string.IsNullOrEmpty(wordFromRecognition) || string.IsNullOrEmpty(referenceWord))
            {
                return false;
            }
            if (wordFromRecognition == referenceWord)
            {
                return true;
            }
            string tmpWordFromRecognition = Regex.Replace(wordFromRecognition, replacement, "").ToUpper();
            string recogWord = Regex.Replace(referenceWord, replacement, "").ToUpper();
            if (tmpWordFromRecognition == recogWord)
            {
                return true;
            }
            int result;
            int maxLength = Math.Max(tmpWordFromRecognition.Length, recogWord.Length);
            if (fieldType == FieldType.Company)
            {
                result = GetCharDistanceForCompany(tmpWordFromRecognition, recogWord, true, null, out maxLength);
            }
            else if (fieldType == FieldType.Street)
            {
                result = GetCharDistanceForStreet(tmpWordFromRecognition, recogWord, true);
            }
            else if (fieldType == FieldType.City)
            {
                result = GetCharDistanceForCity(tmpWordFromRecognition, recogWord, true);
            }
            else
            {
                // Umlaut replacement applies only to the default path. The street helper does its
                // own, and the company and city helpers use their own rules.
                tmpWordFromRecognition = tmpWordFromRecognition.ReplaceUmlaut();
                recogWord = recogWord.ReplaceUmlaut();
                result = GetCharDistanceForCustom(tmpWordFromRecognition, recogWord);
            }
            if (result == -1)
            {
                return false;
            }
            if (maxLength == 0)
            {
                return false;
            }
            int diff = Math.Abs(maxLength - result);
            // A distance of 1 on 5 characters gives 80, which passes only when minPercent is below
            // 80.
            if (Convert.ToInt32((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(maxLength))) > minPercent)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Case-sensitive edit distance without stripping. An empty or null side yields the length
        /// of the other word.
        /// </summary>
        public int GetWordDistance(string word1, string word2)
        {
            if (string.IsNullOrEmpty(word1) && string.IsNullOrEmpty(word2))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(word1))
            {
                return word2.Length;
            }
            if (string.IsNullOrEmpty(word2))
            {
                return word1.Length;
            }

            return LevenstheinFunctions.VectorLevenshtein(word1, word2);
        }
        /// <summary>
        /// Scores wordToCheck against the shared words list: the percentage of the word left after
        /// the best distance found, or 0. words must be assigned, directly or through KeywordType,
        /// before calling, and its entries should be uppercase because only the input is
        /// uppercased.
        /// </summary>
        public long RunLevenshtein(string wordToCheck, int Index = 0)
        {
            if (wordToCheck.Length == 0)
            {
                return 0;
            }
            string word = wordToCheck.ToUpper();
            int result = -1;
            for (int i = 0; i < words.Length; i++)
            {
                int tmpResult = LevenstheinFunctions.VectorLevenshtein(word, words[i]);
                // Stops at an exact match, or at a distance below 2 for words longer than 3
                // characters. For "RECHNUNG" vs "RECHNUNC" the distance is 1 and the result is
                // round(100*7/8) = 88.
                if (tmpResult < 2 && word.Length > 3 || tmpResult == 0)
                {
                    result = tmpResult;
                    break;
                }
                // && binds tighter than ||, so the first value is always taken and later ones only
                // when they are smaller.
                if (tmpResult > -1 && tmpResult < result || result == -1)
                {
                    result = tmpResult;
                }
            }
            if (result == -1)
            {
                return 0;
            }
            // A best distance as long as the word leaves nothing matching, so it gives 0.
            if (result >= wordToCheck.Length)
            {
                return 0;
            }
            int diff = Math.Abs(wordToCheck.Length - result);
            return Convert.ToInt64((double)100 * (Convert.ToDouble(diff) / Convert.ToDouble(wordToCheck.Length)));
        }
        /// <summary>
        /// Setting a value copies the matching array reference into words. Any other value leaves
        /// words as it was.
        /// </summary>
        public KeywordType KeywordType
        {
            get
            {
                return keywordType;
            }
            set
            {
                keywordType = value;
                if (value == KeywordType.Safe)
                {
                    words = safeWords;
                }
                else if (value == KeywordType.Unsafe)
                {
                    words = unsafeWords;
                }
                else if (value == KeywordType.All)
                {
                    words = allWords;
                }
            }
        }
        /// <summary>
        /// Produces the variant pairs compared by GetCharDistanceForCompany. Index 1 gives the
        /// inputs unchanged, index 2 removes common company affixes, and index 3, only when a city
        /// pattern is given, removes a BÜRO word and the city and may swap two words. Any other
        /// index returns false, which ends the caller's loop.
        /// </summary>
        private bool BuildCompanyResult(string referenceWord, string wordFromRecognition, int index, string cityPattern, out string normalizedFromRec, out string normalizedReferenceWord)
        {
            normalizedFromRec = "";
            normalizedReferenceWord = "";
            if (index == 1)
            {
                normalizedFromRec = wordFromRecognition;
                normalizedReferenceWord = referenceWord;
                return true;
            }
            else if (index == 2)
            {
                // Removes car-dealer prefixes such as AUTOHAUS and AUTO. On the recognition side
                // the first alternative has no ^ anchor and can match anywhere.
                normalizedFromRec = Regex.Replace(wordFromRecognition, "AUTOH(AUS)? ?|(AU)?TOHAUS | AUTO |^AUTO ", "", RegexOptions.IgnoreCase).Trim();
                normalizedReferenceWord = Regex.Replace(referenceWord, "^AUTOH(AUS)? ?|(AU)?TOHAUS | AUTO |^AUTO ", "", RegexOptions.IgnoreCase).Trim();
                // Removes legal forms such as GMBH & CO KG, KG, AG, LTD, LIMITED, SAS, SARL, EG,
                // OHG, GBR and a trailing SA, case-insensitively.
                normalizedFromRec = Regex.Replace(normalizedFromRec, @"(GMBH(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|( )KG|( )AG|LTD\.?|LIMITED|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|E(\.)?G(\.)?$|O\.?H\.?G\.?|GBR| SA$)", "", RegexOptions.IgnoreCase).Trim();
                normalizedReferenceWord = Regex.Replace(normalizedReferenceWord, @"(GMBH(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|( )KG|( )AG|LTD\.?|LIMITED|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|E(\.)?G(\.)?$|O\.?H\.?G\.?|GBR| SA$)", "", RegexOptions.IgnoreCase).Trim();
                normalizedFromRec = Regex.Replace(normalizedFromRec, "^DEUTSCHE ", "", RegexOptions.IgnoreCase);
                normalizedReferenceWord = Regex.Replace(normalizedReferenceWord, "^DEUTSCHE ", "", RegexOptions.IgnoreCase);
                // Drops a leading single word ending in BÜRO, BURO or BUERO, so "INGENIEURBUERO
                // MEIER" becomes "MEIER".
                normalizedFromRec = Regex.Replace(normalizedFromRec, "^[A-Z]{1,19}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
                normalizedReferenceWord = Regex.Replace(normalizedReferenceWord, "^[A-Z]{1,19}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
                if (!string.IsNullOrWhiteSpace(cityPattern))
                {
                    // Umlauts and ß are replaced before the city is removed, matching how the city
                    // pattern itself was normalized.
                    normalizedFromRec = Regex.Replace(normalizedFromRec.ReplaceUmlaut().Replace("ß", "SS"), cityPattern, "", RegexOptions.IgnoreCase);
                    normalizedReferenceWord = Regex.Replace(normalizedReferenceWord.ReplaceUmlaut().Replace("ß", "SS"), cityPattern, "", RegexOptions.IgnoreCase);
                }
                // Removes a leading "Dipl" or "Dr" followed by at most one character and "Ing".
                normalizedFromRec = Regex.Replace(normalizedFromRec, "^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();
                normalizedReferenceWord = Regex.Replace(normalizedReferenceWord, "^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();

                // Variants shorter than 3 characters are blanked so the caller skips them instead
                // of scoring them as prefixes.
                if (normalizedReferenceWord.Length < 3 || normalizedFromRec.Length < 3)
                {
                    normalizedFromRec = "";
                    normalizedReferenceWord = "";
                }
                return true;
            }
            else if (index == 3)
            {
                if (!string.IsNullOrWhiteSpace(cityPattern))
                {
                    // Removes a space-delimited word ending in BÜRO, BURO or BUERO from inside the
                    // name.
                    normalizedFromRec = Regex.Replace(wordFromRecognition, @" [A-Z-ÜÖÄ]{1,25}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
                    normalizedReferenceWord = Regex.Replace(referenceWord, @" [A-Z-ÜÖÄ]{1,25}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
                    if (!string.IsNullOrWhiteSpace(cityPattern))
                    {
                        normalizedFromRec = Regex.Replace(normalizedFromRec.ReplaceUmlaut().Replace("ß", "SS"), cityPattern, "", RegexOptions.IgnoreCase);
                        normalizedReferenceWord = Regex.Replace(normalizedReferenceWord.ReplaceUmlaut().Replace("ß", "SS"), cityPattern, "", RegexOptions.IgnoreCase);
                    }
                    normalizedFromRec = Regex.Replace(normalizedFromRec, "^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();
                    normalizedReferenceWord = Regex.Replace(normalizedReferenceWord, "^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();

                    // For exactly two words the recognition side is reversed, so "NORD TECHNIK"
                    // becomes "TECHNIK NORD". The reference side is then reset to the
                    // umlaut-replaced original input, which undoes the removals above.
                    string[] tmpFromRec = normalizedFromRec.Split(' ');
                    if (tmpFromRec != null && tmpFromRec.Length == 2)
                    {
                        normalizedFromRec = (tmpFromRec[1] + " " + tmpFromRec[0]).ReplaceUmlaut();
                        normalizedReferenceWord = referenceWord.ReplaceUmlaut();
                    }
                    return true;

                }
            }
            // Also reached for index 3 without a city pattern, so the caller stops after two
            // variants.
            return false;

        }
        private bool BuildCityResult(string input, string input2, int index, out string newString)
        {
            if (index == 1)
            {
                newString = input;
                return true;
            }
            else if (index == 2 && input2.IndexOf('-') > -1)
            {
                // The second variant is the text before the first hyphen, taken from the string
                // that kept its hyphens.
                newString = input2.Substring(0, input2.IndexOf('-'));
                return true;
            }
            newString = "";
            return false;
        }


    /// <summary>
    /// Shared logger; only the error path in GetMatchingQuoteForWordsGeneral writes to it.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof (FuzzySearch));
    }

}
