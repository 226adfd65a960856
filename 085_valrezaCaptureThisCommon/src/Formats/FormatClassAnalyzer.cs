/*
 * Turns format descriptions into FormatClass lists in two ways. The string overload parses
 * bracketed groups such as [0-9] and collects all leftover text into one custom class. The
 * char-list overload finds runs of consecutive letters or digits in the given characters and turns
 * the remaining characters into one custom class. Parsing errors raise ArgumentException, which
 * the string overload logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Formats
{
    public static class FormatClassAnalyzer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FormatClassAnalyzer));

        /// <summary>
        /// Returns an empty list for null or empty input. Otherwise the result holds one class per
        /// valid bracket group in order of appearance, followed by exactly one Custom class for
        /// whatever text remains once the groups are removed.
        /// </summary>
        public static List<FormatClass> GetFormatClasses(string input)
        {
            var retVal = new List<FormatClass>();

            if(!string.IsNullOrEmpty(input))
            {
                try
                {
                    int indexBegin = input.IndexOf('[');

                    while(indexBegin >= 0)
                    {
                        // A bracket preceded by a backslash is treated as literal and skipped, so
                        // the search continues after it. The backslash and the bracket both stay
                        // in the remaining text.
                        if (indexBegin > 0 && input[indexBegin - 1] == '\\')
                        {
                            indexBegin = input.IndexOf('[', indexBegin + 1);
                            continue;
                        }

                        int indexEnd = input.IndexOf(']', indexBegin + 1);
                        if(indexEnd < 0)
                            throw new ArgumentException("Gruppe unvollständig definiert");

                        string group = input.Substring(indexBegin + 1, indexEnd - indexBegin - 1);
                        var newFormatClass = CreateFromatClassFromGroup(group);
                        if(newFormatClass != null)
                            retVal.Add(newFormatClass);

                        // Removes the whole group including both brackets and then searches again
                        // from the start. Escaped brackets before it are met again and skipped
                        // again by the check above.
                        input = input.Remove(indexBegin, indexEnd - indexBegin + 1);

                        indexBegin = input.IndexOf('[');
                    }

                    {
                        // Added even when nothing is left. For example, "AB[0-9]X" yields a
                        // Numbers class and then a Custom class with FormatString "ABX" and the
                        // characters A, B, X, while "[0-9]" alone yields a Custom class with an
                        // empty FormatString.
                        var newFormatClass = new FormatClass
                        {
                            Class = FormatClass.FormatClassEnum.Custom,
                            DisplayName = "Benutzerdefiniert",
                            FormatString = input,
                        };

                        newFormatClass.RelatedCharacters.AddRange(input.ToCharArray());

                        retVal.Add(newFormatClass);
                    }
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error parsing special format input. Input string \"{0}\"{1}Error message: {2}{1}Stack trace: {3}", input, Environment.NewLine, e.Message, e.StackTrace);
                    throw;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Splits a set of characters into full or partial ranges of A–Z, a–z and 0–9, then adds
        /// one Custom class for every character not covered by those ranges.
        /// </summary>
        public static List<FormatClass> GetFormatClasses(List<char> input)
        {
            var retVal = new List<FormatClass>();

            var capitalLetters = Enumerable.Range((int)'A', 26).Select(v => (char) v).OrderBy(v => v).ToList();
            var nonCapitalLetters = Enumerable.Range((int)'a', 26).Select(v => (char) v ).OrderBy(v => v).ToList();
            var numbers = Enumerable.Range((int)'0', 10).Select(v => (char) v ).OrderBy(v => v).ToList();

            retVal.AddRange(BuildGroupFormats(input, capitalLetters, FormatClass.FormatClassEnum.CapitalLetters));
            retVal.AddRange(BuildGroupFormats(input, nonCapitalLetters, FormatClass.FormatClassEnum.NonCapitalLetters));
            retVal.AddRange(BuildGroupFormats(input, numbers, FormatClass.FormatClassEnum.Numbers));

            var allFormatClasses = retVal.Select(v => v.RelatedCharacters).Combine().OrderBy(v => v).ToList();
            // Except yields each leftover character once, so duplicates in the input appear only
            // once in the Custom class. For example, input A, B, C, X gives the range [A-C] plus a
            // Custom class holding X.
            var allNotContainedClasses = input.Except(allFormatClasses).ToList();
            if (allNotContainedClasses.Any())
            {
                retVal.Add(new FormatClass
                {
                    DisplayName = "Benutzerdefiniert",
                    FormatString = string.Concat(allNotContainedClasses),
                    RelatedCharacters = allNotContainedClasses,
                    Class = FormatClass.FormatClassEnum.Custom
                });
            }

            return retVal;
        }

        /// <summary>
        /// Walks compareChars in ascending order and tracks the current run of characters that
        /// occur in input. A run is emitted only when it has at least two characters, so a single
        /// isolated character such as X without Y is dropped here and ends up in the caller's
        /// Custom class. A run covering the whole compare set gets completeClass, and any other run
        /// gets Custom. No DisplayName is set.
        /// </summary>
        private static IEnumerable<FormatClass> BuildGroupFormats(List<char> input, List<char> compareChars, FormatClass.FormatClassEnum completeClass)
        {
            var retVal = new List<FormatClass>();

            char? rangeStart = null;
            char? rangeEnd = null;

            foreach (char c in compareChars)
            {
                if (input.Contains(c))
                {
                    if (!rangeStart.HasValue)
                        rangeStart = c;
                    else
                        rangeEnd = c;                    
                }
                else
                {
                    if (rangeStart.HasValue && rangeEnd.HasValue)
                        retVal.Add(new FormatClass
                        {
                            FormatString = "[" + rangeStart.Value + "-" + rangeEnd.Value + "]",
                            RelatedCharacters = Enumerable.Range(rangeStart.Value, rangeEnd.Value-rangeStart.Value+1).Select(v => (char) v).ToList(),
                            Class = rangeStart == compareChars[0] && rangeEnd == compareChars.Last() ? completeClass : FormatClass.FormatClassEnum.Custom
                        });

                    rangeStart = null;
                    rangeEnd = null;
                }
            }

            // Closes a run that reaches the end of compareChars, such as one ending at Z, since no
            // missing character follows it to trigger the branch above.
            if (rangeStart.HasValue && rangeEnd.HasValue)
                retVal.Add(new FormatClass
                {
                    FormatString = "[" + rangeStart.Value +"-" + rangeEnd.Value + "]",
                    RelatedCharacters = Enumerable.Range(rangeStart.Value, rangeEnd.Value - rangeStart.Value + 1).Select(v => (char)v).ToList(),
                    Class = rangeStart == compareChars[0] && rangeEnd == compareChars.Last() ? completeClass : FormatClass.FormatClassEnum.Custom
                });

            return retVal;
        }

        /// <summary>
        /// Parses the text between one pair of brackets. A group without a hyphen becomes a Custom
        /// class listing its characters as given, with DisplayName set to the group and no
        /// FormatString. A group whose characters around the hyphen are neither letters nor digits
        /// returns null, and the caller skips it.
        /// </summary>
        private static FormatClass CreateFromatClassFromGroup(string group)
        {
            FormatClass retVal = null;

            if(string.IsNullOrWhiteSpace(group))
                throw new ArgumentException("Es dürfen keine leeren Gruppen definiert werden");

            int indexHyphen = group.IndexOf('-');

            if (indexHyphen < 0)
            {
                retVal = new FormatClass
                {
                    Class = FormatClass.FormatClassEnum.Custom,
                    DisplayName = group
                };
                retVal.RelatedCharacters.AddRange(group.ToCharArray());
                return retVal;
            }

            // Allows exactly one hyphen and not at the start, since the start character must sit
            // before it.
            if (group.IndexOf('-', indexHyphen + 1) > 0 || indexHyphen == 0)
                throw new ArgumentException("Falsche Gruppensyntax");

            // Only the characters right next to the hyphen define the range. For example, "ab-d"
            // covers b, c and d.
            char character1 = group[indexHyphen - 1];
            char character2 = group[indexHyphen + 1];

            if (Char.IsLetter(character1))
            {
                if (!Char.IsLetter(character2))
                    throw new ArgumentException("Die Gruppe muss mit einem Buchstaben enden");

                if (Char.IsUpper(character1) && !Char.IsUpper(character2) || !Char.IsUpper(character1) && Char.IsUpper(character2))
                    throw new ArgumentException("Innerhalb einer Gruppe sind nur Klein- ODER Großbuchstaben erlaubt");

                // The count is character2 - character1 + 1. For example, "c-f" gives four
                // characters c, d, e, f. A descending range makes the count negative, and
                // Enumerable.Range then throws.
                var relatedCharacters = Enumerable.Range(character1, character2-character1+1).Select(v => (char)v).ToList();
                retVal = new FormatClass()
                {
                    RelatedCharacters = relatedCharacters,
                    FormatString = "[" + group + "]"
                };
                
                if(relatedCharacters.All(Char.IsLower))
                {
                    retVal.DisplayName = "Kleinbuchstaben von " + character1 + " bis " + character2;

                    if (character1 == 'a' && character2 == 'z')
                        retVal.Class = FormatClass.FormatClassEnum.NonCapitalLetters;
                    else
                        retVal.Class = FormatClass.FormatClassEnum.Custom;
                }

                // Runs after the lowercase branch. Because mixed case was rejected above, only one
                // of the two blocks matches a given range. Only the exact ranges a-z and A-Z get
                // the complete letter class.
                if (relatedCharacters.All(v => !Char.IsLower(v)))
                {
                    retVal.DisplayName = "Großbuchstaben von " + character1 + " bis " + character2;

                    if (character1 == 'A' && character2 == 'Z')
                        retVal.Class = FormatClass.FormatClassEnum.CapitalLetters;
                    else
                        retVal.Class = FormatClass.FormatClassEnum.Custom;
                }
            }

            // Digit ranges follow the same rules as letters. Only exactly 0-9 gives the Numbers
            // class, and a range such as 1-5 becomes Custom.
            if (Char.IsDigit(character1))
            {
                if (!Char.IsDigit(character2))
                    throw new ArgumentException("Wrong group syntax", "group");

                var relatedCharacters = Enumerable.Range(character1, character2-character1+1).Select(v => (char) v).ToList();
                retVal = new FormatClass()
                {
                    RelatedCharacters = relatedCharacters,
                    FormatString = "[" + group + "]",
                    DisplayName = "Zahlen von " + character1 + " bis " + character2
                };

                if (character1 == '0' && character2 == '9')
                    retVal.Class = FormatClass.FormatClassEnum.Numbers;
                else
                    retVal.Class = FormatClass.FormatClassEnum.Custom;
            }

            return retVal;
        }
    }
}
