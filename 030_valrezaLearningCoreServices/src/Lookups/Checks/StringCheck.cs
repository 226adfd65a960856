/*
 * Runs text lookup checks. It plugs string delegates into the generic CheckTypeAlgorithm base,
 * picks an ordering comparison for the check type, and turns incoming objects into strings before
 * the base check runs. Conversion can lowercase and normalize text. How far it goes depends on a
 * static three-state setting shared by every instance.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Lookups.Checks
{
    public class StringCheck : CheckTypeAlgorithm<string>, ICheckTypeAlgorithmBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StringCheck));
        /// <summary>
        /// Shared by all instances. False turns on full normalization. True only lowercases. Null
        /// lowercases and logs a warning on each conversion.
        /// </summary>
        public static bool? DisableRemoveSpecialChars;

        public StringCheck(CheckType checkType)
        {
            CheckType = checkType;
            Contains = ((valFromImage, valFromLookup) => valFromImage.Contains(valFromLookup));
            ContainsNot = ((valFromImage, valFromLookup) => (valFromImage.Contains(valFromLookup) == false));
            StartsWith = ((valFromImage, valFromLookup) => valFromImage.StartsWith(valFromLookup));
            EndsWith = ((valFromImage, valFromLookup) => valFromImage.EndsWith(valFromLookup));
            Convert = (valFromImageOrLookup, removeSpecialChars) => ConvertString(valFromImageOrLookup, removeSpecialChars);
            SearchAndGetMatchingIndex = Array.BinarySearch;

            switch (CheckType)
            {
                case CheckType.Greater:
                    // string.Compare is culture-sensitive, so the order follows the current
                    // culture, not raw character codes.
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => string.Compare(valFromImage, valFromLookup) > 0);
                    break;
                case CheckType.GreaterEqual:
                    // The equality test is ordinal. Strings that only compare as equal under the
                    // culture still fail the strict part and rely on Compare.
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => string.Equals(valFromImage, valFromLookup) || string.Compare(valFromImage, valFromLookup) > 0);
                    break;
                case CheckType.Less:
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => string.Compare(valFromImage, valFromLookup) < 0);
                    break;
                case CheckType.LessOrEqual:
                    LesserGreaterCheck = ((valFromImage, valFromLookup) => string.Equals(valFromImage, valFromLookup) || string.Compare(valFromImage, valFromLookup) < 0);
                    break;
            }
        }

        private static string ConvertString(string valFromImageOrLookup, bool removeSpecialChars)
        {
            // Null and empty input both become an empty string, so later delegates never see null
            // from this conversion.
            if (string.IsNullOrEmpty(valFromImageOrLookup)) return string.Empty;

            // When removeSpecialChars is false, the text is returned unchanged, case included.
            var returnVal = valFromImageOrLookup;
            if (removeSpecialChars)
            {
                // "\r", "\n" has to be replaced first, else the line break is always shown.
                returnVal = returnVal.ToLower();

                // 57716
                // CPP-5483 - not tested enough. Es gab ein Problem das wir hiermit nicht führende 0 verlieren. Also: SearchColumn ist mir toBig:ANR| und ToSmall:ANR| gesetzt.
                if (DisableRemoveSpecialChars == false)
                {
                    // Environment.NewLine is replaced before the single characters, so a "\r\n"
                    // pair becomes one marker rather than two. For example, "Ab\r\nC" becomes
                    // "ab_ZEILENUMBRUCH|LINEBREAK_c" before the extension chain runs.
                    returnVal = returnVal.Replace(Environment.NewLine, "_ZEILENUMBRUCH|LINEBREAK_");
                    returnVal = returnVal.Replace("\r", "_ZEILENUMBRUCH|LINEBREAK_");
                    returnVal = returnVal.Replace("\n", "_ZEILENUMBRUCH|LINEBREAK_");
                    returnVal = returnVal.Replace("\t", "_TABULATOR_");
                    returnVal = returnVal.RemoveSpecialChars(true).RemoveBlanks().ReplaceUmlaut2();
                }
                else if(DisableRemoveSpecialChars == null)
                {
                    // Setting ist in Learning kann DefaultProfileValues.prof gesetzt werden
                    _log.WarnFormat("DisableRemoveSpecialChars not set!");
                }
            }

            return returnVal;
        }

        public List<LookupConditionResult> Check(object value)
        {
            // Null gives an empty result list without calling the base.
            if(value == null) return new List<LookupConditionResult>();

            string temp;
            var valueRow = value as IValueRow;
            if (valueRow != null)
            {
                // Value-list existence checks match on the row's Key. All other check types match
                // on its DisplayValue.
                if (CheckType.IsValueListExistenceCheck())
                {
                    temp = valueRow.Key;
                }
                else
                {
                    temp = valueRow.DisplayValue;
                }
            }
            else
            {
                temp = value?.ToString() ?? "";
            }

            return base.Check(temp);
        }

        public List<string> GetMatchedValueFromCondition(object value)
        {
            string temp;
            var valueRow = value as IValueRow;
            if (valueRow != null)
            {
                // Matched values always come from the row's Key, whatever the check type. Null
                // becomes an empty string.
                temp = valueRow.Key;
            }
            else
            {
                temp = value?.ToString() ?? "";
            }

            return base.GetMatchedValueFromCondition(temp);
        }
    }
}
