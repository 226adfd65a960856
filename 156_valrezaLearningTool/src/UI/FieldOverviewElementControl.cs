/*
 * Shows one row of the training statistics: the display name of a field or document type, its
 * number of learned rules, and a delete button that only appears for users with the delete-rules
 * permission. Initialize fills the row from a StatisticOverviewData, looks up the name through the
 * completion, doctype and translation services, and subscribes once to the event manager. A reload
 * event queries the statistic service again for this field and runs Initialize with the matching
 * row. A refresh event starts a background worker that fetches the field statistics again and
 * marshals the tooltip update back to the UI thread. A click opens one of three rule overviews on
 * the learning form, and the delete button asks for confirmation and then removes all rules of the
 * field.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static valreza.AF.Common.Logging.LogManager;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Repräsentiert die Statistik auf der linken Seite im Training
    /// Bezogen auf ein Feld
    /// </summary>
    public partial class FieldOverviewElementControl : CaptureThis.Common.Presentation.ControlBaseWithServices, IFieldOverviewElementControl
    {
        /// <summary>
        /// One logger shared by all rows, used for errors caught while resolving names and during
        /// the background refresh.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(FieldOverviewElementControl));

        private bool _noEvent;
        /// <summary>
        /// Loaded in Initialize only for entries with a positive field id that are not doctype
        /// fields, and left unchanged otherwise; while it is null, reload events are ignored and
        /// the background refresh only logs a warning.
        /// </summary>
        private Field _field;

        /// <summary>
        /// Tooltips are created on demand, and Dispose releases whichever ones exist.
        /// </summary>
        private ToolTip tpSupplierWarning = null;
        private ToolTip tpSupplierQuotas = null;
        private ToolTip tpDisableWarning = null;
        private ToolTip tpCountAll = null;


        /// <summary>
        /// Both colors are read from the current layout container in the constructor, and
        /// ColorLabel chooses between them.
        /// </summary>
        private Color _foreColor4WrongText;
        private Color _foreColor4GoodText;

        /// <summary>
        /// Initialize runs again on every reload, so this flag makes sure the event manager
        /// handlers are attached only once per instance.
        /// </summary>
        bool eventsSetted = false;
        /// <summary>
        /// _enableClick is the value in effect, the caller's flag combined with having rules, while
        /// _requestedEnableClick keeps the caller's flag so that a reload can work out the value
        /// again against the new rule count.
        /// </summary>
        private bool _enableClick = true;
        private bool _requestedEnableClick = true;
        /// <summary>
        /// Read once from the login permissions, then used for the delete button's visibility and
        /// passed on to DeleteAllRules.
        /// </summary>
        private bool _userCanDeleteRules = false;

        public FieldOverviewElementControl()
        {
            InitializeComponent();


            // In the designer or under Visual Studio the constructor stops here, so no layout
            // container, IoC kernel or login is touched, and the colors and delete icon keep their
            // designer defaults.
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio) return;
            var container = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer;

            // The Trash_Blue_24 assignment further down replaces this image before the constructor
            // returns.
            btnRemove.BackgroundImage = container.DeleteIcon ?? Properties.Resources.ico_del;

            _foreColor4WrongText = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.Training_Red;
            _foreColor4GoodText = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.Training_Green;

            var userService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            // The permission is checked for the user of the current login.
            _userCanDeleteRules = userService.HasPermission(WorkingObject.Instance.Login.User, Learning.Domain.Entities.Login.Permissions.Training_DeleteRules);

            btnRemove.BackgroundImage = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.Trash_Blue_24;
            // Visibility and enabled state both follow the permission here, and Initialize hides
            // the button again when the entry has no rules.
            btnRemove.Visible = btnRemove.Enabled = _userCanDeleteRules;
        }

        public StatisticOverviewData Data { get; set; }

        public void ColorLabel(Label label, bool isWrong) => label.ForeColor = isWrong ? _foreColor4WrongText : _foreColor4GoodText;

        /// <summary>
        /// Uses the same designer guard as the constructor so the kernel is not resolved at design
        /// time; removing a freshly built delegate works because delegate removal compares target
        /// and method, not the instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                var eventManager = AF.Common.IoC_Kernel.Kernel.Instance.Get<IEventManager>();

                eventManager.StatisticRefreshNeeded -= new TrainingEventHandler(FieldOverviewElementControl_StatisticRefreshNeeded);
                eventManager.FieldOverviewNeedsReloading -= new FieldEventHandler(FieldOverviewElementControl_FieldOverviewNeedsReloading);
            }

            if (tpSupplierWarning != null)
            {
                tpSupplierWarning.Dispose();
            }

            if (tpSupplierQuotas != null)
            {
                tpSupplierQuotas.Dispose();
            }

            if (tpDisableWarning != null)
            {
                tpDisableWarning.Dispose();
            }

            if (tpCountAll != null)
            {
                tpCountAll.Dispose();
            }

            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Worked example: with RuleCount 5 and enableClick true, clicks stay enabled, the label
        /// reads "5" and the delete button shows for permitted users; with RuleCount 0 clicks turn
        /// off, the cursor becomes the default one, the label is empty and the delete button is
        /// hidden.
        /// </summary>
        public void Initialize(StatisticOverviewData statisticOverviewData, bool enableClick)
        {
            _noEvent = true;

            Data = statisticOverviewData;

            var hasLearnedRules = Data.RuleCount > 0;
            _requestedEnableClick = enableClick;
            _enableClick = enableClick & hasLearnedRules;

            if (!_enableClick)
            {
                Cursor = Cursors.Default;
            }

            lblCountRules.Text = hasLearnedRules ? Data.RuleCount.ToString() : string.Empty;
            btnRemove.Visible = hasLearnedRules && _userCanDeleteRules;

            // setup event handlers
            if (!eventsSetted)
            {
                var eventManager = AF.Common.IoC_Kernel.Kernel.Instance.Get<IEventManager>();

                eventManager.StatisticRefreshNeeded += new TrainingEventHandler(FieldOverviewElementControl_StatisticRefreshNeeded);
                eventManager.FieldOverviewNeedsReloading += new FieldEventHandler(FieldOverviewElementControl_FieldOverviewNeedsReloading);

                eventsSetted = true;
            }

            // Doctype entries and entries without a positive field id take their name directly
            // from the statistic data and do not load a Field.
            if (Data.FieldId > 0 && !Data.IsDoctypeField)
            {
                var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                _field = fieldService.GetField(Data.FieldId);
                var fieldDisplayName = GetFieldDisplayName(_field);
                lblFieldName.Text = fieldDisplayName;
            }
            else
            {
                lblFieldName.Text = statisticOverviewData.DisplayName;
            }

            SetTooltips();
            _noEvent = false;
        }


        /// <summary>
        /// Works through the options in order: the doctype setting matching the chosen doctype, or
        /// the first setting when no doctype is chosen; then the doctype's own name for doctype
        /// fields; then the translated sender label for SupplierRefId, which overrides any earlier
        /// result. Exceptions are logged, and the field's DisplayName still serves as the final
        /// fallback.
        /// </summary>
        private string GetFieldDisplayName(Field field)
        {
            var completionService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var currentDoctype = TrainingSession.Instance.ChosenDoctype;
            var displayName = string.Empty;
            try
            {
                var settingContainer = completionService.GetSettingContainer(field.Id);

                if (settingContainer != null && settingContainer.DoctypeSettings.Count > 0)
                {
                    if (currentDoctype != null)
                    {
                        DoctypeDisplaySetting doctype = settingContainer.DoctypeSettings
                           .FirstOrDefault(x => x.DoctypeId == currentDoctype.Id);
                        if (doctype != null)
                        {
                            displayName = doctype.DisplayName;
                        }
                    }
                    else
                    {
                        // When no doctype is chosen in the training session, the first configured
                        // setting supplies the name.
                        displayName = settingContainer.DoctypeSettings.First().DisplayName;
                    }
                }

                if (string.IsNullOrWhiteSpace(displayName) && field.IsDoctypeField && Data.DoctypeId > 0)
                {
                    var doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    Doctype doctype = doctypeService.GetDoctype(Data.DoctypeId);
                    displayName = doctype.DisplayName;
                }

                // This check comes after the others, so the sender field always shows the
                // translated label even when a doctype setting gave a name.
                if (field.InternalName == "SupplierRefId")
                {
                    var translation = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    displayName = translation.Translate(TranslationKeys.Dokumentenabsender);
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }



            // This fallback also applies when the lookup above threw part way through.
            if (String.IsNullOrWhiteSpace(displayName))
            {
                displayName = field.DisplayName;
            }

            return displayName;
        }

        /// <summary>
        /// Only events for the same field id as this row are handled. The query is picked by field
        /// kind, only entries with at least one rule are kept, and the first match is passed to
        /// Initialize with the caller's original click flag.
        /// </summary>
        private void FieldOverviewElementControl_FieldOverviewNeedsReloading(object sender, FieldEventArgs e)
        {
            if (e.Field == null || _field == null) return;
            if (e.Field.Id == _field.Id)
            {
                var statisticService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldStatisticService>();
                if (e.Field.InternalName == "SupplierRefId")
                {
                    var result = statisticService
                        .GetOverviewDatasForSupplier(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, false, TrainingSession.Instance.LearningFileContainer?.ArchiveIds)
                        .Where(c => c.RuleCount > 0)
                        .ToList();
                    // If the sender field has no row with rules, the doctype check below is still
                    // tried before the row is cleared.
                    var spourceRefResult = result.FirstOrDefault(c => c.FieldId == _field.Id);
                    if (spourceRefResult != null)
                    {
                        Initialize(spourceRefResult, _requestedEnableClick);
                        return;
                    }
                }
                if (e.Field.IsDoctypeField)
                {
                    var result = statisticService
                        .GetOverviewDatasForDoctypes(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, false, TrainingSession.Instance.LearningFileContainer?.ArchiveIds)
                        .Where(c => c.RuleCount > 0)
                        .ToList();
                    // A doctype row can also match by name or display name, in case its FieldId
                    // differs from the field's id.
                    var doctypeField = result.FirstOrDefault(c => c.FieldId == _field.Id || c.DisplayName == _field.Name || c.DisplayName == _field.DisplayName);
                    if (doctypeField != null)
                    {
                        Initialize(doctypeField, _requestedEnableClick);
                        return;
                    }
                }
                if (!e.Field.IsDoctypeField && e.Field.InternalName != "SupplierRefId")
                {
                    var result = statisticService
                        .GetOverviewDatas(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, false, TrainingSession.Instance.LearningFileContainer?.ArchiveIds)
                        .Where(c => c.RuleCount > 0)
                        .ToList();
                    var field = result.FirstOrDefault(c => c.FieldId == _field.Id);
                    if (field != null)
                    {
                        Initialize(field, _requestedEnableClick);
                        return;
                    }
                }

                // If no row with rules turns up, the existing data object is emptied in place, so
                // Initialize shows an empty count and hides the delete button.
                Data.RuleDatas = new List<OverviewRuleData>();
                Data.RuleCount = 0;
                // The caller's original click flag is passed back in, so a row becomes
                // clickable again once it has rules on a later reload.
                Initialize(Data, _requestedEnableClick);
            }
        }

        /// <summary>
        /// Moves the statistics request off the UI thread; the completion handler only disposes the
        /// worker.
        /// </summary>
        private void SetWarning()
        {
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerAsync();
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (sender is BackgroundWorker backgroundWorker)
                {
                    backgroundWorker.Dispose();
                }
            }
            catch (Exception exc)
            {
                _log.Warn(exc);
            }
        }

        /// <summary>
        /// Runs on the worker thread and fetches statistics for this single field. The new data
        /// keeps the previous DoctypeId and rule list, and RuleCount is taken from the size of that
        /// list, so three old rule entries give a count of 3 whatever the new statistics report.
        /// SetTooltips goes through Invoke because controls must be updated on the UI thread.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_field == null)
            {
                _log.Warn($"Field not set for {Data}");
            }
            else
            {
                try
                {
                    var statisticService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    var supplier = TrainingSession.Instance.CurrentSupplierInTraining;

                    var statisticsData = statisticService.GetStatisticOverviewDataForFields(supplier, WorkingObject.Instance.ChosenProfile.Id, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, TrainingSession.Instance.LearningFileContainer.ArchiveIds, new List<int> { _field.Id }, false);


                    if (statisticsData.Any())
                    {
                        List<OverviewRuleData> oldDatas = null;
                        var doctypeId = Data.DoctypeId;
                        if (Data != null)
                        {
                            oldDatas = Data.RuleDatas;
                        }

                        Data = statisticsData.ElementAtOrDefault(0);
                        if (Data != null)
                        {
                            Data.DoctypeId = doctypeId;
                            Data.RuleDatas = oldDatas;
                            Data.RuleCount = oldDatas?.Count ?? 0;
                        }

                        Action action = () => SetTooltips();
                        // Checked before Invoke so that a row closed during the request does not
                        // marshal into a disposed control.
                        if (IsDisposed || Disposing)
                        {
                            return;
                        }
                        Invoke(action);

                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Refresh events for any supplier other than the one currently in training are ignored,
        /// and exceptions go to the base class handler without rethrowing.
        /// </summary>
        private void FieldOverviewElementControl_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            try
            {
                var selectedSupplier = TrainingSession.Instance.CurrentSupplierInTraining;
                if (selectedSupplier != null && e.Supplier.Id == selectedSupplier.Id)
                {
                    _noEvent = true;

                    SetWarning();

                    _noEvent = false;
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Each click restarts the session lock timer, even when the row is not clickable.
        /// </summary>
        private void FieldOverviewElementControl_Click(object sender, EventArgs e)
        {
            try
            {
                TrainingSession.Instance.ResetAndStartLockTimer();

                if (_enableClick)
                {
                    // Click events that carry no MouseEventArgs make the cast return null, which
                    // is not Right, so only right mouse clicks are filtered out here.
                    if ((e as MouseEventArgs)?.Button != MouseButtons.Right)
                    {

                        var mainControl = WorkingObject.Instance.LearningForm;

                        // A positive DoctypeId selects the doctype overview, the sender field the
                        // sender rule overview. Otherwise the field overview is shown.
                        if (Data.DoctypeId > 0)
                        {
                            mainControl.ShowDoctypeRuleOverviewControl(Data);
                        }
                        else if (_field?.InternalName == "SupplierRefId")
                        {
                            mainControl.ShowSenderRuleOverviewControl(Data);
                        }
                        else
                        {
                            mainControl.ShowRuleOverviewControl(Data);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        public EventHandler btnFilter_Click { get; set; }

        /// <summary>
        /// Doctype entries never load _field in Initialize, so the field is fetched here by the
        /// data's FieldId.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                var field = _field;
                if (Data.IsDoctypeField)
                {
                    var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    field = fieldService.GetField(Data.FieldId);
                }
                DeleteAllRules(field, _userCanDeleteRules);
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Static so it can be called from outside a row as well; a null field throws. Without the
        /// permission it only shows a stop message. After a Yes answer it deletes the rules for the
        /// current fingerprint, resets recognition states unless the session disables that, and
        /// refills the field overview with the reload flag set.
        /// </summary>
        public static void DeleteAllRules(Field field, bool userCanDeleteRules = false)
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            var translation = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // check authorization
            if (userCanDeleteRules)
            {
                var title = translation.Translate(TranslationKeys.Loeschen);
                var message = translation.Translate(TranslationKeys.Frage_alle_Regeln_loeschen);
                // The translated question is used as a format string, with the field's display
                // name filling the first placeholder.
                var messageWithFieldName = string.Format(message, field?.DisplayName);
                if (
                    AF.Presentation.Forms.MessageBoxAdapter.Show(messageWithFieldName, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    var trainingSession = TrainingSession.Instance;

                    RuleDeleteHelper.DeleteAllRulesForFieldOfCurrentFingerprint(field, trainingSession);
                    if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                        WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                    WorkingObject.Instance.MustLoadFieldOverview = true;
                    WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                }

            }
            else
            {
                var title = translation.Translate(TranslationKeys.Loeschen);
                var message = translation.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel);
                var messageWithFieldName = $"{message} {field?.DisplayName}";
                // Trim removes the trailing space that is left when the field has no display name.
                AF.Presentation.Forms.MessageBoxAdapter.Show(messageWithFieldName.Trim(), title, MessageBoxButtons.OK, MessageBoxIcon.Stop,
                       MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// The count tooltip is created on the first call and reused afterwards, and each call
        /// refreshes its translated text on the rule count label.
        /// </summary>
        private void SetTooltips()
        {
            var translation = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            if (tpCountAll == null)
            {
                tpCountAll = CaptureThis.Common.Presentation.Layout.ToolTipFactory.CreateWithDefaultLayout();
            }
            tpCountAll.SetToolTip(lblCountRules, translation.Translate(TranslationKeys.Anzahl_trainierter_Regeln));
        }
    }
}
