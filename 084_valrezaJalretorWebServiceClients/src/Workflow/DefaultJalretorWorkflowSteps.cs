/*
 * Sets up the Jalretor approval workflow as three steps by overriding the
 * JalretorWorkflowStateSetterBase hooks. Step 1 uses the container's formal and amount checks,
 * step 2 uses its order-number and/or delivery-note checks, and step 3 is always assigned for
 * manual handling. When a step's checks pass, it is closed as OK through the base class's
 * FillStep. Otherwise it gets a reviewer and a due date. The reviewer is taken from the
 * container's existing entry for that step, then from profile custom settings, and in step 2 also
 * from the step-1 reviewer. A missing reviewer is logged and leaves the step without an assignee.
 */
using System;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Learning.Domain.Entities.Profiles;

using LOG = valreza.AF.Common.Logging.ILog;
using LogManager = valreza.AF.Common.Logging.LogManager;

namespace valreza.Jalretor.WebServiceClients.Workflow
{
    [Programmability("Schritt 1: Formale Prüfung, Schritt 2: Sachliche Prüfung, Schritt 3: Zahlungsfreigabe (Veraltet)", 999999)]
    [Obsolete("use SimpleJalretorWorkflowSteps")]
    public class DefaultJalretorWorkflowSteps : JalretorWorkflowStateSetterBase
    {
        /// <summary>
        /// Shared logger for the warnings written when no reviewer can be resolved and for the
        /// delivery-check info message.
        /// </summary>
        private static readonly LOG _log = LogManager.GetLogger(typeof (DefaultJalretorWorkflowSteps));
        /// <summary>
        /// Returns true in both branches. A failed check therefore does not show in the result; it
        /// shows only as an open step with a reviewer, a due date and a comment.
        /// </summary>
        protected override bool SetFirstStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            // Both flags must hold for an automatic OK; if either one fails, the step goes to
            // manual review.
            if (doc.FormalCheckSuccessful && doc.AmountsValid)
            {
                FillStep(profile, workflowStep, userForAutomaticStateChanges, DateTime.Today, WorkflowStepState.OK, "Beträge rechnerisch ok. Formale Prüfung aus CaptureThis! erfolgreich!", previusStepFinished);
                return true;
            }
            else
            {
                // The container's own step-1 user takes priority over any profile setting.
                workflowStep.User = doc.WorkflowSteps.GetOrCreate(1).User;
                if (string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    // Falls back to the client-specific or global setting with an empty default. A
                    // blank result is logged but still assigned, so the step can keep an empty
                    // user.
                    var cs = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_1stCheck, string.Empty, doc.ExternalClientNumber);
                    if (string.IsNullOrWhiteSpace(cs))
                    {
                        _log.WarnFormat("No User for {0} and {1} set", ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_1stCheck, doc.ExternalClientNumber);
                    }
                    workflowStep.User = cs;
                }
                // Due date, unfinished flag and comment are written only when a reviewer exists;
                // otherwise the step has no date and its user stays blank.
                if (!string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    workflowStep.DateSpecified = true;
                    // The due-day count comes from settings with a passed default of 1, e.g. one
                    // day after today.
                    workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_1stCheck, 1, doc.ExternalClientNumber));
                    workflowStep.FinishedSpecified = true;
                    workflowStep.Finished = false;
                    // These branches cover the three failing combinations, since the both-valid
                    // case took the first branch. FormalCheckText is appended only when the formal
                    // check failed.
                    if (doc.AmountsValid && !doc.FormalCheckSuccessful)
                        workflowStep.Comment = "Beträge rechnerisch ok. Formale Prüfung (§14) aus CaptureThis! nicht erfolgreich! Bitte prüfen: " + doc.FormalCheckText;
                    else if (!doc.AmountsValid && doc.FormalCheckSuccessful)
                        workflowStep.Comment = "Beträge rechnerisch nicht ok. Formale Prüfung (§14) aus CaptureThis! erfolgreich! Bitte prüfen!";
                    else
                        workflowStep.Comment = "Beträge rechnerisch nicht ok. Formale Prüfung (§14) aus CaptureThis! nicht erfolgreich! Bitte prüfen: " + doc.FormalCheckText;
                }
            }
            return true;
        }
        /// <summary>
        /// Picks the second-step check from profile flags in fixed priority: order-number check,
        /// then delivery-note check, then both combined. With no flag set, it falls back to the
        /// delivery-note check. These flags are read profile-wide, without the client number.
        /// </summary>
        protected override bool SetSecondStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_2ndCheck_Is_OrderNoCheck, false))
                return OrderNoCheckStep(profile, doc, workflowStep, userForAutomaticStateChanges, previusStepFinished);
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_2ndCheck_Is_DeliveryNoteCheck, false))
                return DeliveryNoteCheckStep(profile, doc, workflowStep, userForAutomaticStateChanges, previusStepFinished);
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_2ndCheck_Is_DeliveryNoteAndOrderNoCheck, false))
            {
                // Both checks write into the same workflowStep, and the delivery-note check runs
                // last. Any user, date or comment it sets is therefore what remains.
                var orderNoCheckResult = OrderNoCheckStep(profile, doc, workflowStep, userForAutomaticStateChanges, previusStepFinished);
                var deliveryNoteCheckStepResult = DeliveryNoteCheckStep(profile, doc, workflowStep, userForAutomaticStateChanges, previusStepFinished);
                // The setting chooses OR or AND. For example, a passing order check with a failing
                // delivery check yields true under OR and false under AND.
                var or = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DeliveryNoteOrOrderNoCheckMustBeSuccessful, false);
                if (or)
                    return orderNoCheckResult || deliveryNoteCheckStepResult; 
                else
                    return orderNoCheckResult && deliveryNoteCheckStepResult;
            }
            return DeliveryNoteCheckStep(profile, doc, workflowStep, userForAutomaticStateChanges, previusStepFinished);
        }

        /// <summary>
        /// Returns true only when the order-number match succeeded; every failure path returns
        /// false, even when a reviewer was assigned.
        /// </summary>
        private bool OrderNoCheckStep (Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            if (doc.OrderNoCheckSuccessful)
            {
                FillStep(profile, workflowStep, userForAutomaticStateChanges, DateTime.Today, WorkflowStepState.OK, "Bestellabgleich erfolgreich!", previusStepFinished);
                return true;
            }
            else
            {
                // Reviewer fallback chain: the container's step-2 user, then the client-or-global
                // 2nd-check setting, then the step-1 user.
                workflowStep.User = doc.WorkflowSteps.GetOrCreate(2).User;
                if (string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    var cs = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck, string.Empty, doc.ExternalClientNumber);
                    workflowStep.User = cs;
                    if (string.IsNullOrWhiteSpace(workflowStep.User))
                    {
                        // Still no User found? Use User of first Check then
                        workflowStep.User = doc.WorkflowSteps.GetOrCreate(1).User;
                    }
                    if (string.IsNullOrWhiteSpace(workflowStep.User))
                    {
                        _log.WarnFormat("No User for {0} and {1} set", ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck, doc.ExternalClientNumber);
                    }
                    // This placeholder remains only when no reviewer is found, because a found
                    // reviewer replaces it with OrderNoCheckText below.
                    workflowStep.Comment = "Bitte Prüfer für die Positionsprüfung ergänzen!";
                }
                if (!string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    workflowStep.DateSpecified = true;
                    // Default due-day count is 2, e.g. a due date two days after today.
                    workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_2ndCheck, 2, doc.ExternalClientNumber));
                    workflowStep.Comment = doc.OrderNoCheckText;
                }
                else
                {
                    // A blank or whitespace user is normalised to null so the step carries no
                    // assignee.
                    workflowStep.User = null;
                }
                return false;
            }
        }

        /// <summary>
        /// Mirrors OrderNoCheckStep but uses the delivery flags and text. It reads the reviewer and
        /// due-day settings from the profile without passing the client number.
        /// </summary>
        private bool DeliveryNoteCheckStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            if (doc.DeliveryCheckSuccessful)
            {
                _log.InfoFormat("DeliveryCheckSuccessful");
                FillStep(profile, workflowStep, userForAutomaticStateChanges, DateTime.Today, WorkflowStepState.OK, "Lieferscheinabgleich erfolgreich!", previusStepFinished);
                return true;
            }
            else
            {
                workflowStep.User = doc.WorkflowSteps.GetOrCreate(2).User;
                if (string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    var cs = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck);
                    workflowStep.User = cs;
                    if (string.IsNullOrWhiteSpace(workflowStep.User))
                    {
                        // Still no User found? Use User of first Check then
                        workflowStep.User = doc.WorkflowSteps.GetOrCreate(1).User;
                    }
                    if (string.IsNullOrWhiteSpace(workflowStep.User))
                    {
                        _log.WarnFormat("No User for {0} and {1} set", ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck, doc.ExternalClientNumber);
                    }
                    workflowStep.Comment = "Bitte Prüfer für die Positionsprüfung ergänzen!";
                }
                if (!string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    workflowStep.DateSpecified = true;
                    // Due-day count from the profile-wide setting, with a passed default of 2.
                    workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_2ndCheck, 2));
                    workflowStep.Comment = doc.DeliveryCheckText;
                }
                else
                {
                    workflowStep.User = null;
                }
                return false;
            }
        }

        /// <summary>
        /// Consults no check result. It only assigns a third-step reviewer and due date, and it
        /// always returns true.
        /// </summary>
        protected override bool SetThirdStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            workflowStep.User = doc.WorkflowSteps.GetOrCreate(3).User;
            if (string.IsNullOrWhiteSpace(workflowStep.User))
            {
                // The client-or-global setting is used only when the container holds no step-3
                // user. A blank value is logged here and turned into null below.
                var cs = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_3rdCheck, string.Empty, doc.ExternalClientNumber);
                if (string.IsNullOrWhiteSpace(cs))
                {
                    _log.WarnFormat("No User for {0} and {1} set", ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_3rdCheck, doc.ExternalClientNumber);
                }
                workflowStep.User = cs;
            }
            if (!string.IsNullOrWhiteSpace(workflowStep.User))
            {
                workflowStep.DateSpecified = true;
                // Default due-day count is 3, e.g. three days after today.
                workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_3rdCheck, 3, doc.ExternalClientNumber));
            }
            else
            {
                workflowStep.User = null;
            }
            return true;
        }

        /// <summary>
        /// No-op for this three-step variant: the passed step is left unchanged and true is
        /// returned.
        /// </summary>
        protected override bool SetFourthStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep thirdWfStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            return true;
        }
    }
}
