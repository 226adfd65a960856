/*
 * Compares two texts line by line without regard to order. Lines are split, optionally trimmed by
 * LineComparerConfig, and then matched one-to-one so that duplicates count separately. If that
 * matching throws, a sorted positional comparison is used instead. Whichever ran, CompareLines
 * finally recomputes DifferentCount as the longer line count minus the matched count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.DiffCheck.Common
{
    public class LineComparer
    {
        private readonly LineComparerConfig _lineComparerConfig;
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineComparer));
        private static int _timeOutInSeconds;

        public LineComparer(LineComparerConfig lineComparerConfig = null)
        {
            _lineComparerConfig = lineComparerConfig;
        }


        /// <summary>
        /// Splitting on both '\r' and '\n' with RemoveEmptyEntries keeps CRLF from producing empty
        /// lines, but it also drops blank lines from the count entirely.
        /// </summary>
        public DiffReport CompareLines(string dataA, string dataB)
        {
            var splitOptions = StringSplitOptions.RemoveEmptyEntries;
            char[] linesSeparators = {'\r', '\n'};
            return CompareLines(dataA.Split(linesSeparators, splitOptions), dataB.Split(linesSeparators, splitOptions));
        }

        public DiffReport CompareLines(string[] dataA, string[] dataB)
        {
            _timeOutInSeconds = 5;
            if (_lineComparerConfig != null)
            {
                if (_lineComparerConfig.SkipHeadline)
                {
                    // Skip creates new arrays, so later in-place steps then leave the caller's
                    // arrays untouched. Without SkipHeadline, Normalize and the sort fallback
                    // modify the passed arrays directly.
                    dataA = dataA.Skip(1).ToArray();
                    dataB = dataB.Skip(1).ToArray();
                }

                _timeOutInSeconds = 30;
                if (_lineComparerConfig.IgnoreSpecialChars)
                {
                    dataA = Normalize(dataA);
                    dataB = Normalize(dataB);
                }
            }

            var sw = new Stopwatch();
            sw.Start();
            var diffReport = new DiffReport();
            if (_lineComparerConfig != null && _lineComparerConfig.DiffCheckType == DiffCheckType.CompareAndShow)
            {
                diffReport.ReferenceValue = String.Join(Environment.NewLine, dataA);
                diffReport.CurrentValue = String.Join(Environment.NewLine, dataB);
            }
            if (!CompareByAnyMatchV2(dataA, dataB, diffReport))
            {
                CompareByEqualSort(dataA, dataB, sw, diffReport);
            }
            // For example, with 10 lines in A, 8 in B and 7 matched, DifferentCount becomes 3. The
            // value set by the matcher is replaced, and only a differing nonzero value is written
            // to the console.
            var maxCount = Math.Max(dataA.Length, dataB.Length);
            var differentCount = maxCount - diffReport.EqualCount;
            if (diffReport.DifferentCount > 0 && diffReport.DifferentCount != differentCount)
                Console.WriteLine("Set DifferentCount from {0} to {1}", diffReport.DifferentCount, differentCount);

            diffReport.DifferentCount = differentCount;

            sw.Stop();
            _log.DebugFormat("Compare take {0}ms", sw.ElapsedMilliseconds);

            return diffReport;
        }

        /// <summary>
        /// Both arrays are sorted in place and then compared position by position. One extra or
        /// missing line early in the order shifts every later pair and lowers the count.
        /// </summary>
        private bool CompareByEqualSort(string[] dataA, string[] dataB, Stopwatch sw, DiffReport diffReport)
        {
            try
            {
                Array.Sort(dataA);
                Array.Sort(dataB);
                diffReport.EqualCount = 0;
                // Only indexes present in both arrays are compared. The surplus of the longer
                // array is counted later, in CompareLines.
                var maxCount = Math.Min(dataA.Length, dataB.Length);
                for (var i = 0; i < maxCount; i++)
                {
                    var lineA = dataA[i];
                    var lineB = dataB[i];
                    if (AreEqual(lineA, lineB))
                    {
                        diffReport.EqualCount++;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        private static bool AreEqual(string lineA, string lineB)
        {
            var a = lineA;
            var b = lineB;
            var equal = String.Equals(a, b);
            return equal;
        }

        /// <summary>
        /// Removes only '!', spaces and tabs, so "a b!" becomes "ab". Other punctuation is kept.
        /// </summary>
        private static string Normalize(string text)
        {
            var result = text.Replace("!", "").Replace(" ", "").Replace("\t", "");
            return result;
        }

        /// <summary>
        /// Writes the normalized lines back into the array it was given and returns that same
        /// array.
        /// </summary>
        private string[] Normalize(string[] dataA)
        {
            for (int i = 0; i < dataA.Length; i++)
            {
                var line = dataA[i];
                var normalized = Normalize(line);
                if (line != normalized)
                {
                    dataA[i] = normalized;
                }
            }
            return dataA;
        }

        /// <summary>
        /// Each line of the shorter array removes one occurrence of itself from a copy of the
        /// longer one. This counts duplicates one-to-one, and each Remove is a linear scan. When
        /// both have the same length, dataB is treated as the shorter one. Example: A=[x,x,y],
        /// B=[x,z]: x matches (EqualCount 1), z does not (1 unmatched), and [x,y] remain, so
        /// DifferentCount is max(1,2)=2.
        /// </summary>
        private static bool CompareByAnyMatchV2(string[] dataA, string[] dataB, DiffReport diffReport)
        {
            try
            {
                diffReport.EqualCount = 0;
                string[] smallArray;
                List<string> bigList;
                if (dataA.Length < dataB.Length)
                {
                    smallArray = dataA;
                    bigList = dataB.ToList();
                }
                else
                {
                    smallArray = dataB;
                    bigList = dataA.ToList();
                }
                var inequalityImpossibleCount = 0;
                for (int i = 0; i < smallArray.Length; i++)
                {
                    var item = smallArray[i];
                    var remove = bigList.Remove(item); //remove: true if item was successfully removed; otherwise, false. This method also returns false if item was not found in the List<T>.
                    if (remove) //  item found
                    {
                        diffReport.EqualCount++;
                    }
                    else
                    {
                        inequalityImpossibleCount++;
                    }
                }
                diffReport.DifferentCount = Math.Max(inequalityImpossibleCount, bigList.Count());
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        [Obsolete("Duplikate werden zusammengefasst")]
        private static bool CompareByIntersectMatch(string[] dataA, string[] dataB, Stopwatch sw, DiffReport diffReport)
        {
            try
            {
                var armature = dataA.Intersect(dataB);
                diffReport.EqualCount = armature.Count();
                if (diffReport.EqualCount > 0 && diffReport.EqualCount < 10)
                {
                    Console.WriteLine("Equality: {0}{1}", Environment.NewLine, string.Join(Environment.NewLine, armature));
                }

                var difference = NonIntersect(dataA, dataB);
                diffReport.DifferentCount = difference.Count();
                if (diffReport.DifferentCount > 0 && diffReport.DifferentCount < 10)
                {
                    Console.WriteLine("Difference: {0}{1}", Environment.NewLine, string.Join(Environment.NewLine, difference));
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        private static IEnumerable<string> NonIntersect(IEnumerable<string> array1, IEnumerable<string> array2) //https://stackoverflow.com/questions/5880806/non-intersection-of-two-lists-using-c-sharp-linq
        {
            var nonIntersect = array1.Except(array2).Union(array2.Except(array1));
            return nonIntersect;
        }

        private static bool CompareByAnyMatch(string[] dataA, string[] dataB, Stopwatch sw, DiffReport diffReport)
        {
            bool breakByTimeout;
            var resultAb = GetEqualLineCount(dataA, dataB, sw, out breakByTimeout);
            var resultBa = GetEqualLineCount(dataB, dataA, sw, out breakByTimeout);
            diffReport.EqualCount = Math.Max(resultAb, resultBa);
            if (breakByTimeout)
                return false;
            return true;
        }

        private static int GetEqualLineCount(string[] dataA, string[] dataB, Stopwatch sw, out bool breakByTimeout)
        {
            breakByTimeout = false;
            int equalCount = 0;
            for (int i = 0; i < dataA.Length; i++)
            {
                var lineA = dataA[i];
                if (sw.Elapsed.TotalSeconds > _timeOutInSeconds)
                {
                    Console.WriteLine("Break after {0} Minutes", sw.Elapsed.TotalMinutes);
                    breakByTimeout = true;
                    break;
                }
                var any = dataB.Any(x => x == lineA);
                if (any)
                {
                    equalCount++;
                }
            }
            return equalCount;
        }
    }
}
