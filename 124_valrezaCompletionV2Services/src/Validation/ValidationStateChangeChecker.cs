/*
 * Fallback rule table used by CanStatusBeChangedEngine for cases it has not already decided.
 * CanChangeStateAndValue walks an else-if chain from top to bottom and returns the verdict of the
 * first matching branch. It compares whole containers against the static ValidityContainer
 * instances and, further down, their State, Source and MatchingValidity parts; anything unmatched
 * is allowed.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.Services.Validation
{
    internal class ValidationStateChangeChecker
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationStateChangeChecker));

        /// <summary>
        /// Ordering is part of the rule. For a ValidatedByUser current state, the specific target
        /// checks come before the catch-all refusal. For a Wrong current state, the Confirmed
        /// refusal comes before the IsSafe acceptance.
        /// </summary>
        public bool CanChangeStateAndValue(ValidityContainer currentState, ValidityContainer targetState, Field field)
        {
            bool canChange;
            if (currentState == null)
            {
                canChange = true;
            }
            else if (currentState == ValidityContainer.SafeByCalculation &&
                     targetState == ValidityContainer.ValidatedByUser)
            {
                // A state secured by calculation cannot be overridden by a user validation.
                canChange = false;
            }
            // VALIDATED BY USER -> ...
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState == ValidityContainer.SafeByDatabase)
            {
                // A user-validated value is kept against a database match.
                canChange = false;
            }
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState == ValidityContainer.SafeByCalculation)
            {
                // beim Steuersatzkey ist Teurechnung der letzte Seelenanker
                if (field.InternalName == FieldInternalName.TaxRateKey)
                {
                    canChange = false;
                }
                else
                {
                    // For every other field, a calculation result replaces the user's value.
                    canChange = true;
                }
            }
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState == ValidityContainer.ValidatedByUser)
            {
                canChange = true;
            }
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState.State == ValidityState.Wrong)
            {
                canChange = true;
            }
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState != ValidityContainer.SafeByCalculation)
            {
                // Any other target on a user-validated field is refused.
                canChange = false;
            }
            else if (currentState == ValidityContainer.ValidatedByUser &&
                     targetState.State != ValidityState.Wrong)
            {
                canChange = false;
            }
                // WRONG -> ...
            else if (currentState.State == ValidityState.Wrong &&
                     targetState.State == ValidityState.Confirmed)
            {
                canChange = false;
            }
            else if (currentState.State == ValidityState.Wrong &&
                     currentState.MatchingValidity == MatchingValidity.FlexContent &&
                     targetState.Source == ValiditySource.Copy)
            {
                // MatchingValidity is compared for exact equality here, so a wrong state whose
                // MatchingValidity has FlexContent combined with other flags does not match this
                // branch.
                canChange = false;
            }
            else if (currentState.State == ValidityState.Wrong &&
                     targetState.IsSafe())
            {
                // Example: a Wrong current state with a safe target that is not Confirmed, and not
                // a Copy onto a FlexContent-only state, is accepted here.
                canChange = true;
            }

            // ICH AUTO-> VOR ALLEN ANDEREN
            else if (currentState.State == ValidityState.Suggest &&
                     currentState.Source != ValiditySource.FieldContextSnippet &&
                     targetState.State == ValidityState.Certified &&
                     targetState.Source == ValiditySource.Copy)
            {
                // A suggestion not from FieldContextSnippet gives way to a certified Copy.
                canChange = true;
            }
            
            else if (currentState.State == ValidityState.Suggest &&
                     currentState.Source == ValiditySource.Ocr &&
                     targetState.State == ValidityState.Suggest &&
                     targetState.Source == ValiditySource.None)
            {
                // This and the next branch let a Suggest or Wrong state from Ocr be replaced by a
                // Suggest state with source None.
                canChange = true;
            }
            else if (currentState.State == ValidityState.Wrong &&
                     currentState.Source == ValiditySource.Ocr &&
                     targetState.State == ValidityState.Suggest &&
                     targetState.Source == ValiditySource.None)
            {
                canChange = true;
            }
            else
            {
                //Sonst mach mit, es soll Lernphase geben
                canChange = true;
                // The fallback allows the change; the log line is written only when DebugTools
                // reports a developer machine.
                if (DebugTools.IsDeveloperPC())
                {
                    _log.InfoFormat("ValidationStateChangeChecker | Current: {0} Target: {1} CanChange: {2}", currentState, targetState, canChange);
                }

            }

            return canChange;
        }
    }
}
