/*
 * Base class for validations over recognition results. It finds results by item name in the
 * pre-recognized results, then FinalResults, then the page's Results, and provides helpers that
 * mark results valid. Improvement holds an optional IImprove, which is cleaned up together with
 * the object. The default Validate reports failure, so subclasses override it with their own
 * checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Improvements;

namespace valreza.Recognition.Validation
{
    [Serializable]
    public abstract class ValidationBase : RecognitionObjectBase, IValidation
    {
        private bool improveAndNormalize = true;
        private IImprove improvement = null;
        /// <summary>
        /// Null until assigned from outside; CleanUp sets it back to null.
        /// </summary>
        private List<RecognitionResult[]> finalResults = null;
        private bool validatePreRecognizedResults = false;

        /// <summary>
        /// Both collections are searched. A match in finalResults overwrites one from the
        /// pre-recognized results, so if "Total" exists in both, the final entry is returned. The
        /// page Results are consulted only when both miss.
        /// </summary>
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult GetRecognitionResult(string name)
        {
            valreza.CaptureThis.Common.Recognition.RecognitionResult res = null;

            #region Pre-Recognized

            if ((this.PreReconizedResults != null) && (this.PreReconizedResults.Count > 0))
            {
                foreach (RecognitionResult[] resultColl in this.PreReconizedResults)
                {
                    if (resultColl.Where(c => c.ItemName == name).Any())
                    {
                        // Takes the first matching result of the first collection that contains
                        // the name.
                        res = resultColl.Where(c => c.ItemName == name).ElementAt(0);
                        break;
                    }
                }
            }

            #endregion

            #region Final Results

            if ((this.finalResults != null))
            {
                foreach (RecognitionResult[] resultColl in this.finalResults)
                {
                    if (resultColl.Where(c => c.ItemName == name).Any())
                    {
                        res = resultColl.Where(c => c.ItemName == name).ElementAt(0);
                        break;
                    }
                }
            }

            #endregion

            if (res == null)
            {
                res = Results.GetResult(name, this.Page);
            }            

            return res;
        }

        public void SetValidStates(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            // Null entries are skipped, but a null array throws when the loop starts.
            foreach (valreza.CaptureThis.Common.Recognition.RecognitionResult res in results)
            {
                if (res != null)
                {
                    res.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Valid, valreza.CaptureThis.Common.Recognition.ValiditySource.AfterSchedulerProcessing, valreza.CaptureThis.Common.Recognition.MatchingValidity.CompleteMatch);
                }
            }
        }

        public override void CleanUp()
        {
            // Order: the improvement cleans up first, then the final results are dropped, then the
            // base class runs its own cleanup.
            if (this.improvement != null) this.improvement.CleanUp();
            this.finalResults = null;

            base.CleanUp();
        }


        [SerializeToScript(), Browsable(true)]
        public virtual bool ImproveAndNormalize
        {
            get { return this.improveAndNormalize; }
            set { this.improveAndNormalize = value; }
        }

        [SerializeToScript(null, true), Browsable(true), ShowConfiguration(typeof(ObjectConfiguration), "Improvement", "", "Specify the improvement", 0, typeof(IImprove))]
        public virtual object Improvement
        {
            get { return this.improvement; }
            // A value that is not an IImprove is stored as null without an error.
            set { this.improvement = value as IImprove; }
        }

        [Browsable(false)]
        public List<RecognitionResult[]> FinalResults
        {
            get { return this.finalResults; }
            set { this.finalResults = value; }
        }


        public virtual ValidationResult Validate()
        {
            // The default reports failure, so a subclass that does not override Validate never
            // passes.
            ValidationResult validationResult = new ValidationResult();
            validationResult.Succeed = false;
            return validationResult;
        }

        public bool ValidatePreRecognizedResults
        {
            get
            {
                return validatePreRecognizedResults;
            }

            set
            {
                validatePreRecognizedResults = value;
            }
        }

        /// <summary>
        /// Tries the fields in order and stops at the first hit. Each field is looked up in the
        /// pre-recognized results first and then in the page Results; FinalResults is not searched.
        /// With {"A","B"}, "B" is searched only if "A" is found nowhere.
        /// </summary>
        public RecognitionResult GetRecognitionResult(string[] fields)
        {
            RecognitionResult res = null;

            #region PreRecognized Results

            if (fields != null)
            {
                foreach (string field in fields)
                {
                    if ((this.PreReconizedResults != null) && (this.PreReconizedResults.Count > 0))
                    {
                        foreach (RecognitionResult[] resultColl in this.PreReconizedResults)
                        {
                            if (resultColl.Where(c => c.ItemName == field).Any())
                            {
                                res = resultColl.Where(c => c.ItemName == field).ElementAt(0);
                                break;
                            }
                        }

                        if (res != null)
                        {
                            break;
                        }
                    }

                    // This step is skipped when Results is null, leaving that field unresolved.
                    if ((res == null) && (this.Results != null))
                    {
                        res = this.Results.GetResult(field, this.Page);
                        if (res != null)
                        {
                            break;
                        }
                    }
                }
            }

            #endregion

            return res;
        }

        /// <summary>
        /// Sets the Valid flag on every non-null result in every collection; a null or empty list
        /// changes nothing.
        /// </summary>
        public void SetValidState(List<RecognitionResult[]> finalResult, bool Valid)
        {
            if ((finalResult != null) && (finalResult.Count > 0))
            {
                foreach (RecognitionResult[] resultColl in finalResult)
                {
                    foreach (RecognitionResult result in resultColl)
                    {
                        if (result != null)
                        {
                            result.Valid = Valid;
                        }
                    }
                }
            }
        }

        public void SetValidState(RecognitionResultSet Resultset, bool Valid)
        {
          
        }

    }
}
