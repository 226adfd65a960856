/*
 * Fills the approval workflow steps of a Jalretor transaction from a captured document and writes
 * the result back through the transaction service. SetSteps checks the profile and the document,
 * can clear all step data, save and reload, and then calls SetStates. SetStates walks up to four
 * step slots, each found by a configurable activity abbreviation, and hands every matching step to
 * an abstract per-slot method in a subclass. Those methods use FillStep, which maps the user
 * through an optional CSV table and writes the date, state, finish flag and comment. SetSteps then
 * decides circulation, applies the general status and saves again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.TransactionExchange;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.Workflow
{
    /// <summary>
    /// Subclasses only supply the four per-slot decisions. Validation, lookup, ordering, gating
    /// between slots and saving all stay in this base class.
    /// </summary>
    public abstract class JalretorWorkflowStateSetterBase: IJalretorWorkflowStepLogic
    {
        /// <summary>
        /// LOGGER
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (JalretorWorkflowStateSetterBase));

        /// <summary>
        /// Set by SetSteps before any step is filled and read by FillStep and CheckStep for
        /// client-specific profile settings. Calling FillStep before SetSteps has run on this
        /// instance would use a null profile. A second SetSteps call on the same instance
        /// overwrites both fields.
        /// </summary>
        private Profile _profile;
        /// <summary>
        /// Source of the external client number used for every client-or-global profile lookup in
        /// FillStep and CheckStep.
        /// </summary>
        private JalretorTransactionContainer _doc;

        /// <summary>
        /// Called once per matching step of slot 1. The return value becomes previousStepFinished
        /// in SetStates, which can stop later slots when the profile gates each slot on the one
        /// before. Slot 1 always receives true as previusStepFinished.
        /// </summary>
        protected abstract bool SetFirstStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep firstWfStep, string userForAutomaticStateChanges, bool previusStepFinished);
        /// <summary>
        /// Called once per matching step of slot 2. previusStepFinished is true only when every
        /// slot 1 step already has Finished set. An empty slot 1 list also gives true, because All
        /// is true for no elements.
        /// </summary>
        protected abstract bool SetSecondStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep secondWfStep, string userForAutomaticStateChanges, bool previusStepFinished);
        /// <summary>
        /// Called once per matching step of slot 3. previusStepFinished is derived from the
        /// Finished flags of the slot 2 step list.
        /// </summary>
        protected abstract bool SetThirdStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep thirdWfStep, string userForAutomaticStateChanges, bool previusStepFinished);

        /// <summary>
        /// Called once per matching step of slot 4. The returned value is stored but nothing runs
        /// after slot 4 that reads it.
        /// </summary>
        protected abstract bool SetFourthStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep thirdWfStep, string userForAutomaticStateChanges, bool previusStepFinished);

        #region Helper Funktions

        /// <summary>
        /// Flattens the steps of every workflow in the transaction and keeps those whose
        /// ActivityAbbreviation equals the key exactly, using case-sensitive string equality. For
        /// example, with key "PRPO" a step tagged "prpo" is not returned. The result can be empty
        /// but is never null. A null WorkflowTab makes SelectMany throw, so SetSteps rejects that
        /// case before any lookup.
        /// </summary>
        protected IList<WorkflowStep> GetWorkflowSteps(IIBTransaction data, string activityAbbreviation)
        {
            if (data == null) throw new ArgumentNullException("data");

            List<WorkflowStep> erg =
                data.WorkflowTab.SelectMany(workflow => workflow.WFStepTab)
                    .Where((workflowStep) => workflowStep.ActivityAbbreviation == activityAbbreviation)
                    .ToList();

            return erg;
        }

        protected IList<WorkflowStep> GetAllWorkflowSteps(IIBTransaction data)
        {
            if (data == null) throw new ArgumentNullException("data");

            List<WorkflowStep> erg = data.WorkflowTab.SelectMany(workflow => workflow.WFStepTab).ToList();

            return erg;
        }


        #endregion Helper Funktions

        #region Fill Steps

        /// <summary>
        /// Füllt die WF Schritte
        /// </summary>
        /// <param name="profile">Profile</param>
        /// <param name="workflowStep">WorkflowStep von Jalretor</param>
        /// <param name="values">Werte für den WorkflowStep</param>
        /// <returns>True wenn OK</returns>
        protected bool FillStep(Profile profile, WorkflowStep workflowStep, WorkflowStepValues values)
        {
            #region Check

            // Returns false without touching the step, so the step keeps whatever it held after
            // the optional reset in SetSteps.
            if (values == null)
            {
                _log.Warn(string.Format("No WorkflowStepValues set for {0}", workflowStep));
                return false;
            }
            else if (!values.IsInitialized)
            {
                _log.Warn(string.Format("No WorkflowStepValues for {0} not initialized", workflowStep));
                return false;
            }

            #endregion Check

            // Delegates to the full overload. From this point the result is always true.
            return FillStep(profile,workflowStep, values.User, values.Deadline, values.State, values.Comment, values.IsFinished);
        }

        /// <summary>
        /// Füllt die WF Schritte
        /// </summary>
        /// <param name="workflowStep">WorkflowStep von Jalretor</param>
        /// <param name="user">User</param>
        /// <param name="deadline">Frist</param>
        /// <param name="state">State</param>
        /// <param name="comment">Comment</param>
        /// <param name="finished">WorkflowStep abschliesen? [default: false]</param>
        /// <returns>True wenn OK</returns>
        protected bool FillStep(Profile profile, WorkflowStep workflowStep, string user, DateTime? deadline, WorkflowStepState state, string comment, bool finished = false)
        {
            // The mapped value is written even when it is empty. An empty user then suppresses the
            // finish flag and the state below.
            string userToFill = GetMappedUser(user);

            workflowStep.User = userToFill;
            if (deadline != null)
            {
                // Jalretor ignores Date unless DateSpecified is true. Both branches therefore set
                // the flag.
                workflowStep.DateSpecified = true;
                workflowStep.Date = deadline.Value;
            }
            else
            {
                // Feld ist verpflichtend
                workflowStep.DateSpecified = true;
                // The deadline is mandatory in Jalretor, so a missing value falls back to today
                // plus 10 days. For example, a run on the 5th of a month with no deadline writes
                // the 15th.
                workflowStep.Date = DateTime.Today.AddDays(10); // DateSpecified must be true otherwise "no value is available on the provided date item"
                _log.WarnFormat("Frist ist ein Pflichtfeld!");
            }

            // Die Abschluss Abfrage riefe einen Fehler in Jalretor hervor, wenn der User nicht hinterlegt ist
            if (!string.IsNullOrWhiteSpace(workflowStep.User))
            {
                // Finishing a step forces its state to OK, replacing the state the caller passed.
                if (finished)
                {
                    workflowStep.FinishedSpecified = true;
                    // The flag is sent as specified even when the profile disables finishing (the
                    // default is true). Jalretor then receives an explicit false and does not keep
                    // its old value.
                    if (_profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Disable_FinishOfSteps, true, _doc.ExternalClientNumber))
                    {
                        workflowStep.Finished = false;
                    }
                    else
                    {
                        workflowStep.Finished = true;
                    }

                    state = WorkflowStepState.OK;
                }

                // WorkflowStepState.None means "leave the state alone": StateSpecified is not set,
                // so Jalretor keeps the state the step already has. For example, a call with state
                // None and finished false writes only the user, date and comment.
                if (state != WorkflowStepState.None)
                {
                    workflowStep.StateSpecified = true;
                    workflowStep.State = (int) state;
                }

            }

            // The comment is skipped by profile setting here. CheckStep later also clears any
            // comment that was already on the step.
            bool doNotWriteComment =
                _profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Disable_Comments, false, _doc.ExternalClientNumber);
            if (!doNotWriteComment)
            {
                workflowStep.Comment = comment;
            }

            // Every path past the values check returns true, including when the user is blank and
            // nothing but the date and comment was written.
            return true;
        }

        #endregion Fill Steps

        /// <summary>
        /// Maps an assignee through JalretorWorkflowUserMapping.csv in the process's current working
        /// directory. If the file is missing, the input is returned unchanged, with null turned
        /// into an empty string.
        /// </summary>
        private static string GetMappedUser(string user)
        {
            // A null input becomes an empty string, so every later comparison and the returned
            // value are non-null unless the mapping service itself returns null.
            var mappedUser = user ?? string.Empty;

            string mappingConfigTableName = "JalretorWorkflowUserMapping";

                // Hole den Pfad zum aktuellen Verzeichnis
                string currentDirectory = Directory.GetCurrentDirectory();

                // Baue den Dateipfad zur CSV-Datei
                string csvFilePath = Path.Combine(currentDirectory, mappingConfigTableName + ".csv");

                if (File.Exists(csvFilePath))
                {
                    // The mapping service is resolved from the container and the CSV is read on
                    // every call. Each filled step therefore reads the file again, and edits to
                    // the file take effect on the next step.
                    var valueMappingService = Kernel.Instance.Get<IValueMappingService>();

                    //Daten der CSV Datei laden
                    var mapping = valueMappingService.GetAllFromCSVFile(csvFilePath);

                    //Wert anhand der Mapping Tabelle setzen.
                    mappedUser = valueMappingService.GetMappedValue(mapping, mappingConfigTableName, mappedUser);

                    _log.InfoFormat("Mapping File {0} found", csvFilePath);

                    // The comparison is made against the original argument, so a null user that
                    // stays empty is logged as a change from null to an empty string.
                    if (mappedUser != user)
                    {
                        _log.InfoFormat("Changed User '{0}' to '{1}'", user, mappedUser);
                    }
                    else
                    {
                        _log.InfoFormat("User '{0}' not changed", mappedUser);
                    }
                }
                else
                {
                    _log.InfoFormat("Mapping File {0} not found", csvFilePath);
                }
                

                // Values longer than 4 characters are only logged and then returned unchanged.
                // Jalretor may still reject them on save.
                if (mappedUser != null && mappedUser.Length > 4)
                {
                    _log.ErrorFormat("User '{0}' length exceeds the max length of 4", mappedUser);
                }

                // Example: a user "MUE" that the table maps to an empty string is logged as
                // removed. FillStep then writes the empty user, and its state and finish flag are
                // left out.
                if (!String.IsNullOrWhiteSpace(user) && String.IsNullOrWhiteSpace(mappedUser))
                {
                    _log.ErrorFormat("User: {0} removed by Mapping!", user);
                }

            return mappedUser;
        }

        #region SetSteps

        /// <summary>
        /// This is the entry point. It validates the input, optionally clears existing step data
        /// and saves, then fills the steps. After that it decides circulation, applies the general
        /// status and saves once more. Any failed save throws OperationCanceledByJalretorException.
        /// </summary>
        public void SetSteps(JalretorSessionContainer session, Profile profile, IIBTransactionService transactionService, IIBTransaction data, JalretorTransactionContainer doc, WriteLog writeLog)
        {
            #region Check

            // All five references are required. writeLog itself is not checked and is called below
            // without a null check.
            if (session == null) throw new ArgumentNullException("session");
            if (profile == null) throw new ArgumentNullException("profile");
            if (transactionService == null) throw new ArgumentNullException("transactionService");
            if (data == null) throw new ArgumentNullException("data");
            if (doc == null) throw new ArgumentNullException("doc");


            // IST WORKFLOW AN?
            if (!profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Feature_Enabled, false, doc.ExternalClientNumber))
            {
                string msg = $"Setzen des Workflows nicht aktiviert!";
                writeLog(msg, "Info");
                _log.InfoFormat(msg);
                return;
            }

            // A null WorkflowTab means this Jalretor installation returns no workflow data. All
            // later step lookups depend on it.
            if (data.WorkflowTab == null)
            {
                string msg = $"Von dieser Jalretor Installation wird der Workflow nicht unterstützt!";
                writeLog(msg, "Error");
                _log.WarnFormat(msg);
                return;
            }

            // WAS SOLL GEFÜLLT WERDEN?
            if (doc.WorkflowSteps.IsEmpty)
            {
                string msg = $"Keine WorkflowSteps gesetzt!";
                writeLog(msg, "Error");
                _log.WarnFormat(msg);
                return;
            }

            bool doNotWriteDueToWfStepInCirculationFromExistingDoc = false;
            // Both flags must be true, since InCirculation alone may be an unset default. The flag
            // that is set here later becomes the default for the InCirculation_Disabled setting.
            if (data.InCirculation && data.InCirculationSpecified)
            {
                doNotWriteDueToWfStepInCirculationFromExistingDoc = true;
                string msg = $"Dokument ist bereits im Umlauf!";
                _log.WarnFormat(msg);
                // With DoNotEditInCirculationDocuments on, a document already in circulation is
                // left untouched. Otherwise the run continues and only logs a warning.
                if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DoNotEditInCirculationDocuments, false, doc.ExternalClientNumber))
                {
                    writeLog(msg, "Error");
                    return;
                }
                else
                {
                    //is editable anyway
                    writeLog(msg, "Warning");
                }
            }

            if (!doc.Kontierungen.Any() || doc.Kontierungen.Any(x => x.Amount == null))
            {
                if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.JALRETOR_CREATE_EMPTY_ACCOUNTING_BOOKING_ROW, false, doc.ExternalClientNumber))
                {
                }
                else
                {
                    writeLog("Genehmigungsschritte wird ggf. nicht für alle Schritte gesetzt! Da das Dokument nicht alle Beträge hat", "Warning");
                }
            }

            #endregion Check

            // Stored before SetStates so the step callbacks, FillStep and CheckStep can read
            // profile settings for this client.
            _profile = profile;
            _doc = doc;

            // The protocol setting defaults to true. All steps are cleared, and that cleared state
            // is saved before the new values are filled.
            if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Write_Protocol, true, doc.ExternalClientNumber))
            {
                ResetStatesAndComments(data, writeLog);
                Save(session, transactionService, data);

                // Dokument neu laden wichtig sonst geht was nicht
                Message[] loadMessages;
                // data is reassigned, so SetStates, the circulation decision and the final Save
                // all work on the reloaded transaction and not on the one passed in.
                data = transactionService.Load(session.SessionId, data.Key, 0, null, out loadMessages);
                MessagePrinter.WriteMessages(loadMessages);

                // SetStates may return early at any slot. The circulation decision and final save
                // below still run in that case.
                SetStates(session, profile, data, doc, writeLog);
            }
            else
            {
                SetStates(session, profile, data, doc, writeLog);
            }

            bool saveOnlyIfRequiredStepsAreFilled = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_SaveOnlyIfRequiredStepsAreFilled, false, doc.ExternalClientNumber);
            if (saveOnlyIfRequiredStepsAreFilled)
            {
                // When this check fails, the cleared state from the protocol branch may already be
                // stored in Jalretor, even though the new steps are not saved.
                bool areAllRequiredStepsFilled = AreAllRequiredStepsFilled(profile, data, doc, writeLog);
                if (!areAllRequiredStepsFilled)
                {
                    writeLog("Genehmigungsschritte sind nicht alle gesetzt! Schritte werden nicht gespeichert!", "Error");
                    return;
                }
            }

            // An explicit value on the captured document takes precedence over the profile
            // setting.
            bool inCirculation;
            if (doc.WorkflowSteps.InCirculation != null)
            {
                inCirculation = doc.WorkflowSteps.InCirculation.Value;
            }
            else
            {
                // Example: the document is already in circulation and InCirculation_Disabled is
                // not set. The default is then true, so inCirculation is false. The else branch
                // below still sees the document as in circulation and does not reset it.
                inCirculation = !profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_InCirculation_Disabled, doNotWriteDueToWfStepInCirculationFromExistingDoc, doc.ExternalClientNumber);
            }

            if (inCirculation)
            {
                // Circulation is only ever switched on here. An already circulating document is
                // never changed in either branch.
                if (data.InCirculationSpecified && data.InCirculation)
                {
                    writeLog("Dokument ist bereits im Umlauf! (Status wird nicht verändert)", "Debug");
                }
                else
                {
                    writeLog("Dokument wird in Umlauf gegeben!", "Info");
                    data.InCirculationSpecified = true;
                    data.InCirculation = true;
                }
            }
            else
            {
                if (data.InCirculationSpecified && data.InCirculation)
                {
                    writeLog("Dokument ist bereits im Umlauf! (Status wird nicht zurückgesetzt)", "Debug");
                }
                else
                {
                    writeLog("Dokument wird nicht in Umlauf gegeben!", "Debug");
                    data.InCirculationSpecified = true;
                    data.InCirculation = false;
                }
            }

            // Applied after the circulation flags so both are part of the final save.
            IIBTransactionByProfileUpdater.SetGeneralStatusByProfile(doc, profile, data, writeLog);

            // Throws OperationCanceledByJalretorException if Jalretor refuses the save. After the
            // protocol branch, the cleared state from the first save then remains stored.
            Save(session, transactionService, data);
        }

        /// <summary>
        /// Clears both the top-level step table and the steps nested in each workflow. Date values
        /// are left in place but stay unsent, because DateSpecified is false. State is zeroed with
        /// StateSpecified false, so Jalretor gets no explicit state.
        /// </summary>
        private void ResetStatesAndComments(IIBTransaction data, WriteLog writeLog)
        {
            writeLog.Invoke("Reset States and Comments", "Debug");
            foreach (var item in data.WorkflowStepTab)
            {
                item.User = string.Empty;
                item.DateSpecified = false;
                item.Comment = "";
                item.FinishedSpecified = false;
                item.StateSpecified = false;
                item.State = 0;
            }
            foreach (var item in data.WorkflowTab)
            {
                foreach (var stepItem in item.WFStepTab)
                {
                    stepItem.User = string.Empty;
                    stepItem.DateSpecified = false;
                    stepItem.Comment = "";
                    stepItem.FinishedSpecified = false;
                    stepItem.StateSpecified = false;
                    stepItem.State = 0;
                }
            }
        }

        /// <summary>
        /// Jalretor reports failure through the return value and a message array rather than an
        /// exception. This method turns a failure into an exception and only logs messages on
        /// success.
        /// </summary>
        private static void Save(JalretorSessionContainer session, IIBTransactionService transactionService, IIBTransaction data)
        {
            #region Save

            Message[] saveMessages;
            string doczKey;
            bool opOk = transactionService.Save(session.SessionId, data, 0, null, out doczKey, out saveMessages);
            if (!opOk)
            {
                MessagePrinter.WriteMessages(saveMessages);
                // Each message becomes one line in the form "Title > MessageNumber:Text". For
                // example, title "Beleg", number 12 and text "x" give "Beleg > 12:x".
                string errorMessages = string.Join(Environment.NewLine, saveMessages.Select((m) => string.Format("{0} > {1}:{2}", m.Title, m.MessageNumber, m.Text)));
                throw new OperationCanceledByJalretorException(errorMessages, true, null);
            }
            else
            {
                if (saveMessages.Length != 0)
                {
                    MessagePrinter.WriteMessages(saveMessages);
                    string errorMessages = string.Join(Environment.NewLine, saveMessages.Select((m) => string.Format("{0} > {1}:{2}", m.Title, m.MessageNumber, m.Text)));
                    _log.Warn(errorMessages);
                }
            }

            #endregion Save
        }

        /// <summary>
        /// Prüft ob die Felder befüllt werden sollen
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="data"></param>
        /// <param name="doc"></param>
        /// <param name="writeLog"></param>
        /// <returns></returns>
        public bool AreAllRequiredStepsFilled(Profile profile, IIBTransaction data, JalretorTransactionContainer doc, WriteLog writeLog)
        {
            // The slot count is read from the global setting only, while the abbreviations below
            // are read per client. The default of 3 checks slots 1 to 3. A value below 1 skips
            // every check and returns true.
            int stepsToUse = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_StepsToUse, 3);
            if (stepsToUse >= 1)
            {
                // STEP 1: Erfassung
                string erfassungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step1, "PREB", doc.ExternalClientNumber);
                var erfassungWfSteps = GetWorkflowSteps(data, erfassungKey);
                // The key of the account assignment matching the creditor account. Steps whose
                // serial number equals it are not required to have a user.
                var persAccountKey = GetPersAccountKey(data, doc);

                foreach (var wfStep in erfassungWfSteps)
                {
                    if (!string.IsNullOrWhiteSpace(persAccountKey) && wfStep.SerialNumber.ToString() == persAccountKey)
                    {
                        continue; // Das bin ich! brauch ich nicht zu befüllen!
                    }

                    // The first step without a user ends the check with false. Later slots are not
                    // examined.
                    if (!IsStepFilled(wfStep)) return false;
                }

                if (stepsToUse >= 2)
                {
                    //STEP 2: Datenprüfung
                    string datenpruefungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step2, "PRPO", doc.ExternalClientNumber);
                    var datenpruefungWfSteps = GetWorkflowSteps(data, datenpruefungKey);
                    foreach (var wfStep in datenpruefungWfSteps)
                    {
                        if (!string.IsNullOrWhiteSpace(persAccountKey) && wfStep.SerialNumber.ToString() == persAccountKey)
                        {
                            continue; // Das bin ich! brauch ich nicht zu befüllen!
                        }

                        if (!IsStepFilled(wfStep)) return false;
                    }

                    if (stepsToUse >= 3)
                    {
                        //STEP 3: Kontierungsprüfung
                        string kontierungsprüfungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step3, "PRLB", doc.ExternalClientNumber);
                        var kontierungsprüfungWfSteps = GetWorkflowSteps(data, kontierungsprüfungKey);
                        foreach (var wfStep in kontierungsprüfungWfSteps)
                        {
                            if (!string.IsNullOrWhiteSpace(persAccountKey) && wfStep.SerialNumber.ToString() == persAccountKey)
                            {
                                continue; // Das bin ich! brauch ich nicht zu befüllen!
                            }

                            if (!IsStepFilled(wfStep)) return false;
                        }

                        if (stepsToUse >= 4)
                        {
                            //STEP 4: Freigabe
                            string freigabeKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step4, "PRWB", doc.ExternalClientNumber);
                            var freigabeWfSteps = GetWorkflowSteps(data, freigabeKey);
                            foreach (var wfStep in freigabeWfSteps)
                            {
                                if (!string.IsNullOrWhiteSpace(persAccountKey) && wfStep.SerialNumber.ToString() == persAccountKey)
                                {
                                    continue; // Das bin ich! brauch ich nicht zu befüllen!
                                }

                                if (!IsStepFilled(wfStep)) return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A step counts as filled when it has a non-blank user. Date, state and finish flag are
        /// not looked at.
        /// </summary>
        private bool IsStepFilled(WorkflowStep workflowStep)
        {
            bool userEntered = !String.IsNullOrWhiteSpace(workflowStep.User);

            return userEntered;
        }

        protected void SetStates(JalretorSessionContainer session, Profile profile, IIBTransaction data, JalretorTransactionContainer doc, WriteLog writeLog)
        {
            #region Check

            try
            {
                // Failures in the configuration check are logged and the run continues with the
                // settings as they are. CheckConfiguration can change the abbreviation settings
                // read below for this client.
                CheckConfiguration(profile, data, doc.ExternalClientNumber, writeLog);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                writeLog(ex.ToString(), "Error");
            }

            // Steps changed automatically are attributed to this user. When the profile has no
            // value, the session user is used.
            string userForAutomaticStateChanges = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_4_AutomatikStateChanges, session.User);

            int stepsToUse = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_StepsToUse, 3);
            if (stepsToUse >= 1)
            {
                // When true, a slot is only written if the previous slot reported finished. For
                // example, if SetFirstStep returns false for the last slot 1 step, SetStates
                // returns before slot 2.
                bool setNextStepOnlyIfPreviousIsSet = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_SetNextStepOnlyIfPreviousIsSet, false);
                // Holds the result of the last Set*Step call in the slot just processed, so only
                // the final step of a slot decides the gating.
                bool previousStepFinished = true;

                #region STEP 1: Erfassung

                string erfassungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step1, "PREB", doc.ExternalClientNumber);
                // An empty configured abbreviation falls back to the built-in default, so a blank
                // profile value does not match every step with an empty abbreviation.
                if (string.IsNullOrWhiteSpace(erfassungKey))
                    erfassungKey = "PREB";
                var erfassungWfSteps = GetWorkflowSteps(data, erfassungKey);

                string persAccountKey = GetPersAccountKey(data, doc);

                if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_WriteStep1, true, doc.ExternalClientNumber))
                {
                    // No slot 1 step in the transaction ends SetStates, and slots 2 to 4 are not
                    // written either.
                    if (erfassungWfSteps == null || erfassungWfSteps.Count == 0) return;

                    foreach (var erfassungWfStep in erfassungWfSteps)
                    {
                        if (SkipWorkflowStep(writeLog, persAccountKey, erfassungWfStep)) continue;

                        previousStepFinished = SetFirstStep(profile, doc, erfassungWfStep, userForAutomaticStateChanges, true);

                        CheckStep(erfassungWfStep);
                        WriteLog(erfassungWfStep, writeLog);
                    }
                }
                else
                {
                    writeLog("Genehmigungsschritt #1 wird nicht befüllt! (Im Profil deaktiviert)", "Debug");
                    // A disabled slot counts as not finished. With gating on, slot 2 is then
                    // skipped.
                    previousStepFinished = false;
                }

                #endregion STEP 1: Erfassung

                if (stepsToUse >= 2)
                {
                    // Slot 2 is gated before its write setting is read. Slots 3 and 4 are gated
                    // only when their own write setting is on.
                    if (!previousStepFinished && setNextStepOnlyIfPreviousIsSet) return;

                    #region STEP 2: DatenPrüfung

                    string datenPruefungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step2, "PRPO", doc.ExternalClientNumber);
                    if (string.IsNullOrWhiteSpace(datenPruefungKey))
                        datenPruefungKey = "PRPO";
                    var datenPruefungWfSteps = GetWorkflowSteps(data, datenPruefungKey);

                    bool writeStep2 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_WriteStep2, true, doc.ExternalClientNumber);
                    if (writeStep2)
                    {
                        // A missing slot 2 step ends SetStates here, which leaves slots 3 and 4
                        // unwritten.
                        if (datenPruefungWfSteps == null || datenPruefungWfSteps.Count == 0) return;

                        // Reads the Finished flags currently on the slot 1 steps, including values
                        // the callbacks just wrote.
                        bool finished = erfassungWfSteps.All(x => x.Finished);
                        foreach (var datenPruefungWfStep in datenPruefungWfSteps)
                        {
                            if (SkipWorkflowStep(writeLog, persAccountKey, datenPruefungWfStep)) continue;

                            previousStepFinished = SetSecondStep(profile, doc, datenPruefungWfStep, userForAutomaticStateChanges, finished);

                            CheckStep(datenPruefungWfStep);
                            WriteLog(datenPruefungWfStep, writeLog);
                        }
                    }
                    else
                    {
                        writeLog("Genehmigungsschritte #2 werden nicht befüllt! (Im Profil deaktiviert)", "Debug");
                        previousStepFinished = false;
                    }

                    #endregion STEP 2: DatenPrüfung

                    if (stepsToUse >= 3)
                    {
                        #region STEP 3: KontierungsPrüfung

                        bool writeStep3 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_WriteStep3, true, doc.ExternalClientNumber);
                        if (writeStep3)
                        {
                            if (!previousStepFinished && setNextStepOnlyIfPreviousIsSet) return;

                            string kontierungsPruefungKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step3, "PRLB", doc.ExternalClientNumber);
                            if (string.IsNullOrWhiteSpace(kontierungsPruefungKey))
                                kontierungsPruefungKey = "PRLB";
                            var kontierungsPruefungWfSteps = GetWorkflowSteps(data, kontierungsPruefungKey);

                            if (kontierungsPruefungWfSteps == null || kontierungsPruefungWfSteps.Count == 0) return;

                            // datenPruefungWfSteps is a list of slot 2 steps and is never null
                            // here. It is empty only if slot 2 writing was disabled, in which case
                            // All yields true.
                            bool finished = datenPruefungWfSteps.All(x => x.Finished);
                            foreach (var kontierungsPruefungWfStep in kontierungsPruefungWfSteps)
                            {
                                if (SkipWorkflowStep(writeLog, persAccountKey, kontierungsPruefungWfStep)) continue;

                                previousStepFinished = SetThirdStep(profile, doc, kontierungsPruefungWfStep, userForAutomaticStateChanges, finished);

                                CheckStep(kontierungsPruefungWfStep);
                                WriteLog(kontierungsPruefungWfStep, writeLog);
                            }
                        }
                        else
                        {
                            writeLog("Genehmigungsschritt #3 wird nicht befüllt! (Im Profil deaktiviert)", "Debug");
                            previousStepFinished = false;
                        }

                        #endregion STEP 3: KontierungsPrüfung

                        if (stepsToUse >= 4)
                        {
                            #region STEP 4: Freigabe

                            bool writeStep4 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_WriteStep4, true, doc.ExternalClientNumber);
                            if (writeStep4)
                            {
                                if (!previousStepFinished && setNextStepOnlyIfPreviousIsSet) return;

                                string freigabeKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ActivityAbbreviation4Step4, "PRWB", doc.ExternalClientNumber);
                                if (string.IsNullOrWhiteSpace(freigabeKey))
                                    freigabeKey = "PRWB";
                                var freigabeWfSteps = GetWorkflowSteps(data, freigabeKey);

                                if (freigabeWfSteps == null || freigabeWfSteps.Count == 0)
                                {
                                    return;
                                }

                                bool finished = datenPruefungWfSteps.All(x => x.Finished);
                                foreach (var freigabeWfStep in freigabeWfSteps)
                                {
                                    if (SkipWorkflowStep(writeLog, persAccountKey, freigabeWfStep)) continue;

                                    previousStepFinished = SetFourthStep(profile, doc, freigabeWfStep, userForAutomaticStateChanges, finished);

                                    CheckStep(freigabeWfStep);
                                    WriteLog(freigabeWfStep, writeLog);
                                }
                            }
                            else
                            {
                                writeLog("Genehmigungsschritt #4 wird nicht befüllt! (Im Profil deaktiviert)", "Debug");
                                previousStepFinished = false;
                            }

                            #endregion STEP 4: Freigabe
                        }
                    }
                }
            }

            #endregion Check
        }

        /// <summary>
        /// Compares each configured abbreviation with the step whose designation equals the display
        /// name of the matching profile user field. It can rewrite the client's abbreviation
        /// settings and save the profile. Every exception is logged and swallowed, so a broken
        /// check never stops the fill.
        /// </summary>
        private void CheckConfiguration(Profile profile, IIBTransaction data, string externalClientNumber, WriteLog writeLog)
        {
            try
            {
                IProfileService profileService = Kernel.Instance.Get<IProfileService>();
                var fields = profileService.GetRelevantFieldsForProfile(profile);

                // Only fields recognised as approval workflow fields take part. A missing user
                // field makes Check skip that slot.
                var approvalWorkflowFields = fields.Where((x) => x.InternalName.IsApprovalWorkflowField()).ToList();
                var worklfowSteps = data.WorkflowTab.SelectMany(workflow => workflow.WFStepTab).ToList();

                // One entry per distinct abbreviation. The first step with a given abbreviation
                // supplies the designation. The capacity 4 is only an initial size.
                Dictionary<string, WorkFlowStepConfig> workFlowStepConfigs = new Dictionary<string, WorkFlowStepConfig>(4);

                foreach (var item in worklfowSteps)
                {
                    var entry = new WorkFlowStepConfig();

                    entry.ClientNo = externalClientNumber;
                    entry.ActivityAbbreviation = item.ActivityAbbreviation;
                    entry.ActivityDesignation = item.ActivityDesignation;

                    if (!workFlowStepConfigs.ContainsKey(entry.ActivityAbbreviation))
                    {
                        workFlowStepConfigs.Add(entry.ActivityAbbreviation, entry);
                    }
                }

                // Each call covers one slot with its user field name, profile key and default
                // abbreviation, and records findings in workFlowStepConfigs.
                Check(profile, externalClientNumber, approvalWorkflowFields, "WorkflowStep1User", ProfileCustomSettingConstants.ActivityAbbreviation4Step1, "PREB", worklfowSteps, writeLog, workFlowStepConfigs);
                Check(profile, externalClientNumber, approvalWorkflowFields, "WorkflowStep2User", ProfileCustomSettingConstants.ActivityAbbreviation4Step2, "PRPO", worklfowSteps, writeLog, workFlowStepConfigs);
                Check(profile, externalClientNumber, approvalWorkflowFields, "WorkflowStep3User", ProfileCustomSettingConstants.ActivityAbbreviation4Step3, "PRLB", worklfowSteps, writeLog, workFlowStepConfigs);
                Check(profile, externalClientNumber, approvalWorkflowFields, "WorkflowStep4User", ProfileCustomSettingConstants.ActivityAbbreviation4Step4, "PRWB", worklfowSteps, writeLog, workFlowStepConfigs);

                // An entry that no Check call matched still has no
                // ActivityAbbreviationInCaptureThis and counts as incorrect. Such entries have no
                // profile key to set, so they trigger no change.
                bool hasErrors = workFlowStepConfigs.Values.Any(x => !x.IsCorrect);

                // Self-repair defaults to on and is read globally. Only entries for which Check
                // proposed both a key and a value are written.
                if (hasErrors && profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Try_Solve_ActivityAbbreviationStepIssues, true))
                {
                    bool saveProfile = false;

                    foreach (var item in workFlowStepConfigs.Values)
                    {
                        if (!item.IsCorrect)
                        {
                            if (!string.IsNullOrWhiteSpace(item.ProfileKeyToSet) && !string.IsNullOrWhiteSpace(item.ProfileValueToSet))
                            {
                                writeLog("Set ProfileSetting: " + item.ProfileKeyToSet + " to " + item.ProfileValueToSet, "Info");
                                profile.SetCustomSettingValueForClient(item.ProfileKeyToSet, item.ProfileValueToSet, externalClientNumber);
                                saveProfile = true;
                            }
                        }
                    }

                    if (saveProfile)
                    {
                        // The profile is persisted once, after all corrections, and only if at
                        // least one setting was changed.
                        profileService.Update(profile);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return;
            }
        }

        /// <summary>
        /// Looks up the step once by display name and once by configured abbreviation. When they
        /// disagree, it proposes a client-specific setting that points at the step found by name.
        /// </summary>
        private void Check(Profile profile, string externalClientNumber,
                    List<Field> fields,
                    string internalName,
                    string profileKey, string defaultAbbrevation,
                    List<WorkflowStep> workflowSteps,
                    WriteLog writeLog,
                    Dictionary<string, WorkFlowStepConfig> workFlowStepConfigs)
        {
            var userField = fields.FirstOrDefault(x => x.InternalName == internalName);
            if (userField != null)
            {
                string abbreviationKey = profile.GetCustomSettingValueForClientOrGlobal(profileKey, defaultAbbrevation, externalClientNumber);
                if (string.IsNullOrWhiteSpace(abbreviationKey))
                {
                    abbreviationKey = defaultAbbrevation;
                }

                // Match by the user field's display name against the step designation. The first
                // match wins if several steps share a designation.
                var wfStepFound1ByName = workflowSteps.FirstOrDefault(x => x.ActivityDesignation == userField.DisplayName);
                var wfStepFound2ByAbbreviation = workflowSteps.FirstOrDefault(x => x.ActivityAbbreviation == abbreviationKey);

                if (wfStepFound2ByAbbreviation == null)
                {
                    writeLog("No WorkflowStep found by " + abbreviationKey, "Error");
                }
                else
                {
                    if (wfStepFound1ByName != null)
                    {
                        WorkFlowStepConfig fssc = null;
                        if (workFlowStepConfigs.ContainsKey(abbreviationKey))
                        {
                            fssc = workFlowStepConfigs[abbreviationKey];
                        }

                        if (fssc != null)
                        {
                            fssc.ActivityAbbreviationInCaptureThis = wfStepFound1ByName.ActivityAbbreviation;
                        }

                        // Example: profile key K is set to "PREB", but the step named like the
                        // field has abbreviation "PRE1". The proposed setting is then K + "_" +
                        // client number with value "PRE1".
                        if (wfStepFound2ByAbbreviation.ActivityAbbreviation != wfStepFound1ByName.ActivityAbbreviation)
                        {
                            string allias = profileKey + "_" + externalClientNumber + "=" + wfStepFound1ByName.ActivityAbbreviation + "";
                            writeLog("WorkflowStep found by Abbreviation: '" + wfStepFound2ByAbbreviation.ActivityDesignation + "' (" + wfStepFound2ByAbbreviation.ActivityAbbreviation + ") is not equal to WorkflowStep found by Name: '" + wfStepFound1ByName.ActivityDesignation + "' (" + wfStepFound1ByName.ActivityAbbreviation + ")" +
                                     "Please Check ProfileSetting: (" + allias + ")",
                                     "Error");

                            if (fssc != null)
                            {
                                fssc.ProfileKeyToSet = profileKey + "_" + externalClientNumber;
                                fssc.ProfileValueToSet = wfStepFound1ByName.ActivityAbbreviation;
                            }
                        }
                    }
                }
            }
        }

        private static bool SkipWorkflowStep(WriteLog writeLog, string persAccountKey, WorkflowStep workflowStep)
        {
            return false;
        }

        /// <summary>
        /// Returns the key of the first account assignment whose AccountNo equals the creditor
        /// booking account. The result is an empty string when the table is null or an exception
        /// occurs, and null when nothing matches. Callers treat empty and null the same through
        /// IsNullOrWhiteSpace.
        /// </summary>
        private static string GetPersAccountKey(IIBTransaction data, JalretorTransactionContainer doc)
        {
            string persAccountKey = "";
            try
            {
                if (data.AccountAssignmentTab != null)
                {
                    var firstOrDefault = data.AccountAssignmentTab.FirstOrDefault((x) => x.AccountNo == doc.KreditorenBuchung.Konto);
                    persAccountKey = firstOrDefault != null ? firstOrDefault.Key : null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return persAccountKey;
        }

        /// <summary>
        /// Setzt Default Werte, wenn nicht anders eingestellt
        /// </summary>
        /// <param name="workflowStep"></param>
        private void CheckStep(WorkflowStep workflowStep)
        {
            // A step without a user gets no deadline sent, even though FillStep marked the date as
            // specified.
            if (string.IsNullOrWhiteSpace(workflowStep.User))
            {
                workflowStep.DateSpecified = false;
            }

            // Also removes comments that were already on the step when the protocol reset was off,
            // which FillStep alone would leave untouched.
            if (!String.IsNullOrWhiteSpace(workflowStep.Comment))
            {
                bool doNotWriteComment = _profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Disable_Comments, false, _doc.ExternalClientNumber);
                if (doNotWriteComment)
                {
                    if (!String.IsNullOrWhiteSpace(workflowStep.Comment))
                    {
                        _log.InfoFormat("Delete Comment: '{0}' by Profile Configuration", workflowStep.Comment);
                        workflowStep.Comment = "";
                    }
                }
            }
        }

        /// <summary>
        /// Schreibt die JalretorSchritte in CT LOG-Tabelle
        /// </summary>
        /// <param name="workflowStep"></param>
        /// <param name="writeLog"></param>
        private void WriteLog(WorkflowStep workflowStep, WriteLog writeLog)
        {
            // An unsent date appears as "-". A set date uses the current culture's short date
            // format.
            string dateString = workflowStep.DateSpecified ? workflowStep.Date.ToShortDateString() : "-";
            // Example output: "'Prüfung' for 'ABC' until '-' Comment: '' State: '0' Act/Type:
            // 'PRPO/…'". It goes both to the file logger and to the capture log at Debug level.
            string msg = "'" + workflowStep.ActivityDesignation + "'" + " for " + "'" + workflowStep.User + "'" + " until " + "'" + dateString + "'" +
                         " Comment: " + "'" + workflowStep.Comment + "'" + " " +
                         $"State: '{workflowStep.State}' Act/Type: '{workflowStep.ActivityAbbreviation}/{workflowStep.Type}'";

            _log.Info(msg);
            writeLog(msg, "Debug");
        }

        #endregion SetSteps

        /// <summary>
        /// Collects, per activity abbreviation, what Jalretor reports and what the profile resolves
        /// to. It also holds a proposed correction that CheckConfiguration can write into the
        /// profile.
        /// </summary>
        private class WorkFlowStepConfig
        {
            public string ClientNo { get; set; }
            public string ActivityDesignation { get; set; }
            public string ActivityAbbreviation { get; set; }
            public string ActivityAbbreviationInCaptureThis { get; set; }
            public string ProfileKeyToSet { get; set; }
            public string ProfileValueToSet { get; set; }

            /// <summary>
            /// Correct means Jalretor gives both a designation and an abbreviation, and the
            /// abbreviation found through the profile user field matches. An entry that no slot's
            /// Check touched is therefore never correct.
            /// </summary>
            public bool IsCorrect
            {
                get
                {
                    return !String.IsNullOrWhiteSpace(ActivityDesignation) && !String.IsNullOrWhiteSpace(ActivityAbbreviation) && ActivityAbbreviation == ActivityAbbreviationInCaptureThis;
                }
            }
        }
    }
}
