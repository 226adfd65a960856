/*
 * Sets up a three-step approval variant. Step 1 is closed as OK via FillStep when the order-number
 * check succeeded. Otherwise step 1, and always steps 2 and 3, get a reviewer and a due date. Each
 * reviewer is the container's existing user for that step, else the profile-wide setting for that
 * step, with no client number involved; a blank result becomes null. Every setter returns true,
 * and the fourth changes nothing.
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
    [Programmability("Schritt 1: Sachliche Prüfung, Schritt 2: Zahlungsfreigabe, Schritt 3: Controlling/Buchhaltung (Veraltet)", 999999)]
    [Obsolete("Do not use until exclusive check!")]
    public class Workflow1MaterialCheck2PaymentCheck3BookingCheck : JalretorWorkflowStateSetterBase
    {
        private static readonly LOG _log = LogManager.GetLogger(typeof(Workflow1MaterialCheck2PaymentCheck3BookingCheck));

        /// <summary>
        /// Returns true in both branches. Unlike the other first-step setters, the failure branch
        /// writes no comment and no Finished flag.
        /// </summary>
        protected override bool SetFirstStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            if (doc.OrderNoCheckSuccessful)
            {
                FillStep(profile, workflowStep, userForAutomaticStateChanges, DateTime.Today, WorkflowStepState.OK, "Alle Daten konnten mit einem ERP abgeglichen werden!", previusStepFinished);
            }
            else
            {
                workflowStep.User = doc.WorkflowSteps.GetOrCreate(1).User;
                if (string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    // Used only when the container holds no step-1 user; the setting is read
                    // profile-wide.
                    var cs = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_1stCheck);
                    workflowStep.User = cs;
                }
                if (!string.IsNullOrWhiteSpace(workflowStep.User))
                {
                    workflowStep.DateSpecified = true;
                    // Passed default of 2 days, e.g. a due date two days after today.
                    workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_1stCheck, 2));
                }
                else
                {
                    workflowStep.User = null;
                }
            }
            return true;
        }
        /// <summary>
        /// Consults no check result, so step 2 always gets an open assignment. Finished is set to
        /// false only when a reviewer exists.
        /// </summary>
        protected override bool SetSecondStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            workflowStep.User = doc.WorkflowSteps.GetOrCreate(2).User;
            if (string.IsNullOrWhiteSpace(workflowStep.User))
            {
                var cs = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck);
                workflowStep.User = cs;
            }
            if (!string.IsNullOrWhiteSpace(workflowStep.User))
            {
                workflowStep.DateSpecified = true;
                // Passed default of 1 day, e.g. tomorrow.
                workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_2ndCheck, 1));
                workflowStep.FinishedSpecified = true;
                workflowStep.Finished = false;
            }
            else
            {
                workflowStep.User = null;
            }
            return true;
        }

        /// <summary>
        /// Same resolution as step 2 using the 3rd-check settings, but without touching the
        /// Finished flag.
        /// </summary>
        protected override bool SetThirdStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            workflowStep.User = doc.WorkflowSteps.GetOrCreate(3).User;
            if (string.IsNullOrWhiteSpace(workflowStep.User))
            {
                var cs = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_3rdCheck);
                workflowStep.User = cs;
            }
            if (!string.IsNullOrWhiteSpace(workflowStep.User))
            {
                workflowStep.DateSpecified = true;
                // Passed default of 3 days.
                workflowStep.Date = DateTime.Today.AddDays(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_3rdCheck, 3));
            }
            else
            {
                workflowStep.User = null;
            }
            return true;
        }

        /// <summary>
        /// No-op: the passed step is left as it is and true is returned.
        /// </summary>
        protected override bool SetFourthStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep thirdWfStep, string userForAutomaticStateChanges, bool previusStepFinished)
        {
            return true;
        }
    }
}
