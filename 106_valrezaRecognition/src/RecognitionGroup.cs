/*
 * Groups several field recognitions into one combined result whose items lie close together on the
 * page. The runtime path, Process, runs every child step and forms each combination of one result
 * per step via buildPossibleResults. It drops combinations whose bounding box is too large or
 * whose items share OCR words, applies rule providers, and keeps either the highest point sum or
 * the order of a configured result sorter. Analyze applies the same filters in a test run to one
 * combination built from user-selected items, and both bracket steps, rules and sorter with Pre-
 * and PostSetRecognitionObjects calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using System.ComponentModel;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ResultSorter;
using valreza.Recognition.RuleProvider;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Recognition.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Recognition
{
    /// <summary>
    /// Acts as one recognition step itself, while its RecognitionSteps hold the fields it combines.
    /// </summary>
    [Serializable]
    public class RecognitionGroup : RecognitionBase, ICloneable
    {
        /// <summary>
        /// Maximum vertical spread, lowest bottom edge minus highest top edge, of a combination;
        /// the test is strict, so a spread equal to the limit fails.
        /// </summary>
        private int groupHeight = 400;
      
        /// <summary>
        /// Maximum horizontal spread, rightmost right edge minus leftmost left edge, also tested
        /// strictly.
        /// </summary>
        private int groupWidth = 3000;

        private string groupName;

        private List<IRuleProvider> rules = new List<IRuleProvider>();
     
        /// <summary>
        /// Candidate combinations, one RecognitionResult per participating field; removed entries
        /// are set to null. Process clears it in its finally block, whereas Analyze leaves it
        /// filled.
        /// </summary>
        [ShowTestResults("Candidates",false)]
        private RecognitionResult[][] resultsArray;

        private IResultSorter resultSorter;

        [Browsable(true)]
        [SerializeToScript()]
        public int GroupHeight
        {
            get { return groupHeight; }
            set { groupHeight = value; }
        }

        [Browsable(false)]
        [SerializeToScript()]
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        [Browsable(true)]
        [SerializeToScript()]
        public int GroupWidth
        {
            get { return groupWidth; }
            set { groupWidth = value; }
        }

        [Browsable(true)]
        [SerializeToScript(null, true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object ResultSorter 
        {
            get { return resultSorter; }
            // The as cast turns any object that is not an IResultSorter into null, which makes the
            // group fall back to ordering by summed points.
            set { resultSorter = value as IResultSorter;}
        }

        [Browsable(false)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public List<IRuleProvider> Rules
        {
            // Getter only, so the list is edited in place; order matters, because the first rule
            // that excludes or hits ends rule checking for that combination.
            get { return rules; }
        }

        /// <summary>
        /// Test analysis driven by items the user dragged in, keyed by field name. It returns
        /// silently when AnalyzeResult is null; otherwise each reason for stopping is reported as a
        /// child entry of AnalyzeResult.
        /// </summary>
        public override void Analyze(Dictionary<string, OcrItem> SelectedItems, ScriptAnalyzeResult AnalyzeResult, int Page)
        {
            this.Page = Page;

            if (AnalyzeResult == null)
                return;

            PrepareForAnalyze(AnalyzeResult);



            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Kein Wort ausgewählt", "", "Bitte ziehen Sie ein Wort in das Result Fenster", ItemName, Identifier.ToString(),GetType(), this));
                AnalyzeResult.Succeed = false;
                return;
            }

            finalResult = new List<RecognitionResult[]>();
            resultsArray = null;
 

            // Each child step analyzes into its own entry; AnalyzeResult.Succeed is reset before
            // every step, so it only becomes true through the later paths of this method.
            foreach (IRecognitionStep recognitionStep in RecognitionSteps)
            {
                recognitionStep.PreSetRecognitionObjects(this);
                AnalyzeResult.Succeed = false;
                if (recognitionStep.CheckCondition())
                {
                    var stepresults = new ScriptAnalyzeResult("", "", "", recognitionStep.ItemName, recognitionStep.Identifier.ToString(),recognitionStep.GetType(), this);                   
                    recognitionStep.Analyze(SelectedItems, stepresults,Page);
                    AnalyzeResult.Results.Add(stepresults);
                }
                else
                {
                    // A failed condition is reported but does not stop the loop; the step's
                    // Succeed flag decides in the next loop.
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Gruppe wurde aufgrund der Bedingung " + recognitionStep.Condition.ToString() + " abgebrochen.", "", "", recognitionStep.ItemName, recognitionStep.Identifier.ToString(),GetType(), this));
                    AnalyzeResult.Succeed = false;
                }
            }

     
            // A step that did not succeed stops the analysis without a message; by then
            // PostSetRecognitionObjects has run only for the steps before it.
            foreach (IRecognitionStep recognitionStep in RecognitionSteps)
            {               
                if (!recognitionStep.Succeed) return;
                recognitionStep.PostSetRecognitionObjects(this);
            }

            resultsArray = new RecognitionResult[1][];

            List<string> containedFields = new List<string>();
            // Field names are gathered from the whole step tree, not only from direct children.
            getContainedFields(this, containedFields);

            if (containedFields.Count == 0)
            {
                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Gruppe enthält keine Felder ", "", "", ItemName, Identifier.ToString(), GetType(), this));
                return;
            }

            // A single combination is built, one slot per field, in the order the tree walk found
            // them.
            resultsArray[0] = new RecognitionResult[containedFields.Count];

            int i = 0;
            foreach (string field in containedFields)
            {              
                if (!SelectedItems.ContainsKey(field))
                {
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Das Feld wurde nicht ausgewählt", "", "Bitte wählen Sie das Feld auf dem Dokument aus.", ItemName, Identifier.ToString(),GetType(), this));
                    return;
                }
                
                // Selected items enter with 100 points and an unknown recognition type.
                resultsArray[0][i] = SelectedItems[field].ToRecognitionResult(field, 100, RecognitionType.Unknown, Identifier, null);
                i++;
            }

            // The spread test from buildPossibleResults: with the default height of 400, items
            // spanning Top 100 to Bottom 480 give 380 and pass, while Bottom 520 gives 420 and the
            // combination is dropped.
            var tmpARResults = resultsArray.Where(x => x != null && (x.Max(c => c.Region.Bottom) - x.Min(c => c.Region.Top) < groupHeight && (x.Max(c => c.Region.Right) - x.Min(c => c.Region.Left) < groupWidth))).ToArray();
            resultsArray = tmpARResults;

            if (resultsArray == null || resultsArray.Length == 0)
            {
                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Kandidaten Regionen entsprechen nicht der eingestellen Gruppenhöhe und Breite ", "", "", ItemName, Identifier.ToString(),GetType(), this));
                AnalyzeResult.Succeed = false;

                return;
            }

            if (resultsArray != null)
            {
                for (int r = 0; r < resultsArray.Length; r++)
                {
                    // Overlapping items end the analysis; see isBadResult.
                    if (!isBadResult(resultsArray[r]))
                    {
                        foreach (IRuleProvider rule in rules)
                        {
                            if (resultsArray[r] == null) break; //already removed
                            // Here each rule is prepared and released around its own check, unlike
                            // Process, which prepares all rules at once and releases them in
                            // finally.
                            rule.PreSetRecognitionObjects(this);

                            // An exclusion rule that validates removes the combination and ends
                            // the analysis; a direct-hit rule that validates accepts it at once
                            // and bypasses any sorter.
                            if (rule.RuleType == RuleTypes.Exclusion)
                            {
                                if (rule.Validate(resultsArray[r]))
                                {
                                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Ergebnis wurde wegen der Regel " + rule.ToString() + " entfernt.", "", "", ItemName, Identifier.ToString(), GetType(), this));
                                    AnalyzeResult.Succeed = false;
                                    resultsArray[r] = null;
                                    rule.PostSetRecognitionObjects(this);
                                    return;
                                }
                            }
                            else if (rule.RuleType == RuleTypes.DirectHit)
                            {
                                if (rule.Validate(resultsArray[r]))
                                {
                                    finalResult.Add(resultsArray[r]);
                                    Succeed = true;
                                    AnalyzeResult.Succeed = true;
                                    rule.PostSetRecognitionObjects(this);
                                    return;
                                }
                            }
                            rule.PostSetRecognitionObjects(this);
                        }
                    }
                    else
                    {
                        resultsArray[r] = null;
                        AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Einer der Kandidaten enthällt Teile eines anderen Kandidaten.", "", "", ItemName, Identifier.ToString(), GetType(), this));
                        return;
                    }
                }
                // Without a sorter, combinations are ordered by the sum of their points, highest
                // first; with GetMultiResults off only the top one is kept.
                if (resultSorter == null)
                {
                    var sortResults = resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points));
                    if (sortResults.Count() != 0)
                    {
                        if (!GetMultiResults)
                        {
                            FinalResults.Add(sortResults.ElementAt(0));
                            Succeed = true;
                        }
                        else
                        {
                            foreach (var result in sortResults)
                            {
                                // Results still at ArrayIndex 0 get the next free index for their
                                // item name from _results and are flagged as multi-field entries.
                                foreach (var re in result)
                                {
                                    if (re.ArrayIndex == 0)
                                    {
                                        int arrayindex = _results.GetNextIndex(re.ItemName);
                                        re.ArrayName = re.ItemName;
                                        re.ArrayIndex = arrayindex;
                                        re.MultiField = true;
                                    }
                                }

                                // A one-item combination is added only while its OCR item is not
                                // yet recognized, and the item is then marked recognized, so a
                                // later combination built on the same OCR item is skipped.
                                // Combinations of several items are always added.
                                if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                {
                                    FinalResults.Add(result);
                                }
                                else if (result.Count() != 1)
                                {
                                    FinalResults.Add(result);
                                }

                                if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                {
                                    result[0].LinkedOcrItem.Recognized = true;
                                }
                            }
                        }
                        Succeed = true;
                    }

                }
                else
                {
                    resultSorter.PreSetRecognitionObjects(this);

                    var sortResults = resultSorter.SortResults(resultsArray);

                    // A null or empty sorter output is reported as removal by the sorter and ends
                    // the analysis.
                    if (sortResults == null || sortResults.Length == 0)
                    {
                        AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Ergebnis wurde wegen dem Resultsorter " + resultSorter.ToString() + " entfernt.", "", "", ItemName, Identifier.ToString(), GetType(), this));
                        AnalyzeResult.Succeed = false;
                        return;
                    }

                    if (sortResults != null && sortResults.Length != 0)
                    {
                        if (!GetMultiResults)
                        {
                            FinalResults.Add(sortResults[0]);
                            Succeed = true;
                        }
                        else
                        {
                            foreach (var result in sortResults)
                            {
                                foreach (var re in result)
                                {
                                    if (re.ArrayIndex == 0)
                                    {
                                        int arrayindex = _results.GetNextIndex(re.ItemName);
                                        re.ArrayName = re.ItemName;
                                        re.ArrayIndex = arrayindex;
                                        re.MultiField = true;
                                    }
                                }

                                if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                {
                                    FinalResults.Add(result);
                                    Succeed = true;
                                }
                                else if (result.Count() != 1)
                                {
                                    FinalResults.Add(result);
                                    Succeed = true;
                                }

                                if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                {
                                    result[0].LinkedOcrItem.Recognized = true;
                                }
                            }
                        }
                    }
                }
            }
            // Reached only when no earlier return fired, after a result was kept by sorting.
            AnalyzeResult.Succeed = true;

        }

      

        /// <summary>
        /// Depth-first walk that appends the ItemName of every step whose exact runtime type is
        /// RecognitionField; subclasses and unnamed fields are not collected, but their children
        /// are still visited. A list replaced on null is local to the call, so callers must pass
        /// their own list.
        /// </summary>
        private void getContainedFields(IRecognitionStep recognition, List<string> fields)
        {
            if (recognition == null) return;

            if (fields == null) fields = new List<string>();

            if (!String.IsNullOrEmpty(recognition.ItemName) && recognition.GetType() == typeof(RecognitionField))
            {               
                fields.Add(recognition.ItemName);
            }

            if (recognition.RecognitionSteps != null)
            {
                foreach (var tmpRecognition in recognition.RecognitionSteps)
                {
                    getContainedFields(tmpRecognition, fields);
                }
            }
        }

        /// <summary>
        /// True when at least one combination survived the rules; a null or empty array gives
        /// false.
        /// </summary>
        private bool CheckResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0) return false;

            bool check = false;
            foreach (var result in resultsArray)
            {
                if (result != null)
                {
                    check = true;
                    break;
                }
            }
            return check;
        }


        /// <summary>
        /// Builds the matrix results, then executes checks and keeps the best one.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {

            // The stopwatch covers step processing, combination, rules, sorting and the SetGroups,
            // Improve and Validate calls. The method always returns 0; exceptions go to
            // HandleException, and the finally block releases steps and rules and clears
            // resultsArray on every exit.
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            
            try
            {
                // Product of each step's result count, e.g. steps with 2 and 3 results give 6;
                // steps with no results leave it unchanged.
                int numberOfFields = 1;

                finalResult = new List<RecognitionResult[]>();
                resultsArray = null;
       

                foreach (IRecognitionStep recognitionStep in RecognitionSteps)
                {
                    recognitionStep.PreSetRecognitionObjects(this);
                   
                    // A step whose condition fails is not processed, but any FinalResults it
                    // already holds still enter the count below; LCID ends up as that of the last
                    // processed step.
                    if (recognitionStep.CheckCondition())
                    {
                        ScriptTimeResult stepResults = new ScriptTimeResult();
                        timeResults.GroupTimeResults.Add(stepResults);
                        recognitionStep.Process(stepResults);
                        LCID = recognitionStep.LCID;
                    }

                    if (recognitionStep.FinalResults != null)
                    {
                        if (recognitionStep.FinalResults.Count() != 0)
                            numberOfFields *= recognitionStep.FinalResults.Count();
                    }
                }

                // Fills resultsArray from the steps' results; it stays null for more than three
                // steps or when any step has no results.
                buildPossibleResults(numberOfFields);

                // All rules are prepared once here and released in finally.
                foreach (var rule in rules)
                {
                    rule.PreSetRecognitionObjects(this);
                }

                if (resultsArray != null)
                {
                    for (int r = 0; r < resultsArray.Length; r++)
                    {
                        if (!isBadResult(resultsArray[r]))
                        {
                            foreach (IRuleProvider rule in rules)
                            {
                                if (resultsArray[r] == null) break; //already removed
                                // Each rule receives PreReconizedResults right before it is
                                // evaluated.
                                rule.PreReconizedResults = PreReconizedResults;
                                if (rule.RuleType == RuleTypes.Exclusion)
                                {
                                    // An excluded combination is set to null, and the null check
                                    // at the top of the loop then skips the remaining rules for
                                    // it.
                                    if (rule.Validate(resultsArray[r]))
                                        resultsArray[r] = null;
                                }
                                else if (rule.RuleType == RuleTypes.DirectHit)
                                {
                                    // A direct hit accepts the combination at once and runs the
                                    // finishing calls on this early path. It records processing
                                    // time and identifier but not ResultName or ResultType, and
                                    // finally still releases steps and rules.
                                    if (rule.Validate(resultsArray[r]))
                                    {
                                        finalResult.Add(resultsArray[r]);
                                        Succeed = true;

                                        stopWatch.Stop();
                                        timeResults.ProcessingTime = stopWatch.ElapsedMilliseconds;
                                        timeResults.identifier = this.Identifier.ToString();
                                        SetGroups();
                                        Improve();
                                        Validate();
                                        StartCallback(false, RecognitionState.Unknown);

                                        if (Testmode)
                                        {
                                            if (finalResult != null && finalResult.Count > 0)
                                                base.AddDetail("Found results", finalResult.ToArray(), null);
                                        }
                                        return 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            resultsArray[r] = null;
                        }
                    }

                    if (CheckResults(resultsArray))
                    {
                        if (resultSorter == null)
                        {
                            // Same point-sum ordering as in Analyze.
                            var sortResults = resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points));
                            if (sortResults.Count() != 0)
                            {
                                if (!GetMultiResults)
                                {
                                    FinalResults.Add(sortResults.ElementAt(0));
                                    Succeed = true;
                                }
                                else
                                {
                                    foreach (var result in sortResults)
                                    {
                                        // setindex and tmpname remember the last renamed item, so
                                        // an index handed out for a skipped one-item combination
                                        // is given back with DecreaseIndex; e.g. if GetNextIndex
                                        // returned 3 for an already recognized item, the next
                                        // result of that name receives 3 again.
                                        bool setindex = false;
                                        string tmpname = null;

                                        foreach (var re in result)
                                        {
                                            if (re.ArrayIndex == 0)
                                            {
                                                tmpname = re.ItemName;
                                                setindex = true;

                                                int arrayindex = _results.GetNextIndex(re.ItemName);
                                                re.ArrayName = re.ItemName;
                                                re.ArrayIndex = arrayindex;
                                                re.MultiField = true;
                                            }
                                        }

                                        if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                        {
                                            FinalResults.Add(result);
                                        }
                                        else if (result.Count() != 1)
                                        {
                                            FinalResults.Add(result);
                                        }
                                        else
                                        {
                                            if (setindex)
                                            {
                                                _results.DecreaseIndex(tmpname);
                                            }
                                        }

                                        if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                        {
                                            result[0].LinkedOcrItem.Recognized = true;
                                        }
                                    }
                                }
                                Succeed = true;
                            }

                        }
                        else
                        {
                            resultSorter.PreSetRecognitionObjects(this);
                            // The sorter is bracketed by its own Pre and Post calls; a null or
                            // empty output leaves no final result and no message.
                            var sortResults = resultSorter.SortResults(resultsArray);
                            resultSorter.PostSetRecognitionObjects(this);


                            if (sortResults != null && sortResults.Length != 0)
                            {
                                if (!GetMultiResults)
                                {
                                    FinalResults.Add(sortResults[0]);
                                    Succeed = true;
                                }
                                else
                                {
                                    foreach (var result in sortResults)
                                    {
                                        foreach (var re in result)
                                        {
                                            if (re.ArrayIndex == 0)
                                            {
                                                int arrayindex = _results.GetNextIndex(re.ItemName);
                                                re.ArrayName = re.ItemName;
                                                re.ArrayIndex = arrayindex;
                                                re.MultiField = true;
                                            }
                                        }

                                        if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                        {
                                            FinalResults.Add(result);
                                            Succeed = true;
                                        }
                                        else if (result.Count() != 1)
                                        {
                                            FinalResults.Add(result);
                                            Succeed = true;
                                        }

                                        if (result.Count() == 1 && !result[0].LinkedOcrItem.Recognized)
                                        {
                                            result[0].LinkedOcrItem.Recognized = true;
                                        }
                                    }
                                }


                            }
                        }
                    }
                }

                // The finishing calls also run when no combination was kept.
                SetGroups();
                Improve();
                Validate();

                if (Testmode)
                {
                    if (finalResult != null && finalResult.Count > 0)
                        base.AddDetail("Found results", finalResult.ToArray(), null);
                }

                stopWatch.Stop();
                timeResults.ProcessingTime = stopWatch.ElapsedMilliseconds;
                timeResults.identifier = this.Identifier.ToString();
                timeResults.ResultName = ItemName;
                timeResults.ResultType = GetType();                
                StartCallback(false, RecognitionState.Unknown);
             
            }
            catch (Exception ex)
            {
                HandleException(ex, "", true);
            }
            finally
            {
                if (RecognitionSteps != null)
                {
                    foreach (var recStep in RecognitionSteps)
                    {
                        recStep.PostSetRecognitionObjects(this);
                    }
                }

                if (rules != null)
                {
                    foreach (var rule in rules)
                    {
                        rule.PostSetRecognitionObjects(this);
                    }
                }
                resultsArray = null;   
            }
            return 0;
        }

        /// <summary>
        /// True when any two items of a combination share OCR material: either the same InnerItems
        /// reference, which includes both being null, or one list containing an element of the
        /// other. Each pair is checked once, and a null combination counts as good.
        /// </summary>
        private bool isBadResult(RecognitionResult[] result)
        {

            if (result != null)
            {
                for (int i = 0; i < result.Length; i++)
                {
                    for (int j = i + 1; j < result.Length; j++)
                    {

                        if (result[i].LinkedOcrItem.InnerItems == result[j].LinkedOcrItem.InnerItems ||
                            (result[i].LinkedOcrItem.InnerItems != null &&
                            ContainsAny(result[j].LinkedOcrItem.InnerItems, result[i].LinkedOcrItem.InnerItems)) ||
                            (result[j].LinkedOcrItem.InnerItems != null &&
                            ContainsAny(result[i].LinkedOcrItem.InnerItems, result[j].LinkedOcrItem.InnerItems))
                           )
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Membership uses List.Contains and so OcrItem equality; a null list on either side means
        /// no overlap.
        /// </summary>
        private bool ContainsAny(List<OcrItem> list1, List<OcrItem> list2)
        {
            if (list1 == null || list2 == null) return false;
            foreach (var item in list1)
            {
                if (list2.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the matrix results
        /// </summary>
        private void buildPossibleResults(int numberofFields)
        {
            // Each step's FinalResults, a list of result arrays, is flattened with Union into one
            // sequence; Union drops duplicates, while Aggregate returns a lone array unchanged.
            // With one step, every result becomes a one-item combination and no spread filter is
            // applied.
            if (RecognitionSteps.Count == 1)
            {
                if (RecognitionSteps[0].FinalResults.Count != 0)
                {
                    var results = RecognitionSteps[0].FinalResults.Aggregate((a1, a2) => a1.Union(a2).ToArray()).Select(a => new[] { a });

                    resultsArray = results.ToArray();
                }
            }
            else if (RecognitionSteps.Count == 2)
            {

                if (RecognitionSteps[0].FinalResults.Count != 0 &&
                    RecognitionSteps[1].FinalResults.Count != 0)
                {
                    // Two steps give the cross product, e.g. results A1 and A2 with B1 give
                    // [A1,B1] and [A2,B1], which are then filtered by group height and width. The
                    // flattening of step 1 is recomputed for each element of step 0.
                    var results = RecognitionSteps[0].FinalResults
                                                      .Aggregate((a1, a2) => a1.Union(a2).ToArray())
                                                      .SelectMany(a => RecognitionSteps[1].FinalResults
                                                                .Aggregate((b1, b2) => b1.Union(b2).ToArray())
                                                                .Select(b => new[] { a, b }));

                    resultsArray = results.Where(x => x.Max(c => c.Region.Bottom) - x.Min(c => c.Region.Top) < groupHeight && (x.Max(c => c.Region.Right) - x.Min(c => c.Region.Left) < groupWidth)).ToArray();
                }
            }
            else if (RecognitionSteps.Count == 3)
            {
                if (RecognitionSteps[0].FinalResults.Count != 0 &&
                    RecognitionSteps[1].FinalResults.Count != 0 &&
                    RecognitionSteps[2].FinalResults.Count != 0)
                {
                    // Three steps extend the product through an intermediate pair; for other step
                    // counts, or when a step has no results, resultsArray is left as it was.
                    var results = RecognitionSteps[0].FinalResults
                                                      .Aggregate((a1, a2) => a1.Union(a2).ToArray())
                                                      .SelectMany(a => RecognitionSteps[1].FinalResults
                                                                .Aggregate((b1, b2) => b1.Union(b2).ToArray())
                                                                .Select(b => new { a, b })).SelectMany(a => RecognitionSteps[2].FinalResults
                                    .Aggregate((c1, c2) => c1.Union(c2).ToArray()).Select(c => new[] { a.a, a.b, c }));

                    resultsArray = results.Where(x => x.Max(c => c.Region.Bottom) - x.Min(c => c.Region.Top) < groupHeight && (x.Max(c => c.Region.Right) - x.Min(c => c.Region.Left) < groupWidth)).ToArray();

                
                }
            }
            
        }

        /// <summary>
        /// Display name combining the type name and the item name.
        /// </summary>
        public override string ToString()
        {
            return "RecognitionGroup " + ItemName;
        }

        /// <summary>
        /// Delegates copying to CloneObject and returns the copy typed as object, as ICloneable
        /// requires.
        /// </summary>
        public object Clone() 
        {
            CloneObject c = new CloneObject();
            return c.Clone(this);
        }
    }
}
