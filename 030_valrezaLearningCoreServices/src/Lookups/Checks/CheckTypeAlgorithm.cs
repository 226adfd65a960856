/*
 * Matches one input value against the check values of many lookup rule conditions, under the
 * single search strategy chosen by CheckType. Conditions are registered with Add; Initialze then
 * converts each condition's values into entries of AllWords, records in the parallel WordIndices
 * which condition each entry came from, and sorts both arrays together. Check converts the input
 * and runs the chosen search, which yields condition indices. It reduces these to distinct
 * indices, drops ContainsNot and NotInSelection conditions vetoed by their stored values, and
 * returns the remaining condition results. GetMatchedValueFromCondition returns the matched
 * entries instead, and the comparison delegates are set from outside, as DateTimeCheck does in its
 * Init.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public abstract partial class CheckTypeAlgorithm<T> : ICheckTypeAlgorithm<T>
    {
        private static readonly ILog LogInstance = LogManager.GetLogger(typeof(CheckTypeAlgorithm<T>));

        /// <summary>
        /// Chooses the search strategy in Check; Initialze instead branches on each condition's own
        /// RuleCondition.CheckType.
        /// </summary>
        public CheckType CheckType { get; set; }

        /// <summary>
        /// Turns condition text, or string input, into T; the flag says whether special characters
        /// may be removed, and it is false for regex patterns.
        /// </summary>
        public Func<string,bool, T> Convert { get; set; }

        /// <summary>
        /// Used only by SearchEqual on the sorted AllWords; it must return a matching position, or
        /// a negative number when there is none, as Array.BinarySearch does.
        /// </summary>
        public Func<T[], T, int> SearchAndGetMatchingIndex { get; set; }

        /// <summary>
        /// Contains, StartsWith and EndsWith are called as (input, entry), and a condition is
        /// reported when any one of its entries passes.
        /// </summary>
        public Func<T, T, bool> Contains { get; set; }

        /// <summary>
        /// Called as (input, entry) through SearchIndexOfAllWords, so a condition's entries after
        /// its first failing entry in sorted order are no longer tested.
        /// </summary>
        public Func<T, T, bool> ContainsNot { get; set; }

        /// <summary>
        /// Keyed by RuleCondition.Id and holding that condition's converted values as text; filled
        /// by Initialze and read by CheckForContainsNot to veto a match.
        /// </summary>
        private readonly Dictionary<int, List<string>> _checkValuesForContainsNot=new Dictionary<int, List<string>>();
        /// <summary>
        /// Same shape as the ContainsNot map, for NotInSelection conditions, whose values are
        /// compared by exact text instead of substring.
        /// </summary>
        private Dictionary<int, List<string>> _checkValuesForNotInSelection=new Dictionary<int, List<string>>();

        /// <summary>
        /// Stays -1 until set; DateTimeCheck passes it to the value service when converting text.
        /// </summary>
        private int _clientId = -1;
        public int ClientId { get => _clientId; set => _clientId = value; }

        public Func<T, T, bool> StartsWith { get; set; }

        public Func<T, T, bool> EndsWith { get; set; }

        /// <summary>
        /// Called as (input, entry) for Less, LessOrEqual, Greater and GreaterEqual, and must be
        /// set before Check runs with one of those types.
        /// </summary>
        public Func<T, T, bool> LesserGreaterCheck { get; set; }

        /// <summary>
        /// Parallel to AllWords after Initialze: WordIndices[i] is the position in
        /// _conditionResults of the condition that produced AllWords[i].
        /// </summary>
        public int[] WordIndices { get; set; }

        /// <summary>
        /// Conditions in Add order; a condition's position in this list is the index that Initialze
        /// stores in WordIndices.
        /// </summary>
        private readonly List<LookupConditionResult> _conditionResults = new List<LookupConditionResult>();
        public List<LookupConditionResult> ConditionResults => _conditionResults;

        /// <summary>
        /// Sorted converted check values, possibly several per condition; empty until Initialze
        /// runs.
        /// </summary>
        public T[] AllWords { get; set; } = Array.Empty<T>();

        public virtual List<LookupConditionResult> Check(T valueToTest)
        {
            // Discards the matched entries and keeps only the condition results.
            return Check(valueToTest, out _);
        }

        /// <summary>
        /// Returns the distinct matching conditions in the order the search reported them, and
        /// fills matchingWords with one entry per reported condition, taken from the first hit
        /// position belonging to it.
        /// </summary>
        private List<LookupConditionResult> Check(T valueToTest, out List<T> matchingWords)
        {
            var rulesForAction = new List<LookupConditionResult>();

            if (valueToTest is string)
            {
                // Only the RegexOrdinalIgnoreCase type converts the input without removing special
                // characters; every other type, Regex included, has them stripped.
                var removeSpecialChars = CheckType != CheckType.RegexOrdinalIgnoreCase;
                valueToTest = Convert(valueToTest as string,removeSpecialChars);
            }

            // indicesInWordArray receives condition indices and indicesInArray positions in
            // AllWords; every search fills the two lists in step.
            var indicesInWordArray = new List<int>();
            var indicesInArray = new List<int>();

            switch (CheckType)
            {
                case CheckType.Contains:
                    indicesInWordArray = SearchIndexOfAnyWord(valueToTest, Contains, out indicesInArray);
                    break;
                case CheckType.ContainsNot:
                    indicesInWordArray = SearchIndexOfAllWords(valueToTest, ContainsNot, out indicesInArray);
                    break;
                case CheckType.EndsWith:
                    indicesInWordArray = SearchIndexOfAnyWord(valueToTest, EndsWith, out indicesInArray);
                    break;
                case CheckType.StartsWith:
                    indicesInWordArray = SearchIndexOfAnyWord(valueToTest, StartsWith, out indicesInArray);
                    break;
                case CheckType.Equal:
                case CheckType.InSelection:
                    indicesInWordArray = SearchEqual(valueToTest, out indicesInArray);
                    break;
                case CheckType.Less:
                case CheckType.LessOrEqual:
                case CheckType.Greater:
                case CheckType.GreaterEqual:
                    indicesInWordArray = SearchGreaterOrEqualAndSmallerOrEqual(valueToTest, out indicesInArray);
                    break;
                case CheckType.NotEquals:
                    indicesInWordArray = SearchNotEqual(valueToTest, out indicesInArray);
                    break;
                case CheckType.NotInSelection:
                    indicesInWordArray = SearchNotInSelection(valueToTest, out indicesInArray);
                    break;
                case CheckType.Regex:
                case CheckType.RegexOrdinalIgnoreCase:
                    indicesInWordArray = SearchRegex(valueToTest, out indicesInArray);
                    break;
                case CheckType.IsEmpty:
                    indicesInWordArray = SearchIsEmpty(valueToTest, out indicesInArray);
                    break;
                case CheckType.IsNotEmpty:
                    indicesInWordArray = SearchIsNotEmpty(valueToTest, out indicesInArray);
                    break;
                // Types without a case here, such as WildcardTextEqual, leave both lists empty, so
                // Check returns no rules for them.
                default:
                    break;
            }

            matchingWords = new List<T>();

            if (indicesInWordArray != null)
            {
                // A condition with several matching entries is reported only once.
                indicesInWordArray = indicesInWordArray.Distinct().ToList();
                if (indicesInWordArray.Any())
                {
                    var counter = 0;
                    foreach (var number in indicesInWordArray)
                    {
                        try
                        {
                            // Relies on Initialze numbering conditions by their position in
                            // _conditionResults; an index that does not fit throws and is logged
                            // below.
                            var lookupConditionResult = _conditionResults[number];
                            // A vetoed condition is left out of both the returned rules and the
                            // matched entries.
                            if (CheckForContainsNot(valueToTest, lookupConditionResult))
                                continue;

                            rulesForAction.Add(lookupConditionResult);
                            // The matched value is looked up by condition index, so it always
                            // belongs to the rule being reported.
                            var index = indicesInArray.First(i => WordIndices[i] == number);
                            var matchingWord = AllWords[index];
                            matchingWords.Add(matchingWord);
                            counter++;
                        }
                        catch (Exception e)
                        {
                            // A failure for one condition is logged and only that condition is
                            // skipped; the remaining indices are still processed.
                            LogInstance.Error(e);
                        }
                    }
                }
            }

            return rulesForAction;
        }

        /// <summary>
        /// Returns true when the rule should be dropped: for ContainsNot, the input's text contains
        /// any of the condition's stored check values; for NotInSelection, it equals one of them.
        /// </summary>
        private bool CheckForContainsNot(T valueToTest, LookupConditionResult lookupConditionResult)
        {
            if (CheckType == CheckType.ContainsNot)
            {
                var ruleCondition = lookupConditionResult.RuleCondition;
                if (ruleCondition != null)
                {
                    // A list exists only for conditions Initialze saw with this type, and it holds
                    // only string-typed values, so with a non-string T it stays empty and nothing
                    // is vetoed.
                    if (_checkValuesForContainsNot.ContainsKey(lookupConditionResult.RuleCondition.Id))
                    {
                        var couldAddThisValue = false;
                        var list = _checkValuesForContainsNot[lookupConditionResult.RuleCondition.Id];
                        foreach (string value in list)
                        {
                            // Case-sensitive ordinal substring test on the input's text.
                            if (valueToTest != null && valueToTest.ToString().Contains(value))
                            {
                                couldAddThisValue = true;
                                break;
                            }
                        }

                        if (couldAddThisValue)
                            return true;
                    }
                }
            }

            if (CheckType == CheckType.NotInSelection)
            {
                var ruleCondition = lookupConditionResult.RuleCondition;
                if (ruleCondition != null)
                {
                    if (_checkValuesForNotInSelection.ContainsKey(lookupConditionResult.RuleCondition.Id))
                    {
                        var couldAddThisValue = false;
                        var list = _checkValuesForNotInSelection[lookupConditionResult.RuleCondition.Id];
                        foreach (string value in list)
                        {
                            // Whole-text equality here, unlike the substring test used for
                            // ContainsNot.
                            if (valueToTest != null && valueToTest.ToString().Equals(value))
                            {
                                couldAddThisValue = true;
                                break;
                            }
                        }

                        if (couldAddThisValue)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds one equal entry with SearchAndGetMatchingIndex, then walks left and right over
        /// neighbours equal to the input, which sit next to each other only because Initialze
        /// sorted AllWords. Example: entries A, B, B with WordIndices 1, 0, 1 and input B: the
        /// search may land on position 1 or 2, the two walks collect both positions, and the result
        /// is condition indices 0 and 1.
        /// </summary>
        private List<int> SearchEqual(T value, out List<int> wordIndices)
        {
            var mathingIndicesInArray = new List<int>();
            wordIndices = new List<int>();
            var index = SearchAndGetMatchingIndex(AllWords, value);
            // A negative result means no entry equals the input, and both lists stay empty.
            if (index > -1)
            {
                mathingIndicesInArray.Add(WordIndices[index]);
                wordIndices.Add(index);

                var count = index - 1;
                // Equals is called on the entry with the input as argument; a null entry ends the
                // walk.
                while (0 <= count && count < AllWords.Length && AllWords.ElementAtOrDefault(count) != null && AllWords.ElementAtOrDefault(count).Equals(value))
                {
                    if (0 <= count && count < WordIndices.Length)
                    {
                        var wordIndice = WordIndices[count];
                        mathingIndicesInArray.Add(wordIndice);
                        wordIndices.Add(count);
                        count--;
                    }
                    else
                        break;
                }

                count = index + 1;
                while (0 <= count && count < AllWords.Length && AllWords.ElementAtOrDefault(count) != null && AllWords.ElementAtOrDefault(count).Equals(value))
                {
                    if (0 <= count && count < WordIndices.Length)
                    {
                        var wordIndice = WordIndices[count];
                        mathingIndicesInArray.Add(wordIndice);
                        wordIndices.Add(count);
                        count++;
                    }
                    else
                        break;
                }
                // Condition indices come out ascending, while wordIndices keeps the order in which
                // positions were found.
                mathingIndicesInArray.Sort();
            }

            return mathingIndicesInArray.Distinct().ToList();
        }

        private List<int> SearchIndexOfAllWords(T value, Func<T, T, bool> func, out List<int> indicesInArray)
        {
            return SearchIndexOfCore(value, func, out indicesInArray, true);
        }

        private List<int> SearchIndexOfAnyWord(T value, Func<T, T, bool> func, out List<int> indicesInArray)
        {
            return SearchIndexOfCore(value, func, out indicesInArray, false);
        }

        /// <summary>
        /// Tests every non-blank entry with func(input, entry) in sorted order. With
        /// allwordsMustMatch, a failing entry marks its condition, and that condition's later
        /// entries are skipped; hits recorded before the failure stay in the result. Without it,
        /// nothing is marked and every entry is tested.
        /// </summary>
        private List<int> SearchIndexOfCore(T value, Func<T, T, bool> func, out List<int> indicesInArray, bool allwordsMustMatch)
        {
            var matchingIndicesInArray = new List<int>();
            indicesInArray = new List<int>();
            var alreadyAdded = new List<int>();
            for (var count = 0; count < AllWords.Length; count++)
            {
                var word = AllWords[count];
                // Entries whose text is blank are neither tested nor marked.
                if (!string.IsNullOrWhiteSpace(word.ToString()))
                {
                    var wordIndice = WordIndices[count];
                    if (alreadyAdded.Contains(wordIndice))
                        continue;

                    var result = func(value, word);
                    if (result)
                    {
                        matchingIndicesInArray.Add(wordIndice);
                        indicesInArray.Add(count);
                    }
                    else
                    {
                        if (allwordsMustMatch)
                            alreadyAdded.Add(wordIndice);
                    }
                }
            }

            return matchingIndicesInArray;
        }

        /// <summary>
        /// Compares the input with each entry through LesserGreaterCheck(input, entry), and
        /// AllWords must not be empty because First and Last throw on an empty array. When the
        /// check holds against both the first and the last sorted entry, every position is reported
        /// without testing the entries between. Example: for Greater with entries 1, 5, 9, input 10
        /// passes both ends and all three come back; input 6 fails against 9, so each entry is
        /// tested and only 1 and 5 pass.
        /// </summary>
        private List<int> SearchGreaterOrEqualAndSmallerOrEqual(T value, out List<int> wordIndices)
        {
            var matchingIndicesInArray = new List<int>();
            var isGreatherThanLast = LesserGreaterCheck(value, AllWords.Last());
            var isGreaterThanFirst = LesserGreaterCheck(value, AllWords.First());

            wordIndices = new List<int>();
            if (isGreatherThanLast && isGreaterThanFirst)
            {
                for (var i = 0; i < WordIndices.Count(); i++)
                {
                    wordIndices.Add(i);
                }

                // The list may repeat a condition index; Check removes duplicates.
                return WordIndices.ToList();
            }

            for (var count = 0; count < AllWords.Length; count++)
            {
                if (LesserGreaterCheck(value, AllWords[count]))
                {
                    wordIndices.Add(count);
                    matchingIndicesInArray.Add(WordIndices[count]);
                }
            }

            return matchingIndicesInArray;
        }

        /// <summary>
        /// Each entry is a pattern, and a condition is reported once for each of its patterns that
        /// matches; Check removes the duplicates.
        /// </summary>
        private List<int> SearchRegex(T value, out List<int> wordIndices)
        {
            wordIndices = new List<int>();
            var indices = new List<int>();

            // The input is upper-cased. Patterns for the case-insensitive type are upper-cased in
            // Initialze; the Regex type's input was already lower-cased by Convert in Check, so its
            // patterns are matched ignoring case, whatever case their letters are written in.
            var inputUpper = value.ToString().ToUpper();

            for (var count = 0; count < AllWords.Length; count++)
            {
                // Null or blank patterns are skipped, since an empty pattern would match any
                // input.
                var localRegexValue = AllWords[count]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(localRegexValue))
                    continue;

                if (Regex.IsMatch(inputUpper, localRegexValue, CheckType == CheckType.Regex ? RegexOptions.IgnoreCase : RegexOptions.None))
                {
                    indices.Add(WordIndices[count]);
                    wordIndices.Add(count);
                }
            }

            return indices;
        }

        /// <summary>
        /// Reports every entry not equal to the input, so a condition with several values is
        /// reported when any of them differs. Example: a condition with values A and B, tested with
        /// input A, is reported through B.
        /// </summary>
        private List<int> SearchNotEqual(T value, out List<int> wordIndices)
        {
            wordIndices = new List<int>();

            var indices = new List<int>();
            for (var count = 0; count < AllWords.Length; count++)
            {
                if (!IsEqualDoubleChecked(value, AllWords[count]))
                {
                    indices.Add(WordIndices[count]);
                    wordIndices.Add(count);
                }
            }

            return indices;
        }

        /// <summary>
        /// Tries object equality first, then equality of both values' text from
        /// ToStringByDefaultFormat, so values unequal as objects but formatted alike count as
        /// equal.
        /// </summary>
        private bool IsEqualDoubleChecked(T a, T b)
        {
            var res = object.Equals(a, b);
            if (res)
                return true;

            res = object.Equals(a.ToStringByDefaultFormat(), b.ToStringByDefaultFormat());
            return res;
        }

        private List<int> SearchNotInSelection(T value, out List<int> wordIndices)
        {
            wordIndices = new List<int>();

            /*
              Actually this function is quite same to SearchNotEqual.
              Except that, if the lookup-condition has no match at all, the condition is not valid. In that, case we want no results.
             */
            var indices = new List<int>();
            // Collects every condition that has at least one value equal to the input.
            var excludedConditions = new List<int>();
            for (var count = 0; count < AllWords.Length; count++)
            {
                if (!IsEqualDoubleChecked(value, AllWords[count]))
                {
                    indices.Add(WordIndices[count]);
                    wordIndices.Add(count);
                }
                else
                    excludedConditions.Add(WordIndices[count]);
            }

            // A condition's results are kept only when every one of its stored values differs
            // from the input. Conditions with a value equal to the input are left out.
            if (excludedConditions.Count == 0)
            {
                return indices;
            }

            var keptIndices = new List<int>();
            var keptWordIndices = new List<int>();
            // Removes the hits of excluded conditions while keeping condition indices and
            // positions paired. Example: condition 0 with A and B, condition 1 with C, and input
            // A: A excludes condition 0, so only C's hit for condition 1 remains.
            for (var i = 0; i < indices.Count; i++)
            {
                if (excludedConditions.Contains(indices[i]))
                    continue;
                keptIndices.Add(indices[i]);
                keptWordIndices.Add(wordIndices[i]);
            }
            wordIndices = keptWordIndices;
            return keptIndices;
        }
        /// <summary>
        /// Looks only at the input's text, so either every entry of every condition is reported,
        /// when that text is null or empty, or none is; whitespace-only text counts as not empty.
        /// </summary>
        private List<int> SearchIsEmpty(T value, out List<int> wordIndices)
        {
            wordIndices = new List<int>();
            var indices = new List<int>();
            var emptyText = value?.ToString() ?? "";
            for (var count = 0; count < AllWords.Length; count++)
            {
                if (string.IsNullOrEmpty(emptyText))
                {
                    indices.Add(WordIndices[count]);
                    wordIndices.Add(count);
                }
            }

            return indices;
        }

        /// <summary>
        /// Mirror of SearchIsEmpty: every entry is reported when the input's text is non-empty,
        /// whitespace included.
        /// </summary>
        private List<int> SearchIsNotEmpty(T value, out List<int> wordIndices)
        {
            wordIndices = new List<int>();
            
            // for clarity, loop through all words, despite that we look only at the first of the AllWords array
            var indices = new List<int>();
            var emptyText = value?.ToString() ?? "";
            for (var count = 0; count < AllWords.Length; count++)
            {
                if (!string.IsNullOrEmpty(emptyText))
                {
                    indices.Add(WordIndices[count]);
                    wordIndices.Add(count);
                }
            }

            return indices;
        }

        public void Initialze()
        {
            // Conversion errors are logged and the failing value is skipped.
            Initialze(false);
        }
        /// <summary>
        /// Must run after every Add and before Check. Each condition gets the next condition index
        /// whether or not any of its values converted, so indices stay equal to positions in
        /// _conditionResults. Example, assuming Convert leaves the text unchanged: condition X with
        /// "a", newline, "b" and condition Y with "c" give entries a, b, c with indices 0, 0, 1
        /// before sorting.
        /// </summary>
        public void Initialze(bool throwOnError)
        {
            var words = new List<T>();
            var wordsIndices = new List<int>();

            var currentRulesIndex = 0;
            foreach (var lookupConditionResult in _conditionResults)
            {
                // IsEmpty and IsNotEmpty get a default(T) placeholder so the condition still owns
                // one entry.
                if (lookupConditionResult.RuleCondition.CheckType == CheckType.IsEmpty ||
                    lookupConditionResult.RuleCondition.CheckType == CheckType.IsNotEmpty)
                {// no values needed
                    words.Add(default(T));
                    wordsIndices.Add(currentRulesIndex);
                    currentRulesIndex++;
                    continue;
                }

                // The whole CheckValue becomes one entry, unsplit and with special characters
                // kept.
                if (lookupConditionResult.RuleCondition.CheckType == CheckType.WildcardTextEqual)
                {// only one value needed as wildcard text field
                    var val = Convert(lookupConditionResult.RuleCondition.CheckValue, false);
                    words.Add(val);
                    wordsIndices.Add(currentRulesIndex);
                    currentRulesIndex++;
                    continue;
                }
                // A null CheckValue is treated as empty text, which still yields one blank value
                // below.
                var checkValue = lookupConditionResult.RuleCondition.CheckValue ?? string.Empty;

                // Creates the empty veto list for this Id; the converted values are added to it
                // further down.
                if (lookupConditionResult.RuleCondition.CheckType == CheckType.ContainsNot)
                {
                    if (!_checkValuesForContainsNot.ContainsKey(lookupConditionResult.RuleCondition.Id))
                        _checkValuesForContainsNot.Add(lookupConditionResult.RuleCondition.Id, new List<string>());
                }
                else
                if (lookupConditionResult.RuleCondition.CheckType == CheckType.NotInSelection)
                {
                    if (!_checkValuesForNotInSelection.ContainsKey(lookupConditionResult.RuleCondition.Id))
                        _checkValuesForNotInSelection.Add(lookupConditionResult.RuleCondition.Id, new List<string>());
                }

                // Values are separated by the platform newline, and each piece is split again on
                // each of its characters, so with a CR LF newline a lone CR or LF also separates
                // values.
                var wordList = checkValue.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                foreach (var word in wordList)
                {
                    var splittedWords = word.Split(Environment.NewLine.ToCharArray());

                    // Patterns of both regex types keep their special characters.
                    var removeSpecialCharsFromString = lookupConditionResult.RuleCondition.CheckType != CheckType.Regex &&
                                                        lookupConditionResult.RuleCondition.CheckType != CheckType.RegexOrdinalIgnoreCase;

                    var isRegexOrdinalIgnoreCase = lookupConditionResult.RuleCondition.CheckType == CheckType.RegexOrdinalIgnoreCase;

                    foreach (var splittedWord in splittedWords)
                    {
                        // Blank values are dropped only for InSelection and NotInSelection; other
                        // types still pass them to Convert.
                        if (string.IsNullOrWhiteSpace(splittedWord))
                        {
                            if (lookupConditionResult.RuleCondition.CheckType == CheckType.InSelection || lookupConditionResult.RuleCondition.CheckType ==
                                CheckType.NotInSelection)
                            {
                                continue;
                            }
                        }
                        try
                        {
                            T convertedWord;
                            if (isRegexOrdinalIgnoreCase)
                            {
                                // Patterns of this type are upper-cased before ToRegexForRegexList
                                // and conversion.
                                var regexWithOptions = splittedWord.ToUpper().ToRegexForRegexList();
                                convertedWord = Convert(regexWithOptions, false);
                            }
                            else
                                convertedWord = Convert(splittedWord, removeSpecialCharsFromString);

                            // Only string-typed values are stored in the veto lists.
                            if (convertedWord is string)
                            {
                                if (_checkValuesForContainsNot.ContainsKey(lookupConditionResult.RuleCondition.Id))
                                {
                                    _checkValuesForContainsNot[lookupConditionResult.RuleCondition.Id].Add(convertedWord.ToString());
                                }
                                if (_checkValuesForNotInSelection.ContainsKey(lookupConditionResult.RuleCondition.Id))
                                {
                                    _checkValuesForNotInSelection[lookupConditionResult.RuleCondition.Id].Add(convertedWord.ToString());
                                }
                            }

                            words.Add(convertedWord);
                            wordsIndices.Add(currentRulesIndex);
                        }
                        catch (Exception ex)
                        {
                            var errMsg = ex.IsDeveloperException() ? ex.ToString() : ex.Message;
                            var ruleId = lookupConditionResult.LookupRule.Id;
                            // The log names the rule's id; without throwOnError, the value is left
                            // out and the loop moves on to the next one.
                            LogInstance.ErrorFormat("Geschäftsregel #{0}: {1}", ruleId, errMsg);

                            if (throwOnError)
                                throw;
                        }
                    }
                }

                // Advances once per condition, even when none of its values was added.
                currentRulesIndex++;
            }

            AllWords = words.ToArray();
            WordIndices = wordsIndices.ToArray();
            // Sorts AllWords and moves WordIndices along with it, so each entry stays paired with
            // its condition; SearchEqual and SearchGreaterOrEqualAndSmallerOrEqual depend on this
            // order.
            Array.Sort(AllWords, WordIndices);
        }

        /// <summary>
        /// A condition registered here takes part in checks only after the next Initialze.
        /// </summary>
        public void Add(RuleCondition condition, LookupRule rule)
        {
            var lookupConditionResult = new LookupConditionResult(condition, rule);
            _conditionResults.Add(lookupConditionResult);
        }

        public void Setup(RuleCondition condition)
        {
        }

        /// <summary>
        /// Returns the text of the matched entry for each reported condition, with null entries
        /// given as empty text.
        /// </summary>
        public List<string> GetMatchedValueFromCondition(T value)
        {
            Check(value, out List<T> matchingWords);
            var matches = matchingWords.Select(match => match?.ToString() ?? "").ToList();
            return matches;
        }
    }
}
