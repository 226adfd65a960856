/*
 * Evaluates its recognition steps as an if/else-if chain: the steps are visited in order, and the
 * first one whose condition holds is run. The last step runs unconditionally and serves as the
 * else branch. Before a step's condition is tested, it is prepared from this item. The chosen
 * step's results become this item's final results, and its timing is recorded as a nested group
 * entry. After that, overall timing is stored, the result is refined and the callback fires.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Classification;

namespace valreza.Recognition
{
    /// <summary>
    /// RecognitionIfElse
    /// </summary>
    [Serializable]
    public class RecognitionIfElse : RecognitionBase
    {
        /// <summary>
        /// Main Process entry of the recognition item
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            try
            {
                var index = 0;
                foreach (var recognitionStep in RecognitionSteps)
                {
                    recognitionStep.PreSetRecognitionObjects(this);
                    // The last step is taken without its condition being evaluated, so with three
                    // steps index 2 always runs if reached; with no steps nothing runs.
                    if (index == RecognitionSteps.Count - 1 || recognitionStep.CheckCondition())
                    {
                        if (finalResult == null)
                        {
                            finalResult = new List<RecognitionResult[]>();
                        }

                        recognitionStep.GetMultiResults = GetMultiResults;

                        var tempResult = new ScriptTimeResult();
                        timeResults.GroupTimeResults.Add(tempResult);
                        // The step writes its timings into its own entry, nested under the
                        // caller's group results.
                        recognitionStep.Process(tempResult);

                        // This overwrites finalResult entirely, including the list just allocated
                        // above.
                        finalResult = recognitionStep.FinalResults;
                        recognitionStep.PostSetRecognitionObjects(this);
                        // Only the first matching step runs; PostSetRecognitionObjects is called
                        // for every step reached.
                        break;
                    }
                    recognitionStep.PostSetRecognitionObjects(this);
                    index++;
                }
                stopWatch.Stop();

                // The elapsed time covers every condition check plus the chosen step.
                timeResults.ProcessingTime = stopWatch.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultName = ItemName;
                timeResults.ResultType = GetType();

                Improve();
                StartCallback(false, RecognitionState.Unknown);
            }
            catch (Exception ex)
            {
                // The method returns 0 whether or not an exception occurred.
                HandleException(ex, "", true);
            }
            return 0;
        }

        /// <summary>
        /// To String
        /// </summary>
        public override string ToString()
        {
            return "RecognitionIfElse " + ItemName;
        }
    }
}
