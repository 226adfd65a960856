/*
 * Runs an ordered list of recognition steps and collects what they find into the inherited
 * finalResult list, where each entry is one array of results. Analyze asks each step whose
 * condition holds for its own analysis and nests those reports, while Process times the step run,
 * then runs Improve, the optional sorter, Improve again and Validate before firing the callback.
 * Process takes the plain step loop when there are no region creators and otherwise repeats the
 * loop once per region. Every executed step is wrapped in PreSetRecognitionObjects and
 * PostSetRecognitionObjects, and CheckSucceed lets the first successful step end the run with its
 * own results.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ResultSorter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace valreza.Recognition
{
    /// <summary>
    /// Processor for Recognition steps.
    /// </summary>
    [Serializable]
    public class RecognitionStepProcessor : RecognitionBase
    {
        /// <summary>
        /// Default false: each result array a step returns becomes its own entry in finalResult.
        /// </summary>
        private bool containsCompleteRecognitionGroups = false;
        /// <summary>
        /// Default true, so by default the first step that succeeds ends processing and its results
        /// replace everything collected before it.
        /// </summary>
        private bool checkSucceed = true;

        /// <summary>
        /// Makes all necessary analyzes/checks.
        /// </summary>
        /// <param name="SelectedItems"></param>
        /// <param name="AnalyzeResult">
        /// identifies if there is an error in the script and which error is it. Normally before processing the Detection and the Recognition, the program make an analyze to see if the script are fazzable.
        /// if not, the deatiles are returned in the Structure ScriptAnalyzeResult
        /// </param>
        public override void Analyze(Dictionary<string, OcrItem> SelectedItems, ScriptAnalyzeResult AnalyzeResult, int Page)
        {
            try
            {
                // Page is stored before any check, so it is updated even when AnalyzeResult is
                // null and nothing is reported.
                this.Page = Page;
                if (AnalyzeResult == null) return;
                PrepareForAnalyze(AnalyzeResult);
                // Without selected words no step is analyzed; a message is added and the analysis
                // is marked failed.
                if (SelectedItems == null || SelectedItems.Count == 0)
                {
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Kein Wort ausgewählt", "", "Bitte ziehen Sie ein Wort in das Result Fenster", this.ItemName, this.Identifier.ToString(), this.GetType(), this));
                    AnalyzeResult.Succeed = false;
                    return;
                }
                // A false group condition is reported and marks the analysis failed, but the steps
                // below are still analyzed.
                if (!CheckCondition())
                {
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Gruppe wurde aufgrund der Bedingung " + this.Condition + " abgebrochen.", "", "", this.ItemName, this.Identifier.ToString(), this.GetType(), this));
                    AnalyzeResult.Succeed = false;
                }
                foreach (IRecognitionStep step in RecognitionSteps)
                {
                    // Each step is primed with this processor's recognition objects before its
                    // condition is checked.
                    step.PreSetRecognitionObjects(this);
                    if (step.CheckCondition())
                    {
                        if (finalResult == null) finalResult = new List<RecognitionResult[]>();
                        step.GetMultiResults = GetMultiResults;
                        // Each analyzed step writes into its own result object, which is then
                        // nested under AnalyzeResult so its details stay separate.
                        ScriptAnalyzeResult stepAnalyzeResult = new ScriptAnalyzeResult("", "", "", step.ItemName, step.Identifier.ToString(), step.GetType(), this);
                        step.Analyze(SelectedItems, stepAnalyzeResult, this.Page);
                        AnalyzeResult.Results.Add(stepAnalyzeResult);
                        // With CheckSucceed on, the first successful step ends the analysis at
                        // once; the return skips that step's PostSetRecognitionObjects and the
                        // StartCallback below.
                        if (stepAnalyzeResult.Succeed && checkSucceed)
                        {
                            AnalyzeResult.Succeed = true;
                            return;
                        }
                        if (AnalyzeResult.Succeed)
                        {
                            AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Step war erfolgreich. Erkennung wird aufgrund der CheckSucced Einstellung fortgesetzt.", "", "", step.ItemName, step.Identifier.ToString(), step.GetType(), this));
                        }
                    }
                    else
                        AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Die Gruppe wurde aufgrund der Bedingung " + step.Condition + " abgebrochen.", "", "", step.ItemName, step.Identifier.ToString(), step.GetType(), this));
                    step.PostSetRecognitionObjects(this);
                }
                // Reached only when the loop ran through without an early success return.
                StartCallback(false);
            }
            catch (Exception exception)
            {
                // Any exception from the checks or the steps is passed to HandleException.
                HandleException(exception, "", true);
            }
        }

        /// <summary>
        /// If the flag is activated, for each recognition group (regions) the program captures all corresponding items.
        /// </summary>
        [System.ComponentModel.Browsable(true), SerializeToScript()]
        public bool ContainsCompleteRecognitionGroups
        {
            get { return containsCompleteRecognitionGroups; }
            set { containsCompleteRecognitionGroups = value; }
        }


        /// <summary>
        /// If the flag is activated, processing stops at the first step that succeeds and its results are taken.
        /// </summary>
        [System.ComponentModel.Browsable(true), SerializeToScript()]
        public bool CheckSucceed
        {
            get { return checkSucceed; }
            set { checkSucceed = value; }
        }

        /// <summary>
        /// When null, Process skips the sorting stage entirely.
        /// </summary>
        private IResultSorter resultSorter;

        /// <summary>
        /// If a ResultSorter is specified, this is executed after the results are determined (as additional action). The corresponding object is then available here. 
        /// </summary>
        [System.ComponentModel.Browsable(true), SerializeToScript(null, true)]
        [valreza.Recognition.Attributes.Configurable(valreza.Recognition.Attributes.ConfigurationType.ConfigurationObject)]
        public object ResultSorter
        {
            get { return resultSorter; }
            // The as-cast turns any object that is not an IResultSorter into null instead of
            // throwing, which disables sorting.
            set { resultSorter = value as IResultSorter; }
        }

        /// <summary>
        /// Process all single steps and Regions
        /// </summary>
        /// <param name="timeResults"></param>
        /// <returns></returns>
        private int ProcessRegions(ScriptTimeResult timeResults)
        {
            bool stop = false;
            RecognitionObjectProcessingDetail regionDetail = null;
            // The whole step list is run once per region creator, so with two creators and three
            // steps up to six step runs feed the same finalResult.
            for (int regionIdx = 0; regionIdx < RegionCreators.Length; regionIdx++)
            {
                if (Testmode)
                    regionDetail = AddDetail("Checking first region creator");

                // Stop is set when a step succeeds under CheckSucceed; the check sits at the top
                // of the next region pass, so the remaining regions are skipped and Process
                // continues with its post-processing.
                if (stop)
                    return 0;

                // idx and counter restart for each region, so the position passed to
                // CheckCondition is the step's index in the list, not a count across regions.
                var idx = 0;
                var counter = 0;
                foreach (IRecognitionStep step in RecognitionSteps)
                {
                    step.PreSetRecognitionObjects(this);
                    // Tells the step which region pass it is running in, from 0 to
                    // RegionCreators.Length - 1.
                    step.RegionIndex = regionIdx;
                    // At the first step of each pass the pre-recognized results are reset to null
                    // when SetPreRecognizedResults is on.
                    if (idx == 0)
                    {
                        if (SetPreRecognizedResults)
                            PreReconizedResults = null;
                    }
                    if (step.CheckCondition(idx))
                    {

                        if (finalResult == null) finalResult = new List<RecognitionResult[]>();
                        // Each executed step gets a fresh timing entry appended to
                        // GroupTimeResults before it runs, so steps whose condition fails leave no
                        // entry.
                        ScriptTimeResult childResults = new ScriptTimeResult();
                        timeResults.GroupTimeResults.Add(childResults);
                        step.Process(childResults);

                        // Wenn CheckSucceed gesetzt ist, muss der step den Status Succed haben. 
                        if (checkSucceed && step.Succeed)
                        {
                            // The successful step's results replace, not extend, whatever earlier
                            // steps and regions added.
                            finalResult = step.FinalResults;
                            step.PostSetRecognitionObjects(this);
                            stop = true;
                            break;
                        }

                        if (step.FinalResults != null && step.FinalResults.Count() > 0)
                        {
                            if (containsCompleteRecognitionGroups)
                            {
                                // counter counts the steps that produced results; the merged
                                // group of this step is always the last entry of the list.
                                counter++;
                                // Only the first array of a step is appended; later arrays of the
                                // same step are unioned into that entry, which is the last entry
                                // of the list.
                                bool firstOne = false;
                                // Example: FinalResults [[a,b],[b,c]] with the flag on adds one
                                // entry [a,b,c], since Union drops items that compare equal; with
                                // the flag off two entries are added.
                                foreach (var foundItems in step.FinalResults)
                                {
                                    if (firstOne)
                                        finalResult[finalResult.Count - 1] = finalResult[finalResult.Count - 1].Union(foundItems).ToArray();
                                    else
                                    {
                                        finalResult.Add(foundItems);
                                        firstOne = true;
                                    }
                                }
                            }
                            else
                            {
                                counter++;
                                finalResult.AddRange(step.FinalResults);
                            }
                        }
                        // PostSetRecognitionObjects runs only for steps whose condition held,
                        // although PreSetRecognitionObjects ran for every step.
                        step.PostSetRecognitionObjects(this);
                    }
                    idx++;
                }
            }
            return 0;
        }

        /// <summary>
        /// Normal processing
        /// </summary>
        /// <param name="timeResults"></param>
        /// <returns></returns>
        private int ProcessNormal(ScriptTimeResult timeResults)
        {
            // Same step loop as a single region pass, without region indices or a stop flag;
            // breaking out on success ends the method directly.
            var idx = 0;
            var counter = 0;
            foreach (IRecognitionStep step in RecognitionSteps)
            {
                step.PreSetRecognitionObjects(this);
                if (idx == 0)
                {
                    if (SetPreRecognizedResults)
                        PreReconizedResults = null;
                }
                if (step.CheckCondition(idx))
                {

                    // finalResult is created only once a step actually runs, so it stays null when
                    // no step's condition holds.
                    if (finalResult == null) finalResult = new List<RecognitionResult[]>();
                    ScriptTimeResult childResults = new ScriptTimeResult();
                    timeResults.GroupTimeResults.Add(childResults);
                    step.Process(childResults);

                    // Wenn CheckSucceed gesetzt ist, muss der step den Status Succed haben. 
                    if (checkSucceed && step.Succeed)
                    {
                        finalResult = step.FinalResults;
                        step.PostSetRecognitionObjects(this);
                        break;
                    }

                    if (step.FinalResults != null && step.FinalResults.Count() > 0)
                    {
                        if (containsCompleteRecognitionGroups)
                        {
                            counter++;
                            bool firstOne = false;
                            // As in the region loop, a step's first array is added and its later
                            // arrays are unioned into the entry at position counter - 1.
                            foreach (var foundItems in step.FinalResults)
                            {
                                if (firstOne)
                                    finalResult[counter - 1] = finalResult[counter - 1].Union(foundItems).ToArray();
                                else
                                {
                                    finalResult.Add(foundItems);
                                    firstOne = true;
                                }
                            }
                        }
                        else
                        {
                            counter++;
                            // Without complete groups each array of the step becomes a separate
                            // entry, in the step's own order.
                            finalResult.AddRange(step.FinalResults);
                        }
                    }
                    // Released only for executed steps, matching the region loop.
                    step.PostSetRecognitionObjects(this);
                }
                idx++;
            }
            return 0;
        }

        public override int Process(ScriptTimeResult timeResults)
        {
            // The stopwatch is stopped right after the step loops, so ProcessingTime covers only
            // the steps, not Improve, sorting or validation.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                // A null or empty RegionCreators selects the plain loop; otherwise each region
                // gets its own pass over the steps. Both loops return 0, so ret carries no status.
                int ret = 0;
                ///Verarbeitung der einzelnen Steps
                if (RegionCreators == null || RegionCreators.Length == 0)
                    ret = ProcessNormal(timeResults);
                else
                    ret = ProcessRegions(timeResults);

                sw.Stop();
                timeResults.ProcessingTime = sw.ElapsedMilliseconds;
                // The timing entry is labeled with this processor's name, identifier and type,
                // apart from the step entries nested in GroupTimeResults.
                timeResults.ResultName = ItemName;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultType = this.GetType();
                // Improve runs on the collected results before sorting and again on the sorter's
                // output.
                Improve();
                if (resultSorter != null)
                {
                    // The sorter is primed and released around sorting even when finalResult is
                    // null and SortResults is not called.
                    resultSorter.PreSetRecognitionObjects(this);
                    RecognitionResult[][] temp = null;
                    if (finalResult != null)
                        temp = resultSorter.SortResults(finalResult.ToArray());
                    // A null return from the sorter leaves the unsorted results in place.
                    if (temp != null)
                        finalResult = temp.ToList();
                    resultSorter.PostSetRecognitionObjects(this);
                }
                Improve();
                Validate();
                // In test mode a detail with the results is added only when there is at least one
                // entry.
                if (Testmode)
                    if (finalResult != null && finalResult.Count > 0)
                        AddDetail("Found results", finalResult.ToArray());
                // Reached only if nothing above threw; after an error HandleException receives it
                // and the method still returns 0.
                StartCallback(false);
            }
            catch (Exception ex)
            {
                HandleException(ex, "", true);
            }
            return 0;
        }

        public override string ToString()
        {
            // Example: an ItemName of Header gives "Stepprocessor Header".
            return "Stepprocessor " + this.ItemName;
        }
    }
}
