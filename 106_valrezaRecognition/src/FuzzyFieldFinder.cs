/*
 * Finds one OCR word on the current page to stand for a named field and records it as a
 * recognition result. It first tries the configured regular expressions, then fuzzy matches
 * against the configured values, and keeps the first candidate that passes a chain of position and
 * text filters. Process runs a one-time Initialize that copies the settings into working lists and
 * length bounds, wraps the search in the region creator's pre and post hooks, and calls FindField,
 * which passes each candidate to CheckItem and the winner to FinalizeResults. The regexMatched
 * flag tells CheckItem which pass is running, and results other rules have already stored in
 * _results steer several filters.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Improvements;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition
{
    [Serializable]
    public class FuzzyFieldFinder : RecognitionBase
    {
        private string[] values;
        private string[] regexes;
        private string fieldName;
        private string fieldOnLine;
        private bool ignoreCase = false;
        private IRegionCreator regionCreator;
        private bool setToRecognized = true;
        private string[] aboveFields;
        private string[] badValues;
        /// <summary>
        /// Set by FindField while candidates come from the regex pass, so CheckItem skips the
        /// case-sensitive value recheck for them; cleared before the value pass.
        /// </summary>
        private bool regexMatched = false;
        private string[] badRegexesVertical;
        private string[] badleftWords;
        private string[] goodRightWords;
        private bool ignoreRecognized = true;
        
        [SerializeToScript(null, false)]
        public string[] Values { get { return values; } set { values = value; } }

        [SerializeToScript(null, false)]
        public string[] Regexes { get { return regexes; } set { regexes = value; } }

        [ SerializeToScript( null, false ) ]
        [ ShowConfiguration( typeof(FieldnameConfiguration), "Main", "", "Specify the top fieldname:" ) ]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName { get { return fieldName; } set { fieldName = value; } }

        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "Main", "", "Field on line (if exist):", 5)]       
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldOnLine { get { return fieldOnLine; } set { fieldOnLine = value; } }

        /// <summary>
        /// The setter casts with as, so an object that is not an IRegionCreator leaves the field
        /// null; Initialize replaces null with a whole-page region, but only on its first run.
        /// </summary>
        [ SerializeToScript(null, true) ]
        [ ShowConfiguration( typeof(ObjectConfiguration), "Region", "", "Specify the valid region of the field:", 1, typeof(IRegionCreator) ) ]
        [ Configurable( ConfigurationType.ConfigurationObject ) ]
        public object RegionCreator { get { return regionCreator; } set { regionCreator = value as IRegionCreator; } }

        [SerializeToScript(null, false)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] AboveFields { get { return aboveFields; } set { aboveFields = value; } }

        [ SerializeToScript( null, false ) ]
        [ ShowConfiguration( typeof(BooleanConfiguration), "Main", "", "Ignore case?", 5 ) ]
        public bool IgnoreCase { get { return ignoreCase; }  set { ignoreCase = value;  } }

        [SerializeToScript(null, false)]
        public string[] BadValues { get { return badValues; } set { badValues = value; } }

        [ SerializeToScript( null, false ) ]
        public string[] BadRegexesVertical { get { return badRegexesVertical;  } set { badRegexesVertical = value;  } }

        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(BooleanConfiguration), "Main", "", "Set field to recognized?", 5)]
        public bool SetToRecognized { get { return setToRecognized;  } set { setToRecognized = value;  } }

        [SerializeToScript(null, false)]
        public string[] BadleftWords { get { return badleftWords;  } set { badleftWords = value;  } }

        [ SerializeToScript( null, false ) ]
        public string[] GoodRightWords { get { return goodRightWords;  } set { goodRightWords = value;  } }

        /// <summary>
        /// Applies the filters in a fixed order and returns false at the first one that rejects. A
        /// similar word to the right accepts at once and skips every later filter, so only the
        /// above-field and bad-value checks still apply to such an item. A null item falls through
        /// to true.
        /// </summary>
        private bool CheckItem(OcrItem item)
        {
            if (item != null)
            {
                if (aboveFields != null)
                {
                    foreach (var aboveField in aboveFields)
                    {
                        var result = _results.GetResult(aboveField, Page);

                        if (result != null)
                        {
                            // Rejects the candidate when an already stored result for an
                            // AboveFields entry starts higher than it does, meaning the candidate
                            // lies below that field; fields with no result yet impose no limit.
                            if (result.Region.Top < item.Region.Top)
                            {
                                return false;
                            }
                        }
                    }
                }

                if (badValues != null)
                {
                    foreach (var badValue in badValues)
                    {
                        // Compares both as written and with all spaces removed, at a threshold of
                        // 90, so text that differs from a bad value only in spacing is caught too.
                        if (item.Text.IsSimilar(badValue, 90, ignoreCase) || item.Text.Replace(" ", "").IsSimilar(badValue.Replace(" ", ""), 90, ignoreCase))
                        {
                            return false;
                        }
                    }
                }

                if (goodRightWords != null)
                {
                    // Looks at short word groups within 100 units to the right on the current
                    // page; one similar to a GoodRightWords entry at 90, ignoring case, accepts
                    // the item immediately.
                    var rightItems = item.GetRightWords(ocrResults.GetPage(Page), WordType.ShortGroup, 100);

                    if (rightItems != null)
                    {
                        foreach (var rightItem in rightItems)
                        {
                            if (rightItem.Text.IsSimilar(goodRightWords, 90, true))
                            {
                                return true;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(fieldOnLine))
                {
                    var result = _results.GetResult(fieldOnLine, Page);

                    if (result != null)
                    {
                        // Keeps the item only if its left edge is similar to the FieldOnLine
                        // result's left edge, using four times that result's height as the
                        // tolerance; for example, a result 20 high gives a tolerance of 80.
                        // Skipped while that field has no result.
                        if (!result.Region.Left.IsSimilar(item.Region.Left, result.Region.Height * 4))
                        {
                            return false;
                        }
                    }
                }

                // FindField matches values case-insensitively, so when case matters and the item
                // did not come from a regex, its text without spaces is checked again against
                // Values, case-sensitively, at a threshold of 80.
                if (!ignoreCase && !regexMatched)
                {
                    if (!item.Text.Replace(" ", "").IsSimilar(values, 80, false))
                    {
                        return false;
                    }
                }

                if (badleftWords != null)
                {
                    // Rejects the item if any word to its left is similar to a BadleftWords entry
                    // at 90, ignoring case.
                    var leftItems = item.GetLeftWords(ocrResults.GetPage(Page), valreza.AF.Common.PageOcr.WordType.Word);

                    if (leftItems != null)
                    {
                        foreach (var leftItem in leftItems)
                        {
                            if (leftItem.Text.IsSimilar(badleftWords, 90, true))
                            {
                                return false;
                            }
                        }
                    }
                }

                // Walks every short group on the item's page. A group that starts left of the
                // item's right edge, or whose left edge lies within one item height of the item's
                // left edge, rejects the item if any BadRegexesVertical pattern matches it,
                // ignoring case.
                foreach (var verticalItem in OcrResults.GetPage(item.Page).ShortGroups)
                {
                    if (badRegexesVertical != null)
                    {
                        if (item.Region.Right > verticalItem.Region.Left || verticalItem.Region.Left.IsSimilar(item.Region.Left, item.Region.Height))
                        {
                            foreach (var badRegexVertical in BadRegexesVertical)
                            {
                                if (Regex.IsMatch(verticalItem.Text, badRegexVertical, RegexOptions.IgnoreCase))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        [ SerializeToScript( null, false ) ]
        [ ShowConfiguration( typeof(BooleanConfiguration), "", "", "Ignore recognized" ) ]
        public bool IgnoreRecognized { get { return ignoreRecognized; } set { ignoreRecognized = value; } }

        /// <summary>
        /// Collects word-level items inside the configured region and runs two passes, returning
        /// after the first item that CheckItem accepts. Patterns and values are tried in their
        /// configured order, so earlier entries win.
        /// </summary>
        private bool FindField()
        {
            regexMatched = false;

            OcrItem[] ocrItems = ocrResults.GetPage(Page).GetItemsAtRectangle(regionCreator.CreateRegion(), valreza.AF.Common.PageOcr.WordType.Word, ignoreRecognized);

            if (ocrItems != null)
            {
                IEnumerable<SinglePageResultReader> shortGroups = ocrResults.OcrPages.Where(v => v.ShortGroups != null);

                // Before the regex pass, items of minLength characters or fewer are dropped, but
                // only when Values were given; with values "Total" and "Invoice", minLength is 3,
                // so a three-letter word is out of both passes.
                if (topValues.Count > 0)
                {
                    ocrItems = ocrItems.Where(v => v.Text.Length > minLength).ToArray();
                }

                foreach (string regex in topRegexes)
                {
                    IEnumerable<OcrItem> targetItems = ocrItems.Where(v => Regex.IsMatch(v.Text, regex, options));

                    if (targetItems != null && targetItems.Any())
                    {
                        foreach (OcrItem item in targetItems)
                        {
                            regexMatched = true;

                            if (CheckItem(item))
                            {
                                FinalizeResults(item);
                                return true;
                            }
                        }
                    }
                }

                regexMatched = false;

                if (topValues.Count > 0)
                {
                    // The value pass also drops items of maxLength characters or more; with the
                    // same values maxLength is 11, so only lengths 4 to 10 remain.
                    ocrItems = ocrItems.Where(v => v.Text.Length < maxLength).ToArray();
                }

                foreach (string value in topValues)
                {
                    // Matches ignoring case at a threshold of 80 whatever IgnoreCase says;
                    // CheckItem enforces case afterwards when it is off.
                    IEnumerable<OcrItem> targetItems = ocrItems.Where(v => v.Text.IsSimilar(value, 80, true));

                    if (targetItems != null && targetItems.Any())
                    {
                        foreach (OcrItem item in targetItems)
                        {
                            if (CheckItem(item))
                            {
                                FinalizeResults(item);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the chosen item under FieldName with confidence 100. Because it goes into the
        /// shared _results, later rules that use this field as an above-field or on-line reference
        /// can find it.
        /// </summary>
        private void FinalizeResults(OcrItem item)
        {
            if (item != null)
            {
                var result = item.ToRecognitionResult(fieldName, 100, RecognitionType.FuzzyField, Identifier);
                result.Recognized = setToRecognized;
                _results.AddResult(result);
            }
        }

        /// <summary>
        /// Filled once per instance by Initialize; changes to Values, Regexes or IgnoreCase after
        /// the first Process run do not reach these.
        /// </summary>
        private bool initialized = false;
        private int minLength = 0;
        private int maxLength = 0;
        private List<string> topRegexes = new List<string>();
        private List<string> topValues = new List<string>();
        private RegexOptions options = RegexOptions.None;

        /// <summary>
        /// Initializes all neccessary rule member
        /// </summary>
        private void Initialize()
        {
            if (!initialized)
            {
                if (ignoreCase)
                {
                    options = RegexOptions.IgnoreCase;
                }

                if (regionCreator == null)
                {
                    regionCreator = new CompletePage();
                }

                if (regexes != null)
                {
                    foreach (var regex in regexes)
                    {
                        topRegexes.Add(regex);
                    }
                }

                if (values != null)
                {
                    foreach (var value in values)
                    {
                        topValues.Add(value);
                    }
                }

                if (topValues.Count > 0)
                {
                    // Widens the shortest and longest value by 2 and 4 characters; with no values
                    // both stay 0 and FindField applies no length filter.
                    minLength = topValues.Min(c => c.Length) - 2;
                    maxLength = topValues.Max(c => c.Length) + 4;
                }

                initialized = true;
            }
        }

        /// <summary>
        /// Always returns 0 and reports a match through Succeed, which is cleared first. Improve
        /// and Validate run only after a field is found. Exceptions are logged under the log-only
        /// policy, and the finally block runs the region creator's post hook even after a failure.
        /// </summary>
        public override int Process( ScriptTimeResult timeResults )
        {
            try
            {
                Succeed = false;

                Stopwatch watch = new Stopwatch();
                watch.Start();

                Initialize();

                regionCreator.PreSetRecognitionObjects( this );

                if ( CheckCondition() )
                {
                    if (FindField())
                    {
                        Succeed = true;

                        Improve();

                        Validate();
                    }
                }

                watch.Stop();

                if ( Testmode )
                {
                    AddDetail( "Processed recognition in " + watch.ElapsedMilliseconds + " ms" );
                }

                // Timing details are filled only when nothing threw before this point.
                timeResults.ProcessingTime = watch.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultName = ToString();
                timeResults.ResultType = GetType();
            }
            catch (Exception ex)
            {
                HandleException( ex, "Log Only Policy" );
            }
            finally
            {
                regionCreator.PostSetRecognitionObjects( this );
            }

            return 0;
        }
    }
}
