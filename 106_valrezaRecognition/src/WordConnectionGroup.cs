/*
 * Combines the results of its recognition steps into candidate combinations, keeps those whose
 * bounding box stays within GroupHeight and GroupWidth, and picks the winners. Analyze runs each
 * step on the user's selected OCR items, then treats all selected items, each scored 100, as one
 * candidate. Process runs each step's own Process and builds candidates from their FinalResults
 * through buildPossibleResults. Both then share one evaluation path: isBadResult drops
 * combinations whose OCR items share no inner items, Exclusion rules null out candidates, a
 * DirectHit rule accepts one at once, and the rest are ordered by the result sorter or by summed
 * points.
 */
namespace valreza.Recognition
{
    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.ValbeNor.Recognition.RuleProvider;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.RuleProvider;
    using valreza.Recognition.ResultSorter;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// In dieser Gruppe können Recognition Fields und Literals miteinander verknüpft werden. Die Elemente die eine bestimmten Umkreis sind
    /// werden zusämmen gefasst und weiter in eine Expert geschickt, welche prüft, ob die Ergebnisse die sie erhält, im Zusammenhang stehen.
    /// </summary>
    [Serializable()]
    public class WordConnectionGroup : RecognitionBase
    {

        /// <summary>
        /// Serialized through GroupName; it does not appear in the shown evaluation logic.
        /// </summary>
        private string groupName;
        /// <summary>
        /// Maximum vertical extent of a candidate, in the units of RecognitionResult.Region,
        /// measured as largest Bottom minus smallest Top and compared with a strict less-than, so a
        /// span of exactly 400 is rejected.
        /// </summary>
        private int groupHeight = 400;
        /// <summary>
        /// Maximum horizontal extent of a candidate, measured as largest Right minus smallest Left,
        /// again with a strict less-than.
        /// </summary>
        private int groupWidth = 3000;
        /// <summary>
        /// Applied in list order to every candidate that passes isBadResult; the list is created
        /// here and only exposed through the getter, so callers fill it in place.
        /// </summary>
        private List<IRuleProvider> rules = new List<IRuleProvider>();
        /// <summary>
        /// Gibt die Possiblen Results zurück, iteriert durch die registrierten RecognitionSteps und kombiniert die Ergebnisse. 
        /// Hieran wird auch die "Window" Einstellungen und den Bedingungen beachtet. Wenn die Ergebnisse anhand dieser Einstellungen 
        /// nicht angezeigt werden können/dürfen, wird ein leeres Ergebnis zurück geliefert.
        /// 
        /// Daher ist das Ergebnis von "Analyze" und von "Resultsarray" nicht immer identisch. 
        /// </summary>
        [ShowTestResults("Candidates", false)]
        private RecognitionResult[][] resultsArray;
        /// <summary>
        /// When null, candidates are ordered by the sum of their Points instead.
        /// </summary>
        private IResultSorter resultSorter;
        /// <summary>
        /// Höhe der Gruppe
        /// </summary>
        [Browsable(true)]
        [SerializeToScript]
        public int GroupHeight
        {
            get { return groupHeight; }
            set { groupHeight = value; }
        }
        /// <summary>
        /// Der Name dieser Gruppe
        /// </summary>
        [Browsable(false)]
        [SerializeToScript]
        public string GroupName { get { return groupName; } set { groupName = value; } }
        /// <summary>
        /// Breite der Gruppe
        /// </summary>
        [Browsable(true)]
        [SerializeToScript]
        public int GroupWidth
        {
            get { return groupWidth; }
            set { groupWidth = value; }
        }
        /// <summary>
        /// Enthält die Komponente zur Sortierung der Leistungen, wenn in Phase 2 mehrere mögliche Ergebnisse gefunden worden sind.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript(null, true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object ResultSorter
        {
            get { return resultSorter; }
            // The cast uses "as", so assigning an object that does not implement IResultSorter
            // leaves the field null and switches to the points ordering.
            set { resultSorter = value as IResultSorter; }
        }
        /// <summary>
        /// Enthält die Regeln mit welchem die Ergebnisse validiert und Ignoriert werden sollen.
        /// </summary>
        [Browsable(false)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public List<IRuleProvider> Rules
        {
            get
            {
                // Returns the live list, so additions by the caller change which rules Analyze and
                // Process apply.
                return rules;
            }
        }
        /// <summary>
        /// Analysiert die verknüpften RecognitionFields und LiteralFields und bindet deren Ergebnisse anhand des Window Verhältnisses in die Anzeige,
        /// die durch den Nutzer aufgerufen wurden.
        /// </summary>
        /// <param name="SelectedItems"></param>
        /// <param name="AnalyzeResult"></param>
        /// <param name="Page"></param>
        public override void Analyze(Dictionary<string, OcrItem> SelectedItems, ScriptAnalyzeResult AnalyzeResult, int Page)
        {
            // Page is stored even when AnalyzeResult is null and the method returns at once.
            this.Page = Page;
            if (AnalyzeResult == null)
                return;

            PrepareForAnalyze(AnalyzeResult);
            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Kein Wort ausgewählt", "", "Bitte ziehen Sie ein Wort in das Result Fenster", this.ItemName, Identifier.ToString(), this.GetType(), this));
                return;
            }
            // Both fields are reset on every run so candidates and winners of a previous run do
            // not leak into this one.
            finalResult = new List<RecognitionResult[]>();
            resultsArray = null;
            //In der ersten Phase werden die Recognitionsteps einmal ausgeführt. Danach wird ein gemeinsames, möglichst 
            //Sinnvolles Ergebnis zusammen geschustert.
            int i = 0;
            // Each step is analysed in order, and its result is added before the success check.
            // The loop stops at the first step whose result reports no success.
            foreach (var item in RecognitionSteps)
            {
                // Each step gets PreSetRecognitionObjects before and PostSetRecognitionObjects
                // after its Analyze, with its own child ScriptAnalyzeResult added to the group's
                // result list even if it failed.
                item.PreSetRecognitionObjects(this);
                ScriptAnalyzeResult result = new ScriptAnalyzeResult("Recognition field", "", "", item.ItemName, item.Identifier.ToString(), item.GetType(), this);
                item.Analyze(SelectedItems, result, Page);
                AnalyzeResult.Results.Add(result);
                item.PostSetRecognitionObjects(this);
                // A failing step adds a message and ends the analysis, so later steps are not run
                // and no candidate is built.
                if (!result.Succeed)
                {
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Für das Feld " + item.ItemName + "wurden kein Ergebniss gefunden.", "", "Bitte analysieren Sie Ihre Feldeinstellungen.", this.ItemName, this.Identifier.ToString(), this.GetType(), this));
                    return;
                }
            }
            // Only one candidate is built here: all selected items together, in the dictionary's
            // enumeration order, not the steps' own results.
            resultsArray = new RecognitionResult[1][];
            resultsArray[0] = new RecognitionResult[SelectedItems.Values.Count];

            i = 0;
            foreach (var item in SelectedItems)
            {
                // Every selected item is converted with the fixed score 100, so in the points
                // ordering a candidate of n items sums to 100 times n.
                resultsArray[0][i] = item.Value.ToRecognitionResult(item.Key, 100);
                i++;
            }

            // Window filter; for example regions with tops 100 and 150 and bottoms 130 and 520
            // span 520 - 100 = 420, which is not below 400, so the candidate is removed and the
            // message below is reported.
            resultsArray = resultsArray.Where(x => x.Max(c => c.Region.Bottom) - x.Min(c => c.Region.Top) < groupHeight && x.Max(c => c.Region.Right) - x.Min(c => c.Region.Left) < groupWidth).ToArray();
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Kandidaten Region entsprechen nicht der eingestellen Gruppenhöhe und Breite", "", "", this.ItemName, Identifier.ToString(), this.GetType(), this));
                return;
            }
            else if (resultsArray != null && resultsArray.Length > 0)
            {
                for (int i2 = 0; i2 < resultsArray.Length; i2++)
                {
                    // A candidate rejected by isBadResult is nulled and never reaches the rules or
                    // the sorter.
                    if (!this.isBadResult(this.resultsArray[i2]))
                    {
                        foreach (var rule in this.rules)
                        {
                            // An Exclusion rule earlier in the list may have nulled this
                            // candidate; the break stops the remaining rules from running on a
                            // null array.
                            if (this.resultsArray[i2] == null)
                                break;
                            // An Exclusion rule removes the candidate when Validate returns true;
                            // rules of other types are not applied here unless they are DirectHit.
                            if (rule.RuleType == RuleTypes.Exclusion)
                            {
                                if (rule.Validate(this.resultsArray[i2]))

                                    this.resultsArray[i2] = null;
                            }
                            else if (rule.RuleType == RuleTypes.DirectHit && rule.Validate(this.resultsArray[i2]))
                            {
                                // A DirectHit ends the whole analysis: this candidate goes to
                                // finalResult, Succeed is set, and later candidates and the sorter
                                // are skipped.
                                this.finalResult.Add(this.resultsArray[i2]);
                                this.Succeed = true;
                                return;
                            }
                        }
                    }
                    else
                    {
                        this.resultsArray[i2] = null;
                    }
                }

                // Candidates nulled above are filtered out in both branches below, by the Where
                // clause or by the sorter.
                if (this.resultSorter == null)
                {
                    //erstmal als Daumenregel die höchste Punktzahl nehmen.
                    var sorted = (this.resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points)));
                    // Example: sums of 170 and 150 points put the 170 candidate first; Count
                    // enumerates the ordered query, which is evaluated again when it is read
                    // below.
                    if (sorted.Count() != 0)
                    {
                        // Without GetMultiResults only the highest-scoring candidate is kept.
                        if (!this.GetMultiResults)
                        {
                            this.FinalResults.Add(sorted.ElementAt(0));
                            this.Succeed = true;
                        }
                        else
                        {
                            foreach (var current in sorted)
                            {
                                foreach (var item in current)
                                {
                                    // Results that still have ArrayIndex 0 get the next index for
                                    // their ItemName from _results and are marked as multi-field
                                    // entries, so several results under one name can be told
                                    // apart.
                                    if (item.ArrayIndex == 0)
                                    {
                                        int index = this._results.GetNextIndex(item.ItemName);
                                        item.ArrayName = item.ItemName;
                                        item.ArrayIndex = index;
                                        item.MultiField = true;
                                    }
                                }
                                // A single-result candidate is only added while its OCR item is
                                // not yet Recognized; candidates with two or more results are
                                // always added.
                                if (current.Count() == 1 && !current[0].LinkedOcrItem.Recognized)
                                {
                                    this.FinalResults.Add(current);
                                }
                                else
                                {
                                    if (current.Count() != 1)
                                        FinalResults.Add(current);
                                }
                                //sondersystem: Spezielles Ergebnis weil da ergebnis irgendwie nicht "wehtun kann"! 
                                if (current.Count() == 1 && !current[0].LinkedOcrItem.Recognized)
                                {
                                    // Marking the OCR item Recognized makes any later
                                    // single-result candidate on the same OCR item be skipped by
                                    // the check above.
                                    current[0].LinkedOcrItem.Recognized = true;
                                }
                            }
                        }
                        // Succeed is set whenever at least one candidate survived, even if every
                        // single-result candidate was skipped as already recognized.
                        this.Succeed = true;
                    }
                }
                else
                {
                    // The sorter is prepared with this group before SortResults and receives the
                    // array including its nulled entries.
                    resultSorter.PreSetRecognitionObjects(this);
                    var results = resultSorter.SortResults(resultsArray);
                    // A null or empty array from the sorter leaves Succeed unset, so the group
                    // reports no result.
                    if (results != null && results.Length > 0)
                    {
                        if (!GetMultiResults)
                        {
                            // The sorter's first entry is taken as the best candidate.
                            FinalResults.Add(results[0]);
                            Succeed = true;
                            return;
                        }
                        else
                        {
                            foreach (var item in results)
                            {
                                foreach (var item1 in item)
                                {
                                    if (item1.ArrayIndex == 0)
                                    {
                                        var index = _results.GetNextIndex(item1.ItemName);
                                        item1.ArrayName = item1.ItemName;
                                        item1.ArrayIndex = index;
                                        item1.MultiField = true;
                                    }
                                }
                                // In this branch Succeed is set per added candidate, so if every
                                // candidate is skipped Succeed stays unchanged.
                                if (item.Count() == 1 && !item[0].LinkedOcrItem.Recognized)
                                {
                                    FinalResults.Add(item);
                                    Succeed = true;
                                }
                                else
                                {
                                    if (item.Count() != 1)
                                    {
                                        FinalResults.Add(item);
                                        Succeed = true;
                                    }
                                }
                                if (item.Count() == 1 && !item[0].LinkedOcrItem.Recognized)
                                {
                                    // Same recognized marker as in the points branch, keeping one
                                    // OCR item from being reported twice as a single-result
                                    // candidate.
                                    item[0].LinkedOcrItem.Recognized = true;
                                }
                            }
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Returns true when some pair of results in the candidate links to InnerItems lists that
        /// are different references and either one is null or they share no OcrItem; two null lists
        /// count as the same reference and pass, and a null candidate is never bad.
        /// </summary>
        private bool isBadResult(RecognitionResult[] result)
        {
            if (result != null)
            {
                for (int y = 0; y < result.Length; y++)
                {
                    for (int z = y + 1; z < result.Length; z++)
                    {
                        // The two ContainsAny calls test the overlap in both directions; for
                        // example lists {a, b} and {b, c} share b and keep the pair, while {a} and
                        // {c} make the candidate bad.
                        if (result[y].LinkedOcrItem.InnerItems != result[z].LinkedOcrItem.InnerItems && (result[y].LinkedOcrItem.InnerItems == null || result[z].LinkedOcrItem.InnerItems == null || !ContainsAny(result[z].LinkedOcrItem.InnerItems, result[y].LinkedOcrItem.InnerItems)) && (result[z].LinkedOcrItem.InnerItems == null || result[y].LinkedOcrItem.InnerItems == null || !ContainsAny(result[y].LinkedOcrItem.InnerItems, result[z].LinkedOcrItem.InnerItems)))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as one element of list1 is found in list2 by List.Contains; empty
        /// list1 gives false.
        /// </summary>
        private bool ContainsAny(List<OcrItem> list1, List<OcrItem> list2)
        {
            foreach (var item in list1)
            {
                if (list2.Contains(item))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Fills resultsArray from the steps' FinalResults; with any step count other than one or
        /// two, or when either of two steps has no results, resultsArray keeps the null set by
        /// Process and no candidate is evaluated.
        /// </summary>
        void buildPossibleResults(int numberofFields)
        {
            if (RecognitionSteps.Count == 1)
            {
                // With one step its FinalResults become the candidates directly, without the
                // window filter.
                resultsArray = this.RecognitionSteps[0].FinalResults.ToArray();
            }
            else if (RecognitionSteps.Count == 2)
            {
                //Im Fall das nur zwei mögliche Ergebnisse da sind.
                if (this.RecognitionSteps[0].FinalResults.Count != 0 && this.RecognitionSteps[1].FinalResults.Count != 0)
                {
                    // Each step's result arrays are flattened into one array with Union, dropping
                    // duplicates, and then every pair of one result from each step forms a
                    // two-result candidate; for example [[r1],[r2]] and [[s1]] give [r1,s1] and
                    // [r2,s1].
                    var results = this.RecognitionSteps[0].FinalResults.Aggregate((a1, a2) => a1.Union(a2).ToArray()).SelectMany(a => this.RecognitionSteps[1].FinalResults.Aggregate((b1, b2) => b1.Union(b2).ToArray()), (a, b) => new RecognitionResult[] { a, b });
                    // The same height and width window as in Analyze is applied to each pair.
                    resultsArray = (results.Where(x => x.Max(c => c.Region.Bottom) - x.Min(c => c.Region.Top) < groupHeight && x.Max(c => c.Region.Right) - x.Min(c => c.Region.Left) < groupWidth).ToArray());
                }
            }
        }


        /// <summary>
        /// Gibt den Namen dieses Groups.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "WordConnection Group " + this.ItemName;
        }

        /// <summary>
        /// Macht eine Kopie dieses Objektes.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copying is delegated entirely to CloneObject.
            CloneObject co = new CloneObject();
            return co.Clone(this);
        }

        /// <summary>
        /// Messung der Verarbeitungszeit.
        /// </summary>
        /// <param name="timeResults"></param>
        /// <returns></returns>
        public override int Process(ScriptTimeResult timeResults)
        {
            // The stopwatch covers the steps' own processing, candidate building, rules and
            // sorting.
            Stopwatch st = new Stopwatch();
            st.Start();

            // Product of the steps' result counts, for example 3 and 2 give 6; a step with no
            // results ends Process before the product is used.
            int numberOfFields = 1;
            try
            {
                finalResult = new List<RecognitionResult[]>();
                resultsArray = null;

                // Every step is flagged as a link field and records its timing in a new entry of
                // GroupTimeResults.
                foreach (var item in RecognitionSteps)
                {
                    item.PreSetRecognitionObjects(this);

                    (item as RecognitionField).IsLinkField = true;

                    ScriptTimeResult result = new ScriptTimeResult();
                    timeResults.GroupTimeResults.Add(result);
                    item.Process(result);
                    // Returning here skips the timing fields of timeResults, Improve and the reset
                    // of resultsArray, but the finally block still calls PostSetRecognitionObjects
                    // on every rule.
                    if (item.FinalResults.Count() == 0)
                        return 0;
                    numberOfFields *= item.FinalResults.Count();
                }
                // Candidates are built only after all steps have produced FinalResults.
                buildPossibleResults(numberOfFields);

                // A null resultsArray from buildPossibleResults skips evaluation entirely, leaving
                // Succeed unset.
                if (resultsArray != null)
                {
                    for (int i2 = 0; i2 < resultsArray.Length; i2++)
                    {
                        // Same filtering as in Analyze: isBadResult first, then each rule in
                        // order, with Exclusion nulling and DirectHit accepting immediately.
                        if (!this.isBadResult(this.resultsArray[i2]))
                        {
                            foreach (var rule in this.rules)
                            {
                                if (this.resultsArray[i2] == null)
                                    break;
                                if (rule.RuleType == RuleTypes.Exclusion)
                                {
                                    if (rule.Validate(this.resultsArray[i2]))
                                        this.resultsArray[i2] = null;
                                }
                                else if (rule.RuleType == RuleTypes.DirectHit)
                                {
                                    if (rule.Validate(this.resultsArray[i2]))
                                    {

                                        // On a DirectHit the elapsed time and identifier are
                                        // recorded before returning, but ResultName, ResultType
                                        // and Improve are skipped.
                                        this.finalResult.Add(this.resultsArray[i2]);
                                        Succeed = true;
                                        st.Stop();
                                        timeResults.ProcessingTime = st.ElapsedMilliseconds;
                                        timeResults.identifier = Identifier.ToString();
                                        return 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.resultsArray[i2] = null;
                        }
                    }

                    // From here the selection matches Analyze, differing only in the sorter's
                    // PostSetRecognitionObjects call.
                    if (this.resultSorter == null)
                    {
                        //erstmal als Daumenregel die höchste Punktzahl nehmen.
                        var sorted = (this.resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points)));
                        if (sorted.Count() != 0)
                        {
                            if (!this.GetMultiResults)
                            {
                                this.FinalResults.Add(sorted.ElementAt(0));
                                this.Succeed = true;
                            }
                            else
                            {
                                foreach (var current in sorted)
                                {
                                    foreach (var item in current)
                                    {
                                        if (item.ArrayIndex == 0)
                                        {
                                            int index = this._results.GetNextIndex(item.ItemName);
                                            item.ArrayName = item.ItemName;
                                            item.ArrayIndex = index;
                                            item.MultiField = true;
                                        }
                                    }
                                    if (current.Count() == 1 && !current[0].LinkedOcrItem.Recognized)
                                    {
                                        this.FinalResults.Add(current);
                                    }
                                    else
                                    {
                                        if (current.Count() != 1)
                                            FinalResults.Add(current);
                                    }
                                    //sondersystem: Spezielles Ergebnis weil da ergebnis irgendwie nicht "wehtun kann"! 
                                    if (current.Count() == 1 && !current[0].LinkedOcrItem.Recognized)
                                    {
                                        current[0].LinkedOcrItem.Recognized = true;
                                    }
                                }
                            }
                            this.Succeed = true;
                        }
                    }
                    else
                    {
                        resultSorter.PreSetRecognitionObjects(this);
                        var results = resultSorter.SortResults(resultsArray);
                        // Called right after sorting, so the sorter's setup and teardown surround
                        // SortResults.
                        resultSorter.PostSetRecognitionObjects(this);

                        if (results != null && results.Length > 0)
                        {
                            if (!GetMultiResults)
                            {
                                // Unlike Analyze, this branch does not return, so the timing and
                                // Improve below still run.
                                FinalResults.Add(results[0]);
                                Succeed = true;
                            }
                            else
                            {
                                foreach (var item in results)
                                {
                                    foreach (var item1 in item)
                                    {
                                        if (item1.ArrayIndex == 0)
                                        {
                                            var index = _results.GetNextIndex(item1.ItemName);
                                            item1.ArrayName = item1.ItemName;
                                            item1.ArrayIndex = index;
                                            item1.MultiField = true;
                                        }
                                    }

                                    // Single-result candidates whose OCR item is already
                                    // Recognized are skipped, and the first added one marks its
                                    // item below.
                                    if (item.Count() == 1 && !item[0].LinkedOcrItem.Recognized)
                                    {
                                        FinalResults.Add(item);
                                        Succeed = true;
                                    }
                                    else
                                    {
                                        if (item.Count() != 1)
                                        {
                                            FinalResults.Add(item);
                                            Succeed = true;
                                        }
                                    }
                                    if (item.Count() == 1 && !item[0].LinkedOcrItem.Recognized)
                                    {
                                        item[0].LinkedOcrItem.Recognized = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // The stopwatch stops before Improve, so the time spent in Improve is not part of
                // ProcessingTime.
                st.Stop();
                this.Improve();
                timeResults.ProcessingTime = st.ElapsedMilliseconds;
                timeResults.ResultName = ItemName;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultType = this.GetType();
            }
            catch (Exception ex)
            {
                // On any exception the sorter gets CleanUp before the exception is passed to
                // HandleException; execution then continues to the reset below.
                if (this.resultSorter != null)
                    this.resultSorter.CleanUp();
                this.HandleException(ex, "", true);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so each rule's
                // PostSetRecognitionObjects is called after every Process.
                if (rules != null)
                {
                    foreach (var rule in rules)
                    {
                        rule.PostSetRecognitionObjects(this);
                    }
                }
            }
            // The candidates are dropped after a completed Process; Analyze leaves them in
            // resultsArray, where the Candidates test view can show them.
            this.resultsArray = null;
            return 0;
        }
    }


}
