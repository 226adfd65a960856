/*
 * Validates a document-completion form and writes the results back to its controls. Each
 * validatable control under a parent control checks its own input first. The collected controls
 * then become a validation input container, which goes through a validation executer chosen by
 * profile and then through line-item amount calculation. The results are pushed to fields, grids,
 * sum controls and post-validation hooks, and lookup checks run last. A lock plus a volatile
 * running flag keep runs from overlapping, and a run refused because validation is disabled sets
 * RequiresValidation instead. Initialize builds the calculation executer for the session's profile
 * and client, and Validate calls it when nothing is initialized yet or the client id has changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Factories;
using valreza.CompletionV2.WinForm.Tools;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core;
using ISumDiffControl = valreza.CompletionV2.WinForm.Controls.ISumDiffControl;
using valreza.Learning.WinForms.CaptureIntelligence.Rules;

namespace valreza.Completion.Layouts
{
    public class CompletionLayoutValidator
    {
        #region Fields
        /// <summary>
        /// Shared by the static helpers below, which is why it is static while the rest of the
        /// state is per instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionLayoutValidator));
        /// <summary>
        /// Serialises the body of Validate so only one run at a time builds and applies a
        /// validation output.
        /// </summary>
        private readonly object _validationLock = new object();
        /// <summary>
        /// Volatile so the unlocked check at the top of Validate sees a value set by another thread
        /// without taking the lock.
        /// </summary>
        private volatile bool _validationIsRunning;
        /// <summary>
        /// Counts runs since the last ResetCache and is used only to number the debug and timing
        /// messages.
        /// </summary>
        private int _validationRunCounter = 0;
        private DateTime _lastValidationRun = DateTime.MinValue;
        /// <summary>
        /// Built in Initialize for the chosen profile and client id; its Config.ClientId decides in
        /// Validate whether Initialize must run again.
        /// </summary>
        private CalculationExecuter _calculationExecuter;
        /// <summary>
        /// Created once per validator, so any cache it keeps lasts across runs until ResetCache
        /// clears it.
        /// </summary>
        private readonly ValidationInputContainerFactory _validationInputContainerFactory;
        private bool _initialized;
        /// <summary>
        /// Holds the output of the most recent run that got past input creation; an early return
        /// leaves the earlier value in place.
        /// </summary>
        private ValidationInputContainer _validationOutput;
        private bool _requiresValidation;
        #endregion Fields

        #region Properties
        /// <summary>
        /// True after a call was refused because validation was disabled by event or user, and
        /// false again once a real run starts or ResetCache runs.
        /// </summary>
        public bool RequiresValidation
        {
            get { return _requiresValidation; }
        }

        /// <summary>
        /// DateTime.MinValue until a run reaches its end; runs that return early do not move it.
        /// </summary>
        public DateTime LastValidationRun
        {
            get { return _lastValidationRun; }
        }
        #endregion Properties

        #region Methods
        public CompletionLayoutValidator()
        {
            _validationInputContainerFactory = new ValidationInputContainerFactory();
        }

        /// <summary>
        /// _initialized is cleared first and set only after the executer is initialised, so if
        /// building the config throws, the next Validate sees false and tries again.
        /// </summary>
        public void Initialize()
        {
            _initialized = false;

            // Initialising for a possibly different profile or client also throws away cached
            // input, the last output and the run counter.
            this.ResetCache();

            this._calculationExecuter = new CalculationExecuter();
            var validationConfigContainerFactory = new ValidationConfigContainerFactory();
            var completionSession = CompletionSession.Instance;
            Profile chosenProfile = completionSession.ChosenProfile;
            int clientId = completionSession.ClientId;
            // The config depends on both the chosen profile and the client id, which is why a
            // client change in the session forces a fresh Initialize.
            var validationConfigContainer = validationConfigContainerFactory.Create(chosenProfile, clientId);
            this._calculationExecuter.Initialize(validationConfigContainer);

            this._initialized = true;
        }

        /// <summary>
        /// Puts the run state back to its starting values: no cached input, no output, counter
        /// zero, LastValidationRun at MinValue and no pending validation.
        /// </summary>
        public void ResetCache()
        {
            this._validationInputContainerFactory.ResetCache();
            this._validationOutput = null;
            this._validationRunCounter = 0;
            this._lastValidationRun = DateTime.MinValue;
            this._requiresValidation = false;
        }

        /// <summary>
        /// forceValidation skips the disabled-by-event and disabled-by-user check and is also
        /// passed on to each control's ValidateInput.
        /// </summary>
        public void Validate(Control parentControl, bool forceValidation = false)
        {
            // Without a document the call does nothing, and RequiresValidation is not set either.
            if (!CompletionSession.Instance.HasDocument)
            {
                return;
            }

            // Cheap check without the lock: a call made while a run is in progress returns at once
            // instead of waiting, and that skipped call is not recorded in RequiresValidation.
            if (_validationIsRunning)
            {
                return;
            }

            lock (_validationLock)
            {
                // When either switch is on and the call is not forced, the run is skipped and only
                // recorded as pending.
                if (!forceValidation && (CompletionSession.Instance.ValidationsDisabledByEvent || CompletionSession.Instance.ValidationsDisabledByUser))
                {
                    var msg = $"Validation is Disabled (Event:{CompletionSession.Instance.ValidationsDisabledByEvent}|User:{CompletionSession.Instance.ValidationsDisabledByUser})! Last Validation: {_lastValidationRun}";
                    // The popup and marker lines appear only in an interactive session on a
                    // developer machine; the warning below is logged in every case.
                    if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
                    {
                        DebugCTTools.WriteLine4Debug(msg, true);
                        IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>().ShowMessage($@"Validierung ist temporär deaktiviert. Letzte Ausführung: {this._lastValidationRun}", false, false);
                        DebugCTTools.FillLineWithChar('V');
                        DebugCTTools.FillLineWithChar('V');
                        DebugCTTools.FillLineWithChar('V');
                    }

                    _log.Warn(msg);

                    this._requiresValidation = true;

                    return;
                }
                
                // Checked again under the lock, since another thread may have started a run
                // between the first check and entering the lock.
                if (_validationIsRunning)
                {
                    return;
                }

                _requiresValidation = false; // first location in code where _requiresValidation can be reset
                _validationIsRunning = true;

                try
                {
                    // If _calculationExecuter or its Config is null, the null-conditional yields
                    // null, which never equals the client id, so Initialize runs in that case as
                    // well.
                    if ((_initialized == false) || (_calculationExecuter?.Config?.ClientId != CompletionSession.Instance.ClientId))
                    {
                        Initialize();
                    }

                    _validationIsRunning = true;
                    _validationRunCounter++;

                    // This local is false, so every block it guards is skipped; the helper methods
                    // below add their timing entries without checking it.
                    bool enablePerformanceLog = false;

                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    DebugCTTools.WriteLine4Debug($"CompletionLayoutValidator - Validierungslauf #{_validationRunCounter} gestartet", true);
                    // The logger gets the session's archive id so that any entries it writes can
                    // be tied to the document.
                    IPerformanceLogger perfLog = new PerformanceLoggerFactory().Create("Completion", enablePerformanceLog);
                    perfLog.ArchiveId = CompletionSession.Instance.ArchiveId;

                    // Validiere alle Felder
                    var validateableControls = parentControl.GetListOfControls<ICanValidateInput>();
                    bool somethingChanged = false;
                    // The first pass lets each control validate its own input before the controls
                    // are collected, so the container built below comes from the controls' state
                    // after that pass.
                    foreach (ICanValidateInput validateableControl in validateableControls)
                    {
                        if (validateableControl is CompletionDataGridView && ((CompletionDataGridView)validateableControl).LineItemTable.TableName == "AccountingTable") // ein Bestehendes Accountingtable wird über das BuchhaltungsControl validiert
                        {
                            continue;
                        }

                        if (validateableControl is FormalCheckContainerControl)
                        {
                            // no need to validate on every run, since this is static content
                            continue;
                        }
   
                        CompletionXtraTabPage cXtraTabPage = validateableControl as CompletionXtraTabPage;
                        // Tab pages are skipped when their first child is a formal-check
                        // container, so this test expects the page to hold at least one control.
                        if (cXtraTabPage != null && cXtraTabPage.Controls[0] is FormalCheckContainerControl)
                        {
                            // no need to validate on every run, since this is static content
                            continue;
                        }

                        validateableControl.ValidateInput(forceValidation);
                        somethingChanged = true;
                    }

                    if(enablePerformanceLog)perfLog.AddTotalEntry("CompletionLayoutValidator", "CollectControls", "start", sw.ElapsedMilliseconds);

                    // Gathers the form's controls into one container; that container is used both
                    // to build the validation input and later to write field statuses and amount
                    // states back.
                    var completionControlContainer = ControlInitializer.CollectControls(parentControl);

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "CollectControls", "end", sw.ElapsedMilliseconds);
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "ValidationInputContainerFactory", "start", sw.ElapsedMilliseconds);
                    }

                    ValidationInputContainer validationInput = this._validationInputContainerFactory.Create(completionControlContainer);

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "ValidationInputContainerFactory", "end", sw.ElapsedMilliseconds);
                    }

                    // When no input can be built, the finally block still clears the running flag,
                    // but LastValidationRun and _validationOutput keep their earlier values.
                    if (validationInput == null)
                    {
                        _log.Error("Craete ValidationInputContainer failed");
                        return;
                    }

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "CreateValidationExecuterFactory", "start", sw.ElapsedMilliseconds);
                    }

                    // The executer factory comes from the IoC kernel and is set up with a new
                    // config factory on every run, so a new executer is created for each
                    // validation.
                    var validationExecuterFactory = IoC_Kernel.Kernel.Instance.Get<IValidationExecuterFactory>();
                    validationExecuterFactory.Setup(new ValidationConfigContainerFactory());
                    var validationExecuter = validationExecuterFactory.Create();

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "CreateValidationExecuterFactory", "end", sw.ElapsedMilliseconds);
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "ExecuteValidation", "start", sw.ElapsedMilliseconds);
                    }

                    // Runs the full profile-specific validation. Its result, not the original
                    // input, is the container that the calculation step and all UI updates work
                    // on.
                    _validationOutput = this.CreateValidationOutput(validationInput, validationExecuter);
                    somethingChanged = HasAnyChanges(_validationOutput);

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "ExecuteValidation", "end", sw.ElapsedMilliseconds);
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "CalculationExecuter", "start", sw.ElapsedMilliseconds);
                    }
                    
                    // jetzt noch über betragsvalidierung gehen, zusätzlich die calculatedValue setzen
                    _validationOutput = this._calculationExecuter.CalculateLineItemAmountRelations(_validationOutput, ValidationEnvironment.Calculation);
                    // The OR keeps a change found by the validation step even when the calculation
                    // pass changes nothing more.
                    somethingChanged = somethingChanged || HasAnyChanges(_validationOutput);

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "CalculationExecuter", "end", sw.ElapsedMilliseconds);
                    }

                    // Empty fields are marked Unknown from the calculated-value source after both
                    // passes. Whatever state validation gave them is replaced before anything is
                    // shown.
                    IList<ISimpleValidationInputField> fields = _validationOutput.AllValidationInputFields();
                    foreach (ISimpleValidationInputField fieldContainerBase in fields)
                    {
                        if (fieldContainerBase.IsEmpty)
                        {
                            fieldContainerBase.Validity = new ValidityContainer(ValidityState.Unknown, ValiditySource.ValidationCalculatedValue, MatchingValidity.None);
                        }
                    }

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "SetValidity", "finished", sw.ElapsedMilliseconds);
                    }

                    // The order here is field statuses, then line-item grids, then sum fields and
                    // sum-difference controls, and last the amount-based enable and disable
                    // states, all fed from the same output.
                    SetValidationStatusForField(completionControlContainer, _validationOutput, perfLog, sw);

                    ILineItemCompletionControl4Validation(parentControl, _validationOutput, perfLog, sw);
                    SetISumFieldControl(parentControl, _validationOutput, sw, perfLog);
                    SetISumDiffControl(parentControl, _validationOutput, sw, perfLog);

                    valreza.CompletionV2.WinForm.Validations.EnableDisableControlsByValidationResult.SetStatusForAmount(completionControlContainer);

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "PostValidation", "start", sw.ElapsedMilliseconds);
                    }

                    // Post-validation runs after the results are applied, so each control sees the
                    // updated state; an exception in one control is logged and the loop goes on to
                    // the next.
                    var controls = parentControl.GetListOfControls<ICanBeValidated>();

                    foreach (ICanBeValidated controlForPostValidation in controls)
                    {
                        try
                        {
                            if (enablePerformanceLog)
                            {
                                perfLog.AddTotalEntry("CompletionLayoutValidator", controlForPostValidation + "", "start", sw.ElapsedMilliseconds); 
                            }

                            controlForPostValidation.PostValidation();
                            // Set after any control's PostValidation returns without throwing, so
                            // the lookup refresh below runs whenever at least one such control
                            // exists and succeeds.
                            somethingChanged = true;

                            if (enablePerformanceLog)
                            {
                                perfLog.AddTotalEntry("CompletionLayoutValidator", controlForPostValidation + "", "finished", sw.ElapsedMilliseconds);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }

                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "PostValidation", "finished", sw.ElapsedMilliseconds);
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "LookupCompletionService", "start", sw.ElapsedMilliseconds);
                    }

                    // Lookups are rechecked per line-item grid only when something changed;
                    // virtual tables are skipped and each call passes just the grid's line-item
                    // table id.
                    if (somethingChanged)
                    {
                        ICollection<CompletionDataGridView> dataGridViews = parentControl.GetListOfControls<CompletionDataGridView>();
                        foreach (CompletionDataGridView dgv in dataGridViews)
                        {
                            if (dgv.LinkedTable.IsVirtual )
                            {
                                continue;
                            }

                            if (enablePerformanceLog)
                            {
                                perfLog.AddTotalEntry("CompletionLayoutValidator", "LookupCompletionService-" + dgv.LinkedTable.InternalName, "start", sw.ElapsedMilliseconds); 
                            }

                            CompletionSession.Instance.LookupCompletionService.CheckLookups(-1, null, -1, dgv.LineItemTableId, null);

                            if (enablePerformanceLog)
                            {
                                perfLog.AddTotalEntry("CompletionLayoutValidator", "LookupCompletionService-" + dgv.LinkedTable.InternalName, "finished", sw.ElapsedMilliseconds);
                            }
                        }

                    }


                    // Field-level lookups run for every field whose value changed, whatever
                    // somethingChanged says.
                    var fieldsWithChangedValues = _validationOutput.GetAllFields().Where(x => x.ValueChanged).ToArray();
                    foreach (var field in fieldsWithChangedValues)
                    {

                        // The lookup is keyed by each changed field's own id. Nothing is checked
                        // when the field has no recognition result or its id is 0 or less, because
                        // a null or non-positive id fails the comparison.
                        int? fieldId = field.RecognitionResult?.FieldId;
                        if (fieldId > 0)
                        {
                            object fieldAsObject = field.GetAsObjectField();
                            CompletionSession.Instance.LookupCompletionService.CheckLookups(fieldId.Value, fieldAsObject, -1, -1, null);
                        }
                    }
                    if (enablePerformanceLog)
                    {
                        perfLog.AddTotalEntry("CompletionLayoutValidator", "LookupCompletionService", "finished", sw.ElapsedMilliseconds);
                    }

                    sw.Stop();

                    // Writes the elapsed time of the whole run to the class logger under this
                    // label, with the four threshold values passed in the order shown.
                    StopwatchLogExtension.WriteToLogger(sw, _log, "CompletionLayoutValidator - LineItem Validation", 5000, 2500, 1000, 0);


                    string msg2 = $"CompletionLayoutValidator - Validierungslauf #{_validationRunCounter} in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)} ausgeführt";
                    DebugCTTools.WriteLine4Debug(msg2, true);

                    // The run time is shown to the user only while the performance check is
                    // active.
                    if (DebugCTTools.IsPerformanceCheckActive)
                    {
                        ILearningToolSession session = IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>();
                        session.ShowMessage(msg2, false, false);
                    }

                    if (enablePerformanceLog)
                    {
                        // The performance log is saved only when a log directory is set.
                        string logpath = LogHelper.GetLogDirectory();
                        if (!string.IsNullOrWhiteSpace(logpath))
                        {
                            perfLog.AddTotalEntry("CompletionLayoutValidator", "SaveToDisk", "finished", sw.ElapsedMilliseconds);
                            new PerformanceLoggerFactory().SaveToDisk(perfLog);
                        }
                    }
                    // Local time, set only when the run reaches this point without returning early
                    // or throwing.
                    _lastValidationRun = DateTime.Now;
                }
                finally
                {
                    // Cleared on every way out of the try, including the early return and any
                    // exception, so a failed run does not block later calls.
                    this._validationIsRunning = false;
                }
            }
        }

        /// <summary>
        /// Returns true at the first field whose state or value changed, and otherwise at the first
        /// line-item table whose states or values changed; an output with no fields and no tables
        /// gives false.
        /// </summary>
        private bool HasAnyChanges(ValidationInputContainer validationOutput)
        {
            var allFields = validationOutput.GetAllFields().ToArray();
            if (allFields.Any(x => x.StateChanged || x.ValueChanged))
            {
                return true;
            }

            foreach (var lineItem in validationOutput.LineItemTables)
            {
                if (lineItem.TableStatesChanged || lineItem.TableValuesChanged)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Only visible sum-difference controls are filled: each one is looked up by its RefName
        /// and given the field's entered value together with its calculated value.
        /// </summary>
        private static void SetISumDiffControl(Control parentControl, ValidationInputContainer validationOutput, Stopwatch sw, IPerformanceLogger perfLog)
        {
            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetISumDiffControl", "start", sw.ElapsedMilliseconds);

            var iDataGridViews = parentControl.GetListOfControls<ISumDiffControl>().Where(x => x.Visible).ToList();
            foreach (ISumDiffControl sumDiffControl in iDataGridViews)
            {
                // A control without a RefName is always skipped, but it is logged only when a
                // debugger is attached.
                if (string.IsNullOrWhiteSpace(sumDiffControl.RefName))
                {
                    if (Debugger.IsAttached)
                    {
                        _log.ErrorFormat("SetISumDiffControl(ISumDiffControl {0} has no RefName!)", sumDiffControl.Caption);
                    }
                    continue;
                }

                var validationInputField = validationOutput.GetByPropName(sumDiffControl.RefName);

                bool found = validationInputField != null;

                if (found)
                {
                    // When IgnoreInitializationFromFields is set, the field is still looked up and
                    // counted as found, but the control's text is left as it is.
                    if (sumDiffControl.IgnoreInitializationFromFields == false)
                    {
                        sumDiffControl.SetText(validationInputField.Value, validationInputField.CalculatedValue);                        
                    }
                }
                else
                {
                    // This warning is written in every environment, while the red background below
                    // only appears under a debugger.
                    _log.WarnFormat("No ISimpleValidationInputField for {0} found!", sumDiffControl.RefName);
                }

                if (Debugger.IsAttached)
                {
                    var control = sumDiffControl as Control;
                    if (control != null)
                    {
                        if (!found)
                        {
                            control.BackColor = System.Drawing.Color.Red;
                        }
                    }
                }
            }

            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetISumDiffControl", "end", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Unlike the difference controls, sum-field controls are not filtered by visibility. They
        /// receive the calculated value together with the calculated validated state.
        /// </summary>
        private static void SetISumFieldControl(Control parentControl, ValidationInputContainer validationOutput, Stopwatch sw, IPerformanceLogger perfLog)
        {
            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetISumFieldControl", "start", sw.ElapsedMilliseconds);

            var iDataGridViews = parentControl.GetListOfControls<ISumFieldControl>();
            foreach (ISumFieldControl sumFieldControl in iDataGridViews)
            {
                if (string.IsNullOrWhiteSpace(sumFieldControl.RefName))
                {
                    if (Debugger.IsAttached)
                    {
                        _log.ErrorFormat("SetISumFieldControl(ISumDiffControl {0} has no RefName!)", sumFieldControl.Caption);
                    }

                    continue;
                }

                var validationInputField = validationOutput.GetByPropName(sumFieldControl.RefName);

                // A RefName that matches no field leaves the control unchanged and logs nothing.
                if(validationInputField != null)
                {
                    sumFieldControl.SetText(validationInputField.CalculatedValue, validationInputField.CalculatedValidatedState);
                }
            }

            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetISumFieldControl", "end", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// The table mapper wraps the whole output and copies each grid's validation results into
        /// that grid.
        /// </summary>
        private static void ILineItemCompletionControl4Validation(Control parentControl, ValidationInputContainer validationOutput , IPerformanceLogger perfLog, Stopwatch sw)
        {
            perfLog.AddTotalEntry("CompletionLayoutValidator", "ILineItemCompletionControl4Validation", "start", sw.ElapsedMilliseconds);
            ValidationInputContainerTableMapper validationContainerTableMapper = new ValidationInputContainerTableMapper(validationOutput);

            var iDataGridViews = parentControl.GetListOfControls<CompletionDataGridView>();
            // The foreach casts each CompletionDataGridView to
            // ILineItemCompletionControl4Validation, so every grid found has to implement that
            // interface.
            foreach (ILineItemCompletionControl4Validation lineItemCompletionControl in iDataGridViews)
            {
                validationContainerTableMapper.ValidationToUi(lineItemCompletionControl);
            }

            perfLog.AddTotalEntry("CompletionLayoutValidator", "ILineItemCompletionControl4Validation", "end", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Walks every field defined for the current document type by internal name and lets the
        /// mapper set its status from the output onto the matching control.
        /// </summary>
        private static void SetValidationStatusForField(CompletionControlContainer completionControlContainer, ValidationInputContainer validationOutput, IPerformanceLogger perfLog, Stopwatch sw)
        {
            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetValidationStatusForField", "start", sw.ElapsedMilliseconds);

            ValidationInputContainerMapper validationInputContainerMapper = new ValidationInputContainerMapper(validationOutput, completionControlContainer);
            List<Field> currentFieldsForDoctype = CompletionSession.Instance.CurrentFieldsForDoctype;
            foreach (string fieldInternalName in currentFieldsForDoctype.Select(x => x.InternalName))
            {
                // Errors are caught per field, so one field that fails to map does not stop the
                // status update for the others.
                try
                {
                    validationInputContainerMapper.SetValidationStatusForField(fieldInternalName);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            try
            {
                // The rule engine result control is looked up in the session's current layout, not
                // under the parent control, and is refreshed from the current document; a missing
                // control is skipped and any failure is only logged.
                RuleEngineResultContainerControl ctrl = valreza.AF.Presentation.ControlTools.GetFirstControlByType<RuleEngineResultContainerControl>(CompletionSession.Instance.CurrentLayout);
                if (ctrl != null)
                {
                    ctrl.UpdateControls(CompletionSession.Instance.CurrentDocument);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            perfLog.AddTotalEntry("CompletionLayoutValidator", "SetValidationStatusForField", "end", sw.ElapsedMilliseconds);
        }


        /// <summary>
        /// Führt eine vollständige Dokumentenvalidierung durch (nicht nur Beträge!)
        /// </summary>
        /// <param name="validationInput"></param>
        /// <param name="validationExecuter"></param>
        /// <returns></returns>
        private ValidationInputContainer CreateValidationOutput(ValidationInputContainer validationInput, ValidationExecuter validationExecuter)
        {
            // Both arguments are required; Validate always passes the input it built and the
            // executer it just created.
            if (validationInput == null) throw new ArgumentNullException(nameof(validationInput));
            if (validationExecuter == null) throw new ArgumentNullException(nameof(validationExecuter));

            // The input is changed in place and marked as final input-screen data before it goes
            // to the executer.
            validationInput.FieldSource = RecognitionSource.InputScreen;
            validationInput.IsFinal = true;

            ValidationInputContainer validationOutput;

            // The upper-cased profile name selects accounting, payment advice or mail distribution
            // validation, and any other name falls back to amount validation with a logged
            // warning.
            switch (CompletionSession.Instance.ChosenProfile.Name.ToUpper())
            {
                case ProfileNameConstants.BUCHHALTUNG:
                    validationOutput = validationExecuter.ValidateBuchhaltung(validationInput, ValidationEnvironment.Validation);
                    break;
                case ProfileNameConstants.ZAHLUNGSAVIS:
                    validationOutput = validationExecuter.ValidateZahlungsavis(validationInput, ValidationEnvironment.Validation);
                    break;
                case ProfileNameConstants.POSTVERTEILER:
                    validationOutput = validationExecuter.ValidatePostverteiler(validationInput, ValidationEnvironment.Validation);
                    break;
                default:
                    _log.WarnFormat("Für das Profil: '{0}' ist keine Validierung eingerichtet es wird die Standard 'Betragsvalidierung' verwendet.", CompletionSession.Instance.ChosenProfile.Name.ToUpper());
                    validationOutput = validationExecuter.ValidateAmounts(validationInput, ValidationEnvironment.Validation);
                    break;
            }

            return validationOutput;
        }
        #endregion Methods
    }
}
