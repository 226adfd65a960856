/*
 * Compares two strings from the front or from the back. GetFirstDifferenceIndex gives the first
 * differing index, or -1 when the strings are equal. GetLastDifferenceIndex reverses both and
 * returns how many trailing characters match, or 0 when they are equal. GetIndexByLastDifference
 * turns that count into a position in newWord. On null input the first two log the exception and
 * return -1.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// StringDiffCheck will fully test beginning of both words to find out where they stop to be the same
    /// </summary>
    public class StringDiffCheck
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StringDiffCheck));

        public static int GetFirstDifferenceIndex(String oldWord, String newWord)
        {
            try
            {
                int  index = 0;
                int  length = Math.Min(oldWord.Length, newWord.Length);

                while (index < length && oldWord[index] == newWord[index])
                    index++;

                // Reaching the end of the shorter string means equality only when the lengths
                // match, so "ab" against "abc" returns 2, and "abc" against "abd" also returns 2.
                if (index == length && oldWord.Length == newWord.Length)
                    return -1;
                else
                    return index;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return -1;
            }
        }

        public static int GetLastDifferenceIndex(String oldWord, String newWord)
        {
            try
            {
                // Equal strings give 0 here, unlike the -1 from GetFirstDifferenceIndex.
                if (oldWord == newWord)
                    return 0;

                //simply mirror the words
                oldWord = new string(oldWord.Reverse().ToArray());
                newWord = new string(newWord.Reverse().ToArray());

                int  index = GetFirstDifferenceIndex(oldWord, newWord);

                return index;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return -1;
            }
        }


        public static int GetIndexByLastDifference(String oldWord, String newWord)
        {
            try
            {
                int  index = GetLastDifferenceIndex(oldWord, newWord);
                // For oldWord "xbc" and newWord "aybc", two trailing characters match, so the
                // result is 4 - 2 = 2, the index just after the last differing character in
                // newWord.
                return newWord.Length - index;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return -1;
            }
        }

    }
}
