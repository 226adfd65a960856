/*
 * Picks recognition results for named fields out of a multi-page result set and writes chosen
 * results into that set's document-level field map. Per-page results live in Results.PageResults,
 * keyed by page number starting at 1. Lookups choose among pages by a MergeType rule: first,
 * second or last page, listed document pages, first or last valid, any page after the first, first
 * page holding the field, or highest amount. Once ClassificationResult is set, most lookups
 * instead select pages by the document type classified for each page, read at index page key minus
 * 1. Overloads taking an array of merge types try them in order until one yields a result.
 * AddToResults stores the picks into Results.Fields, optionally renaming them to configured export
 * names, while MergeResults and Clone are empty virtual hooks here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Recognition.Configuration;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Classification;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using System.Globalization;

namespace valreza.Recognition.ResultMerger
{
    /// <summary>
    /// Abstract base holding the state every lookup shares. Each method reads the same results,
    /// classificationResult and documentPages fields, so a lookup sees whatever was assigned most
    /// recently.
    /// </summary>
    [Serializable]
    public abstract class ResultMergerBase : IResultMerger, ICloneable
    {
        /// <summary>
        /// Only UseExportNames is read from this. When it is null, export-name renaming is applied
        /// as if that flag were on.
        /// </summary>
        private ScriptConfiguration configuration;
        /// <summary>
        /// Page keys tried, in list order, by the DocumentPage merge type. When it is null, that
        /// merge type finds nothing.
        /// </summary>
        private List<int> documentPages;        
        /// <summary>
        /// When this is non-null, most lookups ignore the merge type and select pages by classified
        /// document type. Its PageResults list is indexed by page key minus 1, so page key 1 reads
        /// entry 0.
        /// </summary>
        private IClassificationResult classificationResult;
        /// <summary>
        /// Read by every lookup through PageResults, which maps a page key to a field-name map. It
        /// is also the target of AddToResults through Fields.
        /// </summary>
        private RecognitionResultSet results;
        /// <summary>
        /// Stored and exposed through the property; no method in this class reads it.
        /// </summary>
        private FieldConfigurationSet fieldConfigurationSet;

        public ScriptConfiguration Configuration
        {
            get
            {
                return this.configuration;
            }
            set
            {
                this.configuration = value;
            }
        }

        public List<int> DocumentPages
        {
            get
            {
                return this.documentPages;
            }
            set
            {
                this.documentPages = value;
            }
        }

        /// <summary>
        /// Stores result in Results.Fields under its ItemName, replacing any earlier entry of that
        /// name, and may then rename it. Nothing happens while Results is null. Once Results is
        /// set, result must not be null, because its ItemName is read.
        /// </summary>
        public void AddToResults(RecognitionResult result, FieldConfiguration fieldConfig)
        {
            if (this.results != null && this.Results != null)
            {
                // Fields is created on first use, so a set built without a field map can still
                // receive results.
                if (this.results.Fields == null)
                    this.results.Fields = new Dictionary<string, RecognitionResult>();

                // Add would throw for a name already present, so an existing entry is overwritten
                // through the indexer instead.
                if (this.results.Fields.ContainsKey(result.ItemName))
                {
                    this.results.Fields[result.ItemName] = result;
                }
                else
                {
                    this.results.Fields.Add(result.ItemName, result);
                }

                if (fieldConfig != null)
                {
                    // Renaming needs a non-empty export name that differs from the item name. For
                    // example, ItemName Total with ExportName InvoiceTotal renames, while
                    // ExportName Total or an empty one leaves the key alone. A null configuration
                    // counts as UseExportNames being on.
                    if (!String.IsNullOrEmpty(fieldConfig.ExportName) && fieldConfig.ExportName != fieldConfig.ItemName)
                    {
                        if (this.configuration == null || this.configuration.UseExportNames)
                        {
                            // The names passed to RenameResult both come from fieldConfig, not
                            // from result.
                            this.Results.RenameResult(fieldConfig.ItemName, fieldConfig.ExportName);
                        }        
                    }
                }
            }
        }

        /// <summary>
        /// Stores each result of the array under its ItemName. When two results share a name, the
        /// later one in the array stays. Each result is then matched to a field configuration of
        /// the group, which can trigger an export-name rename. A null array or a null Results makes
        /// this do nothing, and a null groupConfig stores the results without renaming.
        /// </summary>
        public void AddToResults(RecognitionResult[] results, FieldgroupConfiguration groupConfig)
        {
            if (results != null && this.Results != null)
            {
                if (this.results.Fields == null)
                    this.results.Fields = new Dictionary<string, RecognitionResult>();

            
                foreach (RecognitionResult result in results)
                {
                    if (this.results.Fields.ContainsKey(result.ItemName))
                    {
                        this.results.Fields[result.ItemName] = result;
                    }
                    else
                    {
                        this.results.Fields.Add(result.ItemName, result);
                    }
                    if (groupConfig != null)
                    {
                        // FirstOrDefault takes the first field configuration whose ItemName equals
                        // either the result's ItemName or its ArrayName. This lets an element
                        // whose ArrayName matches a configured name pick up that configuration.
                        FieldConfiguration fieldconfig = groupConfig.Fields.FirstOrDefault(c => c.ItemName == result.ItemName || c.ItemName == result.ArrayName);
                        if (fieldconfig != null)
                        {
                            if (!String.IsNullOrEmpty(fieldconfig.ExportName) && fieldconfig.ExportName != fieldconfig.ItemName)
                            {
                                // The rename runs inside the loop, once per matched result.
                                // Several elements sharing one configuration therefore call
                                // RenameResult with the same pair of names each time.
                                if (this.configuration == null || this.configuration.UseExportNames)
                                {
                                    this.Results.RenameResult(fieldconfig.ItemName, fieldconfig.ExportName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when validity is not demanded or the result is valid; mustBeValid true with
        /// an invalid result gives false. result is only dereferenced when mustBeValid is true.
        /// </summary>
        private bool CanReturnResult(RecognitionResult result, bool mustBeValid)
        {
            if (!mustBeValid || result.Valid)
                return true;
            else
                return false;
        }

        public IClassificationResult ClassificationResult
        {
            get
            {
                return this.classificationResult;
            }
            set
            {
                this.classificationResult = value;
            }
        }
        
        /// <summary>
        /// Returns every result on the chosen page or pages whose ItemName is Field, optionally
        /// followed by digits. It returns null when nothing matches, when there are no page
        /// results, or when Field is empty. Pages are chosen by mergeType unless a classification
        /// result is set.
        /// </summary>
        public RecognitionResult[] GetMultiRecognitionResult(MergeType mergeType, string Field, string[] doctypes, string[] priorizedDoctypes)
        {
            List<RecognitionResult> MergeResult = null;

            if (results == null || results.PageResults == null)
                return null;

            if (String.IsNullOrEmpty(Field))
                return null;

            // With a classification result present, the doctype overload handles the call and
            // mergeType is ignored. If doctypes and priorizedDoctypes are both null, that overload
            // returns null.
            if (this.classificationResult != null)
            {
                return this.GetMultiRecognitionResult(Field, doctypes, priorizedDoctypes);
            }
            else
            {
                switch (mergeType)
                {
                    case MergeType.DocumentPage:

                        if (documentPages != null)
                        {
                            MergeResult = new List<RecognitionResult>();
                            // Each listed page number is used directly as a key into PageResults;
                            // page numbers missing from PageResults are skipped.
                            foreach (int page in documentPages)
                            {
                                // The pattern ^Field[0-9]*$ accepts the name itself and numbered
                                // copies. For Field Amount it matches Amount and Amount12, but not
                                // AmountNet or Amount_1.
                                if (results.PageResults.ContainsKey(page) && results.PageResults[page].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                                {
                                    // Matches of all listed pages are concatenated in
                                    // documentPages order, so a page listed twice contributes its
                                    // matches twice.
                                    MergeResult.AddRange(results.PageResults[page].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray());
                                }
                            }
                            // An empty collection falls through to break and null; this case does
                            // not return an empty array.
                            if (MergeResult.Count != 0)
                            {
                                return MergeResult.ToArray();
                            }
                        }
                        break;
                    case MergeType.FirstPage:
                        // Only the page keyed 1 is read, so a set whose keys start elsewhere finds
                        // nothing here.
                        if (results.PageResults.ContainsKey(1))
                        {
                            if (results.PageResults[1].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                            {
                                return results.PageResults[1].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray();
                            }
                        }
                        break;
                    case MergeType.SecondPage:
                        if (results.PageResults.ContainsKey(2))
                        {
                            if (results.PageResults[2].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                            {
                                return results.PageResults[2].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray();
                            }
                        }
                        break;
                    case MergeType.FirstValid:
                        // Valid matches are gathered from every page in the dictionary's
                        // enumeration order, not just from the first page that has one. A valid
                        // Amount on pages 1 and 3 gives a two-element array.
                        MergeResult = new List<RecognitionResult>();
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            if (pageresults.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$") && c.Value.Valid).Count() != 0)
                            {
                                MergeResult.AddRange(pageresults.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$") && c.Value.Valid).Select(x => x.Value).ToArray());
                            }
                        }
                        if (MergeResult.Count != 0)
                        {
                            return MergeResult.ToArray();
                        }
                        break;
                    case MergeType.LastValid:
                        MergeResult = new List<RecognitionResult>();
                        // LastValid indexes from Count down to 1. With 1-based keys 1..3 it
                        // reads keys 3, 2 and 1.
                        for (int i = results.PageResults.Count; i >= 1; i--)
                        {
                            // Every page from the highest key down contributes its valid matches,
                            // so the array lists later pages first. Keys 1 to Count must all be
                            // present, because the indexer is used without ContainsKey.
                            if (results.PageResults[i].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$") && c.Value.Valid).Count() != 0)
                            {
                                MergeResult.AddRange(results.PageResults[i].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$") && c.Value.Valid).Select(x => x.Value).ToArray());
                            }
                        }
                        if (MergeResult.Count != 0)
                        {
                            return MergeResult.ToArray();
                        }
                        break;
                    case MergeType.LastPage:
                        // LastPage takes the key Count. With keys 1..3 this is key 3, the
                        // last page; ContainsKey only keeps this from throwing.
                        if (results.PageResults.ContainsKey(results.PageResults.Count) && results.PageResults[results.PageResults.Count].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                        {
                            return results.PageResults[results.PageResults.Count].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray();
                        }
                        break;
                    case MergeType.AnyButFirst:
                        // A one-page set returns null at once. With no pages at all, the loop
                        // below does not run, and null follows as well.
                        if (results.PageResults.Count == 1)
                            return null;
                        MergeResult = new List<RecognitionResult>();
                        // Keys 2 to Count are read with the indexer, so each must exist. Their
                        // matches are concatenated in key order, with validity not checked.
                        for (int i = 2; i <= results.PageResults.Count; i++)
                        {
                            if (results.PageResults[i].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                            {
                                MergeResult.AddRange(results.PageResults[i].Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray());
                            }
                        }
                        if (MergeResult.Count != 0)
                        {
                            return MergeResult.ToArray();
                        }
                        break;
                    case MergeType.FirstResult:
                        // All matches from all pages are collected regardless of Valid, in
                        // enumeration order. Unlike the single-result FirstResult, this does not
                        // stop at the first page that has a match.
                        MergeResult = new List<RecognitionResult>();
                        foreach (Dictionary<string, RecognitionResult> page in results.PageResults.Values)
                        {
                            if (page.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                            {
                                MergeResult.AddRange(page.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray());
                            }
                        }
                        if (MergeResult.Count != 0)
                        {
                            return MergeResult.ToArray();
                        }
                        break;
                    // Voting has no implementation and returns null, as does any merge type
                    // without a case here, such as HighestValue.
                    case MergeType.Voting:
                        break;
                }

                return null;
            }
        }

        /// <summary>
        /// Picks the first page whose classified document type is listed and returns all of its
        /// Field matches; prioritized types are searched before plain ones. Pages are visited in
        /// PageResults enumeration order, and only membership in either array matters, not the
        /// order inside it. classificationResult must be set, since page key 4 reads its entry 3.
        /// </summary>
        public RecognitionResult[] GetMultiRecognitionResult(string Field, string[] doctypes, string[] priorizedDoctypes)
        {
            List<RecognitionResult> result = null;

            if (results == null || results.PageResults == null)
                return null;

            if (String.IsNullOrEmpty(Field))
                return null;

            if (priorizedDoctypes != null)
            {
                result = new List<RecognitionResult>();
                // A prioritized page must hold Field under exactly that key, so Amount1 without
                // Amount does not qualify. Numbered variants are still returned once the page
                // qualifies.
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageEntry in results.PageResults) {
                    if (pageEntry.Value.ContainsKey(Field))
                    {
                        if (priorizedDoctypes.Contains(this.classificationResult.PageResults[pageEntry.Key - 1].DocType.DocType))
                        {
                            result.AddRange(pageEntry.Value.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray());
                            // The method returns on the first qualifying page, so matches on later
                            // prioritized pages are not added.
                            return result.ToArray();
                        }
                    }
                }
            }

            // This pass runs only when no prioritized page qualified. Here a page qualifies
            // through any pattern match, so Amount2 alone is enough.
            if (doctypes != null)
            {
                result = new List<RecognitionResult>();
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageEntry in results.PageResults)
                {
                    if (pageEntry.Value.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Count() != 0)
                    {
                        if (doctypes.Contains(this.classificationResult.PageResults[pageEntry.Key - 1].DocType.DocType))
                        {
                            result.AddRange(pageEntry.Value.Where(c => System.Text.RegularExpressions.Regex.IsMatch(c.Value.ItemName, "^" + Field + "[0-9]*$")).Select(x => x.Value).ToArray());
                            return result.ToArray();
                        }
                    }
                }
            }
            // Null when neither array is given or no page qualifies.
            return null;
        }

        /// <summary>
        /// Looks up the result stored under exactly Field, choosing pages by classified document
        /// type. The prioritized pass walks priorizedDoctypes in array order and, within each type,
        /// pages in enumeration order, so earlier listed types win. When justValid is false, an
        /// invalid prioritized hit is returned before plain doctypes are tried. results and
        /// classificationResult are not checked for null here.
        /// </summary>
        public RecognitionResult GetRecognitionResult(string Field, string[] doctypes, string[] priorizedDoctypes, bool justValid)
        {
            List<RecognitionResult> Result = new List<RecognitionResult>();
            if (priorizedDoctypes != null)
            {
                foreach (string doctype in priorizedDoctypes)
                {
                    foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                    {
                        if (x.Value.ContainsKey(Field))
                        {
                            if (doctype == this.classificationResult.PageResults[x.Key - 1].DocType.DocType)
                            {
                                // Invalid hits are kept so that, without justValid, the earliest
                                // of them can still be returned.
                                Result.Add(x.Value[Field]);
                                if (x.Value[Field].Valid)
                                {
                                    return x.Value[Field];
                                }
                            }
                        }
                    }
                }
            }
            if (!justValid)
            {
            
                if (Result.Count > 0)
                {
                    // ElementAt(0) is the first hit found: the earliest page of the
                    // highest-priority type that had the field.
                    return Result.ElementAt(0);
                }
            }
            // The list is reset so that invalid hits from the prioritized pass cannot surface from
            // the plain pass.
            Result = new List<RecognitionResult>();
            if (doctypes != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                {
                    if (x.Value.ContainsKey(Field))
                    {
                        // Plain doctypes are tested by membership only, page by page. The first
                        // valid hit returns at once, and invalid hits are remembered as before.
                        if (doctypes.Contains(this.classificationResult.PageResults[x.Key - 1].DocType.DocType))
                        {
                            Result.Add(x.Value[Field]);
                            if (x.Value[Field].Valid)
                            {
                                return x.Value[Field];
                            }
                        }
                    }
                }
            }
            if (!justValid)
            {
                if (Result.Count > 0)
                {
                    return Result.ElementAt(0);
                }
            }


            // Null when justValid is set and no valid hit exists, or when no page matched at all.
            return null;
        }

        /// <summary>
        /// Returns a single result stored under exactly Field, or null. When both a classification
        /// result and doctypes are present, the merge type only decides whether the doctype lookup
        /// demands a valid result (FirstValid) or accepts the first hit of any validity. Otherwise
        /// the switch reads Field from pages picked by the merge type.
        /// </summary>
        public RecognitionResult GetRecognitionResult(MergeType mergeType, string Field, string[] doctypes, string[] priorizedDoctypes)
        {
            RecognitionResult result = null;
            // With classificationResult set but doctypes null, this falls back to the merge-type
            // switch. Prioritized types alone therefore never reach the doctype lookup from here.
            if (this.classificationResult != null && doctypes != null)
            {
                if (mergeType == MergeType.FirstValid)
                {
                    result = this.GetRecognitionResult(Field, doctypes, priorizedDoctypes, true);
                }
                else
                {
                    result = this.GetRecognitionResult(Field, doctypes, priorizedDoctypes, false);
                }
            }
            else
            {
                // These null checks for results and Field guard only the merge-type branch.
                if (results == null || results.PageResults == null)
                    return null;

                if (String.IsNullOrEmpty(Field))
                    return null;

                switch (mergeType)
                {
                    case MergeType.DocumentPage:
                        // Returns the first listed page, in documentPages order, that holds Field,
                        // valid or not. With pages [3, 1] and Field on both, page 3's result is
                        // returned.
                        if (documentPages != null)
                        {
                            foreach (int page in documentPages)
                            {
                                if (results.PageResults.ContainsKey(page) && results.PageResults[page].ContainsKey(Field))
                                {
                                    return results.PageResults[page][Field];
                                }
                            }
                        }
                        break;
                    case MergeType.FirstPage:
                        if (results.PageResults.ContainsKey(1))
                        {
                            if (results.PageResults[1].ContainsKey(Field))
                            {
                                return results.PageResults[1][Field];
                            }
                        }
                        break;
                    case MergeType.SecondPage:
                        if (results.PageResults.ContainsKey(2))
                        {
                            if (results.PageResults[2].ContainsKey(Field))
                            {
                                return results.PageResults[2][Field];
                            }
                        }
                        break;
                    case MergeType.FirstValid:
                        // Erst suchen ob ein Page dieses Feld enhält und der Wert als Barcode gelesen wurde. 
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            // Both passes walk pages in enumeration order. A valid barcode result
                            // on a later page therefore beats a valid non-barcode result on page
                            // 1.
                            if (pageresults.ContainsKey(Field) && pageresults[Field].Valid && pageresults[Field].RecognitionType == RecognitionType.Barcode)
                            {
                                return pageresults[Field];
                            }
                        }

                        // Falls nicht vorhanden einfach den Result verwenden.
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            if (pageresults.ContainsKey(Field) && pageresults[Field].Valid)
                            {
                                return pageresults[Field];
                            }
                        }
                        break;
                    case MergeType.LastValid:
                        // The same Count down to 1 indexing as in the multi-result LastValid
                        // applies here.
                        for (int i = results.PageResults.Count; i >= 1; i--)
                        {
                            // The first valid Field found going down from key Count is returned.
                            // With valid Field on pages 1 and 3, the page 3 result comes back.
                            if (results.PageResults[i].ContainsKey(Field) && results.PageResults[i][Field].Valid)
                            {
                                return results.PageResults[i][Field];
                            }
                        }
                        break;
                    case MergeType.LastPage:
                        // Returns Field from the page keyed Count, whatever its validity.
                        if (results.PageResults.ContainsKey(results.PageResults.Count) && results.PageResults[results.PageResults.Count].ContainsKey(Field))
                        {
                            return results.PageResults[results.PageResults.Count][Field];
                        }
                        break;
                    case MergeType.AnyButFirst:
                        // Null for a one-page set. Otherwise this returns the first page from key
                        // 2 upward that holds Field, valid or not.
                        if (results.PageResults.Count == 1)
                            return null;
                        for (int i = 2; i <= results.PageResults.Count; i++)
                        {
                            if (results.PageResults[i].ContainsKey(Field))
                            {
                                return results.PageResults[i][Field];
                            }

                        }
                        break;
                    case MergeType.FirstResult:
                        // Returns the first page in enumeration order that holds Field, without
                        // looking at Valid.
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            if (pageresults.ContainsKey(Field))
                            {
                                return pageresults[Field];
                            }
                        }
                        break;
                    case MergeType.Voting:
                        break;
                    case MergeType.HighestValue:
                        // Converts each page's Field text to an amount with the culture of
                        // identifier 1031 and keeps the result with the largest amount. Texts for
                        // which ConvertAmount gives no value are skipped. For equal amounts the
                        // first page seen is kept, so amounts 10, 25, 25 on pages 1 to 3 return
                        // page 2's result.
                        Dictionary<decimal, RecognitionResult> valuesList = new Dictionary<decimal, RecognitionResult>();
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            if(pageresults.ContainsKey(Field))
                            {
                                RecognitionResult singleResult = pageresults[Field];
                                decimal? value = singleResult.Text.ConvertAmount(new CultureInfo(1031));
                                if (value.HasValue)
                                {
                                    if (!valuesList.ContainsKey(value.Value))
                                    {
                                        valuesList.Add(value.Value, singleResult);
                                    }
                                }
                            }
                        }
                        if(valuesList.Count > 0)
                        {
                            // The dictionary keys are distinct amounts, so ordering them
                            // descending leaves exactly one first entry.
                            return valuesList.OrderByDescending(c => c.Key).First().Value;
                        }
                        break;
                }
                // Every switch case that finds nothing ends here with null.
                return null;
            }
            // Reached only from the doctype branch, carrying whatever that lookup returned.
            return result;
        }
        
        /// <summary>
        /// Tries the merge types in array order and returns the first non-null match array as is.
        /// Null when the array is null, Field is empty, or no type matches. With a classification
        /// result set, every iteration runs the same doctype lookup, so the order of merge types
        /// has no effect.
        /// </summary>
        public RecognitionResult[] GetMultiRecognitionResults(MergeType[] mergeTypes, string Field, string[] doctypes, string[] priorizedResults)
        {
            if (mergeTypes == null)
                return null;

            if (String.IsNullOrEmpty(Field))
                return null;

            List<RecognitionResult> result = new List<RecognitionResult>();

            foreach (MergeType mergeType in mergeTypes)
            {
                RecognitionResult[] solution = GetMultiRecognitionResult(mergeType, Field, doctypes, priorizedResults);
                if (solution != null)
                {
                    result.AddRange(solution);
                    return result.ToArray();
                }
            }
            if (result.Count != 0)
                return result.ToArray();
            return null;
        }

        /// <summary>
        /// Returns the first non-null single result over the merge types, in order. Without a
        /// classification result, [FirstValid, FirstResult] returns a valid Field when one exists
        /// and otherwise any Field. Null when results or the array is null.
        /// </summary>
        public RecognitionResult GetRecognitionResult(MergeType[] mergeTypes, string Field, string[] doctypes, string[] priorizedDoctypes)
        {
            if (results == null)
                return null;

            if (mergeTypes == null)
                return null;

            foreach (MergeType mergeType in mergeTypes)
            {
                RecognitionResult result = this.GetRecognitionResult(mergeType, Field, doctypes, priorizedDoctypes);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// For each merge type in order, gathers the match arrays of all Fieldnames and returns
        /// their concatenation as soon as one merge type finds every field. With [A, B], if
        /// FirstPage finds only A but FirstResult finds both, the FirstResult matches of A then B
        /// are returned. Otherwise the list gathered for the last merge type is returned, possibly
        /// empty rather than null.
        /// </summary>
        public RecognitionResult[] GetMultiRecognitionResults(MergeType[] mergeTypes, string[] Fieldnames, bool forceOnePage, string[] doctypes, string[] priorizedResults)
        {
            List<RecognitionResult> result = null;
            foreach (MergeType mergeType in mergeTypes)
            {
                // valid counts the fields that got a non-null answer. GetMultiRecognitionResult
                // returns null rather than an empty array, so each non-null answer adds at least
                // one result.
                Int32 valid = 0;
                result = new List<RecognitionResult>();
                foreach (string fieldname in Fieldnames)
                {
                    RecognitionResult[] res = GetMultiRecognitionResult(mergeType, fieldname, doctypes, priorizedResults);
                    if (res != null)
                    {
                        result.AddRange(res);
                        if (result.Count != 0)
                            valid++;
                    }
                }
                if (valid == Fieldnames.Length)
                {
                    if (result.Count != 0)
                        return result.ToArray();
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Finds results for several field names in three stages and returns from the first stage
        /// that succeeds. Stage one looks for all fields on one page, stage two for every field
        /// under one merge type, and stage three takes whatever each field yields under any merge
        /// type. Null when either array is null or nothing at all is found.
        /// </summary>
        public RecognitionResult[] GetRecognitionResult(MergeType[] mergeTypes, string[] Fieldnames, bool forceOnePage, string[] doctypes, string[] priorizedDoctypes)
        {
            List<RecognitionResult> partResult;
            Int32 tempPage;
            if (mergeTypes == null)
                return null;

            if (Fieldnames == null)
                return null;


            foreach (MergeType mergeType in mergeTypes)
            {
                // Stage one: merge types are tried in order, and the first that finds every field
                // on a single page wins.
                RecognitionResult[] result = this.GetRecognitionResultFromOnePage(mergeType, Fieldnames, doctypes, priorizedDoctypes);
                if (result != null)
                    return result;
            }

            
            // Stage two: a merge type succeeds only if each field alone gets a result, possibly
            // from different pages. FirstValid finding A on page 1 and B on page 3 returns both.
            foreach (MergeType mergeType in mergeTypes)
            {
                partResult = new List<RecognitionResult>();
                foreach (string field in Fieldnames)
                {
                    RecognitionResult result = this.GetRecognitionResult(mergeType, field, doctypes, priorizedDoctypes);
                    if (result != null)
                        partResult.Add(result);
                }
                if (partResult.Count == Fieldnames.Length)
                    return partResult.ToArray();
            }

            // Falls nichts gefunden wird alle Felder mit den der Mergtypes durchsuchen.
            partResult = new List<RecognitionResult>();
            tempPage = -1;
            // Stage three: merge types form the outer loop, so for each field the first merge type
            // yielding something decides. With [FirstPage, LastPage], page 1 holding only A and
            // the last page only B, the result is A from page 1, then B.
            foreach (MergeType mergeType in mergeTypes)
            {
                foreach (string field in Fieldnames)
                {
                    RecognitionResult result = this.GetRecognitionResult(mergeType, field, doctypes, priorizedDoctypes);
                    if (result != null)
                    {
                        if (tempPage == -1)
                            tempPage = result.Page;
                        // A result is skipped when the list already holds that object, or already
                        // holds an entry whose ItemName equals the current field name.
                        if (result != null && !partResult.Contains(result) && partResult.Where(c => c.ItemName == field).Count() == 0)
                        {
                            partResult.Add(result);
                        }
                    }
                }
            }
            // This answer can be partial, holding fewer results than Fieldnames.
            if (partResult.Count > 0)
                return partResult.ToArray();

           
            return null;
        }

        /// <summary>
        /// Returns all Fields, in the given order, from the first page that holds every one of them
        /// and whose classified type is prioritized. Failing that, it uses the first such page with
        /// a plain doctype, and otherwise returns null. Validity is not checked, and type lists are
        /// tested by membership only. classificationResult must be set, because page key k reads
        /// its entry k - 1.
        /// </summary>
        public RecognitionResult[] GetRecognitionResultFromOnePage(string[] Fields, string[] doctypes, string[] priorizedDoctypes)
        {
            List<RecognitionResult> Result = null;

            if (priorizedDoctypes != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                {
                    Result = new List<RecognitionResult>();
                    if (priorizedDoctypes.Contains(this.classificationResult.PageResults[x.Key - 1].DocType.DocType))
                    {
                        // The inner loop stops at the first missing field, so the Count comparison
                        // is true only when every field was found. With Fields [A, B, C] and B
                        // missing, one result is left and the page is passed over.
                        foreach (string fieldname in Fields)
                        {
                            if (x.Value.ContainsKey(fieldname))
                            {
                                Result.Add(x.Value[fieldname]);
                                continue;
                            }
                            break;
                        }
                        if (Result.Count == Fields.Length)
                            return Result.ToArray();
                    }
                }
            }

            // Reached only when no prioritized page held all fields. This pass rescans every page
            // against the plain doctypes.
            if (doctypes != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                {
                    Result = new List<RecognitionResult>();
                    if (doctypes.Contains(this.classificationResult.PageResults[x.Key - 1].DocType.DocType))
                    {
                        foreach (string fieldname in Fields)
                        {
                            if (x.Value.ContainsKey(fieldname))
                            {
                                Result.Add(x.Value[fieldname]);
                                continue;
                            }
                            break;
                        }
                        if (Result.Count == Fields.Length)
                            return Result.ToArray();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns results for every one of Fields from a single page picked by mergeType, or null.
        /// With a classification result, the doctype overload decides and mergeType is ignored.
        /// Each case stops at the first field that fails and accepts a page only when the list
        /// length equals Fields.Length.
        /// </summary>
        public RecognitionResult[] GetRecognitionResultFromOnePage(MergeType mergeType, string[] Fields, string[] doctypes, string[] priorizedDoctypes)
        {
            if (results == null || results.PageResults == null)
                return null;
            if (Fields == null || Fields.Length == 0)
                return null;

            List<RecognitionResult> partResult = null;

            if (this.classificationResult != null)
            {
                return this.GetRecognitionResultFromOnePage(Fields, doctypes, priorizedDoctypes);
            }
            else
            {
                switch (mergeType)
                {
                    case MergeType.DocumentPage:
                        // Before a field is taken from the listed page, every page is searched for
                        // a valid result of that field, and finding one stops the field loop. This
                        // case therefore returns only when none of the fields is valid on any page
                        // and the listed page holds them all.
                        if (documentPages != null)
                        {
                            foreach (int page in documentPages)
                            {
                                partResult = new List<RecognitionResult>();
                                foreach (string fieldname in Fields)
                                {
                                    Boolean defValid = false;
                                    foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                                    {
                                        if (x.Value.ContainsKey(fieldname))
                                        {
                                            if (x.Value[fieldname].Valid)
                                            {
                                                defValid = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (defValid)
                                    {
                                        break;
                                    }
                                    if (results.PageResults.ContainsKey(page) && results.PageResults[page].ContainsKey(fieldname))
                                    {
                                        partResult.Add(results.PageResults[page][fieldname]);
                                        continue;
                                    }
                                    break;
                                }
                                if (partResult.Count == Fields.Length)
                                    return partResult.ToArray();
                            }
                        }
                        break;
                    case MergeType.FirstPage:
                        // All fields must be on page key 1; validity is not checked.
                        if (results.PageResults.ContainsKey(1))
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                if (results.PageResults[1].ContainsKey(fieldname))
                                {
                                    partResult.Add(results.PageResults[1][fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }
                        break;
                    case MergeType.SecondPage:
                        if (results.PageResults.ContainsKey(2))
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                if (results.PageResults[2].ContainsKey(fieldname))
                                {
                                    partResult.Add(results.PageResults[2][fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }
                        break;
                    case MergeType.FirstValid:
                        // Erst suchen ob ein Page dieses Feld enhält und der Wert als Barcode gelesen wurde. 
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                // In this pass a page qualifies only when every field on it is
                                // valid and read as a barcode. A single non-barcode field sends
                                // the search on to the second pass.
                                if (pageresults.ContainsKey(fieldname) && pageresults[fieldname].Valid && pageresults[fieldname].RecognitionType == RecognitionType.Barcode)
                                {
                                    partResult.Add(pageresults[fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }

                        // Falls nicht vorhanden einfach den Result verwenden.
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                // Second pass: the first page on which every field is valid,
                                // whatever the recognition type.
                                if (pageresults.ContainsKey(fieldname) && pageresults[fieldname].Valid)
                                {
                                    partResult.Add(pageresults[fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }
                        break;
                    case MergeType.LastValid:
                        // Pages are taken from key Count down, and the first with every field
                        // valid wins. Keys 1 to Count all need to exist for the indexer.
                        for (int i = results.PageResults.Count; i >= 1; i--)
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                if (results.PageResults[i].ContainsKey(fieldname) && results.PageResults[i][fieldname].Valid)
                                {
                                    partResult.Add(results.PageResults[i][fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }
                        break;
                    case MergeType.LastPage:
                        // All fields must sit on the page keyed Count; validity is not checked.
                        partResult = new List<RecognitionResult>();
                        foreach (string fieldname in Fields)
                        {
                            // The same Count key is used as in LastPage above, so with keys
                            // 1..3 this reads page 3.
                            if (results.PageResults.ContainsKey(results.PageResults.Count) && results.PageResults[results.PageResults.Count].ContainsKey(fieldname))
                            {
                                partResult.Add(results.PageResults[results.PageResults.Count][fieldname]);
                                continue;
                            }
                            break;
                        }
                        if (partResult.Count == Fields.Length)
                            return partResult.ToArray();
                        break;
                    case MergeType.AnyButFirst:
                        // A one-page set returns null before any field is examined.
                        if (results.PageResults.Count == 1)
                            return null;

                        partResult = new List<RecognitionResult>();
                        foreach (string fieldname in Fields)
                        {
                            // AnyButFirst here collects a field from every later page. A field on
                            // two pages adds two entries, and the collected set is then discarded, so it
                            // only succeeds when each field appears exactly once after the first
                            // page.
                            int before = partResult.Count;
                            for (int i = 2; i <= results.PageResults.Count; i++)
                            {
                                if (results.PageResults[i].ContainsKey(fieldname))
                                {
                                    partResult.Add(results.PageResults[i][fieldname]);
                                }
                            }
                            // With Fields [A, B], A on page 2 only and B on pages 2 and 3, A adds
                            // one entry and B adds two. The list is cleared and null follows.
                            if (partResult.Count != before + 1)
                            {
                                partResult.Clear();
                                break;
                            }
                        }
                        if (partResult.Count == Fields.Length)
                            return partResult.ToArray();
                        
                        break;
                    case MergeType.FirstResult:
                        // As in DocumentPage, a field with a valid result on any page stops the
                        // field loop. This case returns the first page, in enumeration order, that
                        // holds all fields, but only when none of them is valid anywhere.
                        foreach (Dictionary<string, RecognitionResult> pageresults in results.PageResults.Values)
                        {
                            partResult = new List<RecognitionResult>();
                            foreach (string fieldname in Fields)
                            {
                                Boolean isValid = false;
                                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> x in results.PageResults)
                                {
                                    if (x.Value.ContainsKey(fieldname))
                                    {
                                        if (x.Value[fieldname].Valid)
                                        {
                                            isValid = true;
                                            break;
                                        }
                                    }
                                }
                                if (isValid)
                                {
                                    break;
                                }
                                if (pageresults.ContainsKey(fieldname))
                                {
                                    partResult.Add(pageresults[fieldname]);
                                    continue;
                                }
                                break;
                            }
                            if (partResult.Count == Fields.Length)
                                return partResult.ToArray();
                        }
                        break;
                    // Voting, and HighestValue, which has no case here, return null.
                    case MergeType.Voting:
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Direct lookup of fieldName on one page key, returning null when either the page or the
        /// field is absent. Results must be set, since it is dereferenced here.
        /// </summary>
        internal RecognitionResult GetRecognitionResult(string fieldName, int page)
        {
            if (Results.PageResults.ContainsKey(page) && Results.PageResults[page].ContainsKey(fieldName))
            {
                return Results.PageResults[page][fieldName];
            }
            else
                return null;
        }

        /// <summary>
        /// Stores a cloned result under fieldName in Results.Fields, replacing any earlier entry of
        /// that name. A null result is ignored. Unlike the other overloads, no export-name renaming
        /// happens.
        /// </summary>
        public void AddToResults(RecognitionResult result, string fieldName)
        {
            if (result == null)
                return;

            // ItemName is set on the object Clone returns rather than on the argument.
            result = (RecognitionResult)result.Clone();
            result.ItemName = fieldName;

            if (this.results != null && this.Results != null)
            {
                if (this.results.Fields == null)
                    this.results.Fields = new Dictionary<string, RecognitionResult>();

                if (this.results.Fields.ContainsKey(result.ItemName))
                {
                    this.results.Fields[result.ItemName] = result;
                }
                else
                {
                    this.results.Fields.Add(result.ItemName, result);
                }
            }
        }

        /// <summary>
        /// Empty here; virtual so that a derived merger can supply the merging step.
        /// </summary>
        public virtual void MergeResults()
        {
        }

        /// <summary>
        /// Assigning a new set redirects every lookup and every AddToResults call to it.
        /// </summary>
        public RecognitionResultSet Results
        {
            get
            {
                return this.results;
            }
            set
            {
                this.results = value;
            }
        }

        public FieldConfigurationSet FieldConfigurationSet
        {
            get
            {
                return this.fieldConfigurationSet;
            }
            set
            {
                this.fieldConfigurationSet = value;
            }
        }

        /// <summary>
        /// Returns null in this class; a copy comes only from a derived class that overrides it.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }
    }
}
