/*
 * Shows one row of a training list for a sender or sender group. The row has its number and name,
 * two document counts, three pie charts for field and automatic-export quotas, a comment icon and
 * training buttons. InitializeOrRefresh is the single entry point: it stores the
 * StatisticMonitorResult, chooses between wait spinners and charts, subscribes once to the shared
 * event manager and redraws labels, quotas and tooltips. Event-manager callbacks refresh the
 * shared result through the statistic service and then post InitializeOrRefresh back to the UI
 * thread with BeginInvoke. Context-menu actions delete rules or the sender, toggle the ignore flag
 * and force a reanalysis, each through services resolved at call time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.DocumentMonitor.Forms;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Translation;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;

using valreza.LearningTool.UI.LearningMonitorControls;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// One row control bound to a single StatisticMonitorResult at a time. Every handler reads the
    /// _statisticMonitorResult field, so InitializeOrRefresh must run before any user or event
    /// callback can do useful work.
    /// </summary>
    public class TrainingListEntryControl : TrainingHeadlineBase
    {
        /// <summary>
        /// A single ToolTip instance serves the charts, the spinners, the comment icon and the name
        /// label. It is null when the control is built in design mode, so InitializeOrRefresh
        /// creates it on demand.
        /// </summary>
        private ToolTip _toolTip { get; set; }

        /// <summary>
        /// Static logger shared by all rows; the event handlers use it to swallow and record
        /// failures instead of letting them reach the event source.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingListEntryControl));
        /// <summary>
        /// The result currently shown. The Disposed handler sets it back to null, which is why the
        /// posted lambdas check for null before redrawing.
        /// </summary>
        private StatisticMonitorResult _statisticMonitorResult;
        /// <summary>
        /// Comment icons taken from the current layout container in the constructor.
        /// InitializeOrRefresh picks the active icon when a comment exists and the inactive one
        /// when it does not.
        /// </summary>
        private readonly Bitmap _commentIconActive;
        private readonly Bitmap _commentIconInactive;
        /// <summary>
        /// Wraps this control so InitializeOrRefresh can mute UI event handlers while it sets
        /// control state in code; the ignore-sender click handler checks AreEventsEnabled and
        /// returns early while the wrapper is disabled.
        /// </summary>
        private readonly IEventController _eventController;
        private bool _isProdQuotaInitialized = false;
        private DateTime _lastChanged;

        /// <summary>
        /// Last quota values drawn into each pie chart, plus their complements to 100. Null means
        /// nothing has been drawn yet, which forces the first UpdateQuotes call to write the chart
        /// points.
        /// </summary>
        double? _informationQuota = null;
        double? _informationQuotaNeg = null;
        double? _knowledgeQuota = null;
        double? _knowledgeQuotaNeg = null;
        double? _percentOfDarkProcessing = null;
        double? _percentOfDarkProcessingNeg = null;
        private bool _eventsSetted = false;
        /// <summary>
        /// Supplier id whose name-label tooltip was last built; -1 means it must be rebuilt on the
        /// next mouse enter. InitializeOrRefresh resets it when a result for a different supplier
        /// arrives.
        /// </summary>
        private int _tooltipSupplierId = -1;
        public bool IsOverViewControl { get; set; }

        public EventHandler btnFilter_Click { get; set; }

        /// <summary>
        /// The runtime-only block is skipped inside the designer and Visual Studio hosts, so
        /// translation, chart palettes, comment icons, the Disposed hook and the tooltip are set up
        /// only in the running application.
        /// </summary>
        public TrainingListEntryControl()
        {
            InitializeComponent();
            _eventController = new EventController(this, "");

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();

                UpdateColorPalette(this.chartProductionQuota);
                UpdateColorPalette(this.chartControlForKnowledge);
                UpdateColorPalette(this.chartDarkQuotaControl);

                var layoutContainer = LayoutContainer.CurrentLayoutContainer;
                _commentIconActive = layoutContainer.CommentIconActive;
                _commentIconInactive = layoutContainer.CommentIconInactive;
             
                // After disposal the cached result is set to null so queued refresh lambdas find
                // nothing to redraw.
                Disposed += TrainedSupplierControl_Disposed;
                
                this._toolTip = ToolTipFactory.CreateWithDefaultLayout();
            }
        }

        /// <summary>
        /// Replaces the designer's fixed button and menu captions with translated texts; it is
        /// called only from the runtime branch of the constructor.
        /// </summary>
        private void Translate()
        {
            this.btnTrainSupplier.Text = TranslationService.Translate(TranslationKeys.Trainieren);
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Trainierte_Dokumente_fuer_Support_speichern);
            this.aktualisierenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Aktualisieren);
            this.tsmiDeleteRulesOnly.Text = TranslationService.Translate(TranslationKeys.Alle_trainierten_Regeln_dieses_Absenders_löschen);
            this.tsmiDeleteAll.Text = TranslationService.Translate(TranslationKeys.Absender_Löschen);
        }

        /// <summary>
        /// Hidden from designer serialization so the read-only result is never written into
        /// InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StatisticMonitorResult StatisticMonitorResult
        {
            get { return _statisticMonitorResult; }
        }

        /// <summary>
        /// Swaps all three charts for their spinner images. With no supplier and no valid id it
        /// clears the spinner tooltips. Otherwise it reloads the supplier by id and sets each
        /// spinner tooltip to the recognition message, or to an empty string when the supplier is
        /// not in recognition.
        /// </summary>
        public void ShowWaitCursor()
        {
            pcWaitcursorDfQuote.Visible = true;
            pcWaitcursorRfQuote.Visible = true;
            pcWaitcursorDarkQuote.Visible = true;

            chartProductionQuota.Visible = false;
            chartControlForKnowledge.Visible = false;
            chartDarkQuotaControl.Visible = false;
            
            var statusMessage = "";
            if (_statisticMonitorResult.Supplier == null && _statisticMonitorResult.SupplierId < 1)
            {
                _toolTip.SetToolTip(this.pcWaitcursorDfQuote, "");
                _toolTip.SetToolTip(this.pcWaitcursorRfQuote, "");
                _toolTip.SetToolTip(this.pcWaitcursorDarkQuote, "");
            }
            else
            {
                var supplierService = Kernel.Instance.Get<ISupplierService>();
                // The supplier is fetched again from the service even if one is already attached,
                // so the spinner tooltip reflects the stored supplier. If the lookup returns null,
                // the method stops and the spinners stay visible without tooltips.
                _statisticMonitorResult.Supplier = supplierService.GetSupplier(_statisticMonitorResult.SupplierId);
                if (_statisticMonitorResult.Supplier == null)
                {
                    return;
                }
                if (WorkingSuppliers.IsSupplierWorkingInRecognition(_statisticMonitorResult.SupplierId))
                {
                    string message = TranslationService.Translate(TranslationKeys.Absender_Dokumente_in_Erkennung);
                    statusMessage = message;
                }
                _toolTip.SetToolTip(this.pcWaitcursorDfQuote, statusMessage);
                _toolTip.SetToolTip(this.pcWaitcursorRfQuote, statusMessage);
                _toolTip.SetToolTip(this.pcWaitcursorDarkQuote, statusMessage);
            }
        }

        /// <summary>
        /// Reverses ShowWaitCursor by hiding the spinners and showing the charts again. It also
        /// makes the not-exported count label visible, which ShowWaitCursor leaves as it is.
        /// </summary>
        public void DisableWaitCursor()
        {
            pcWaitcursorDfQuote.Visible = false;
            pcWaitcursorRfQuote.Visible = false;
            pcWaitcursorDarkQuote.Visible = false;

            chartProductionQuota.Visible = true;
            chartControlForKnowledge.Visible = true;
            chartDarkQuotaControl.Visible = true;
            lblCountTrainingValue.Visible = true;
        }

        void TrainedSupplierControl_Disposed(object sender, EventArgs e)
        {
            _statisticMonitorResult = null;
        }
        
        /// <summary>
        /// Rebinds the row to a result and redraws it. The steps run inside a try/finally that
        /// disables and then re-enables the event controller. The `disableWorking` flag lets
        /// callers suppress the recognition spinner after recognition has finished.
        /// </summary>
        public void InitializeOrRefresh(StatisticMonitorResult statisticMonitorResult, bool disableWorking = false)
        {
            // A null result is rejected up front because every later step and every event handler
            // dereferences it.
            if (statisticMonitorResult == null) throw new ArgumentNullException("statisticMonitorResult");

            // A result for a different supplier invalidates the cached name-label tooltip, so the
            // next mouse enter builds a new one.
            if (_tooltipSupplierId != statisticMonitorResult.SupplierId)
            {
                _tooltipSupplierId = -1;
            }

            // Covers controls built while DesignMode was true, where the constructor did not
            // create a tooltip.
            if (_toolTip == null)
            {
                _toolTip = ToolTipFactory.CreateWithDefaultLayout();
            }


            if (!UpdateControl(statisticMonitorResult))
            {
                DebugCTTools.WriteLine4Debug("InitializeOrRefresh not required! " + statisticMonitorResult.FullName);
                return;
            }
            DebugCTTools.WriteLine4Debug("InitializeOrRefresh for " + statisticMonitorResult.FullName);

            try
            {
                // Events stay muted for the whole update, including the programmatic change to the
                // ignore-sender menu check state, and are re-enabled in the finally block even
                // after an early return.
                _eventController.DisableEvents();

                _statisticMonitorResult = statisticMonitorResult;

                // Only sender and sender-group rows have a supplier. For other address types the
                // supplier lookup and the spinner logic are skipped, and the labels and charts are
                // redrawn directly.
                if (_statisticMonitorResult.AddressType == AddressType.Sender || _statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    // Without a positive supplier id nothing is drawn: the method logs an error
                    // and returns, leaving the previous labels and charts on screen.
                    if (statisticMonitorResult.SupplierId <= 0)
                    {
                        _log.ErrorFormat("No SupplierId for StatisticMonitorResult {0} set ", _statisticMonitorResult);
                        return;
                    }
                    
                    _statisticMonitorResult.Supplier = GetSender();

                    var supplierId = statisticMonitorResult.SupplierId;
                    bool learningposition = WorkingSuppliers.IsSupplierWorkingInRecognition(supplierId);
                    bool lockedposition = WorkingSuppliers.IsSupplierStatisticUpdating(supplierId);

                    // Non-short-circuit operators, but the rule reads: spinners show when the
                    // statistic is updating, or when recognition is running and the caller did not
                    // pass disableWorking. Example: learning true, locked false, disableWorking
                    // true gives (false & true) | false, so the charts are shown.
                    if ((!disableWorking & learningposition) | lockedposition)
                    {
                        ShowWaitCursor();
                    }

                    else
                    {
                        DisableWaitCursor();
                    }
                    
                }
                
                if (string.IsNullOrEmpty(statisticMonitorResult.Comment))
                {
                    lblComment.Image = _commentIconInactive;
                }
                else
                {
                    lblComment.Image = _commentIconActive;
                }

                // Subscribes to the five event-manager events only on the first call, so repeated
                // refreshes do not stack duplicate handlers. Dispose removes all five again.
                if (!this._eventsSetted)
                {
                    var eventManager = Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionCompleted += new TrainingEventHandler(eventManager_TrainingRecognitionCompleted);
                    eventManager.TrainingRecognitionStarted += new TrainingEventHandler(eventManager_TrainingRecognitionStarted);
                    eventManager.StatisticRefreshNeeded += new TrainingEventHandler(eventManager_StatisticRefreshNeeded);
                    eventManager.SupplierStatisticCompleted += new TrainingEventHandler(eventManager_SupplierStatisticCompleted);
                    eventManager.SupplierStatisticRefreshNeeded += new TrainingEventHandler(eventManager_SupplierStatisticRefreshNeeded);
                    this._eventsSetted = true;
                }

                // The order matters: counts, the name label and the quotas are written before
                // SetTooltips, which formats the quota values that UpdateQuotes may have just
                // reset from NaN to 0.
                PrintStatisticMonitorResult(statisticMonitorResult);

                UpdateDocumentCounts(statisticMonitorResult);

                UpdateSenderNumberText(statisticMonitorResult);
                
                UpdateQuotes(statisticMonitorResult);

                this.absenderIgnorierenToolStripMenuItem.Checked = statisticMonitorResult.IgnoreSupplierWarning;             

                this.SetTooltips();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Builds the two-line label: the text from the three-argument overload for the chosen
        /// working profile, then the result's name on a new line. Without a name only the first
        /// part is shown.
        /// </summary>
        private void UpdateSenderNumberText(StatisticMonitorResult statisticMonitorResult)
        {
            var sender = statisticMonitorResult.Supplier;

            var workingProfile = WorkingObject.Instance.ChosenProfile;
            
            var text = UpdateSenderNumberText(statisticMonitorResult, sender, workingProfile);
            var senderName = statisticMonitorResult.Name;

            if (!string.IsNullOrEmpty(senderName))
            {
                this.lblSupplierNumberAndName.Text = text + Environment.NewLine + senderName;
            }
            else
            {
                this.lblSupplierNumberAndName.Text = text;
            }
        }

        /// <summary>
        /// Each quota is handled the same way. NaN is written back into the result as 0, and the
        /// chart is touched only when the value differs from the cached one. Point 1 gets the quota
        /// and point 0 its complement, so 62.5 gives slices of 62.5 and 37.5.
        /// </summary>
        private void UpdateQuotes(StatisticMonitorResult statisticMonitorResult)
        {
            // The normalisation changes the shared result object itself, so later tooltips and
            // other readers of the same instance see 0 instead of NaN.
            if (Double.IsNaN(statisticMonitorResult.DocumentFieldPercent) || statisticMonitorResult.DocumentFieldPercent.ToString() == "n. def.") statisticMonitorResult.DocumentFieldPercent = 0;

            // Equals on the double and the cached nullable compares the boxed values, so an
            // unchanged quota skips the chart redraw and the debug output.
            if (_informationQuota == null || !Equals(statisticMonitorResult.DocumentFieldPercent, _informationQuota))
            {
                _informationQuota = statisticMonitorResult.DocumentFieldPercent;
                _informationQuotaNeg = 100 - _informationQuota;

                Series serie = chartProductionQuota.Series[0];
                serie.Points[1].Values = new double[] { _informationQuota.Value };
                serie.Points[0].Values = new double[] { _informationQuotaNeg.Value };
                chartProductionQuota.RefreshData();
                // The debug text uses the invariant culture and two decimals, so 62.456 is logged
                // as "62.46%" whatever the user's locale.
                string DFQ_message = Math.Round(statisticMonitorResult.DocumentFieldPercent, 2).ToString(CultureInfo.InvariantCulture) + "%";
                DebugCTTools.WriteLine4Debug("TrainingListEntryControl." + statisticMonitorResult.Number + ": " + DFQ_message + " für Dokumentenfelder ");
            }

            if (Double.IsNaN(statisticMonitorResult.RuleFieldPercent) || statisticMonitorResult.RuleFieldPercent.ToString() == "n. def.") statisticMonitorResult.RuleFieldPercent = 0;

            if (_knowledgeQuota == null || !Equals(statisticMonitorResult.RuleFieldPercent, _knowledgeQuota))
            {
                _knowledgeQuota = statisticMonitorResult.RuleFieldPercent;
                _knowledgeQuotaNeg = 100 - _knowledgeQuota;

                _log.Error("Sendername ist empty for StatisticMonitorResult: " + statisticMonitorResult.Number);

                Series serie = chartControlForKnowledge.Series[0];
                serie.Points[1].Values = new double[] { (double)_knowledgeQuota };
                serie.Points[0].Values = new double[] { (double)_knowledgeQuotaNeg };
                chartControlForKnowledge.RefreshData();
                string MFQ_message = Math.Round(statisticMonitorResult.RuleFieldPercent, 2).ToString(CultureInfo.InvariantCulture) + "%";
                DebugCTTools.WriteLine4Debug("TrainingListEntryControl." + statisticMonitorResult.Number + ": " + MFQ_message + " für Regelfelder ");
            }

            // Same NaN-to-zero rule and cache check for the automatic-export share. Its tooltip
            // shows CountDarkProcessing against FileCount.
            if (Double.IsNaN(statisticMonitorResult.PercentOfDarkProcessing) || statisticMonitorResult.PercentOfDarkProcessing.ToString() == "n. def.") statisticMonitorResult.PercentOfDarkProcessing = 0;

            if (_percentOfDarkProcessing == null || !Equals(statisticMonitorResult.PercentOfDarkProcessing, _percentOfDarkProcessing))
            {
                _percentOfDarkProcessing = statisticMonitorResult.PercentOfDarkProcessing;
                _percentOfDarkProcessingNeg = 100 - _percentOfDarkProcessing;
                Series serie = chartDarkQuotaControl.Series[0];
                serie.Points[1].Values = new double[] { (double)_percentOfDarkProcessing };
                serie.Points[0].Values = new double[] { (double)_percentOfDarkProcessingNeg };
                chartDarkQuotaControl.RefreshData();
                string DarkQuotaMessage = Math.Round(statisticMonitorResult.PercentOfDarkProcessing, 2).ToString(CultureInfo.InvariantCulture) + "%";
                DebugCTTools.WriteLine4Debug("TrainingListEntryControl." + statisticMonitorResult.Number + ": " + DarkQuotaMessage + " für den automatischen Export ");
            }
        }
        /// <summary>
        /// N0 formats with group separators and no decimals in the current culture; in en-US, 12345
        /// shows as "12,345".
        /// </summary>
        private void UpdateDocumentCounts(StatisticMonitorResult statisticMonitorResult)
        {
            lblAmountExportedDocuments.Text = statisticMonitorResult.FileCountInHistory.ToString("N0");

            lblCountTrainingValue.Text = statisticMonitorResult.FileCountNotExported.ToString("N0");
        }

        /// <summary>
        /// Writes only the full name and the history file count to the debug output; the UI is not
        /// changed.
        /// </summary>
        private static void PrintStatisticMonitorResult(StatisticMonitorResult statisticMonitorResult)
        {
            var sb = new StringBuilder();
            sb.Append(String.Format("{0} FileCountInHistory: {1:N0}", statisticMonitorResult.FullName, statisticMonitorResult.FileCountInHistory));
            var statisticMonitorResultStr = sb.ToString();
            DebugCTTools.WriteLine4Debug("TrainedSupplierControl: " + statisticMonitorResultStr);
        }

        private bool UpdateControl(StatisticMonitorResult statisticMonitorResult)
        {
            if (_statisticMonitorResult == null || !_statisticMonitorResult.Number.Equals(statisticMonitorResult.Number))
            {
                return true;
            }

            return true;
        }

        
        /// <summary>
        /// Runs on whatever thread raises the event. The statistic service refresh runs on that
        /// thread, and only the redraw is posted to the UI thread with BeginInvoke.
        /// </summary>
        private void eventManager_SupplierStatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            try
            {
                // A disposed row removes its own subscription here. A delegate built from the same
                // target and method matches the registered one, so the -= succeeds.
                if (Disposing || IsDisposed)
                {
                    var eventManager = Kernel.Instance.Get<IEventManager>();
                    eventManager.SupplierStatisticRefreshNeeded -= new TrainingEventHandler(eventManager_SupplierStatisticRefreshNeeded);
                    return;
                }

                // Only the row whose supplier id matches the event's supplier reacts; all other
                // rows in the list ignore the event.
                if (_statisticMonitorResult.Supplier != null && e.Supplier != null)
                {
                    if (e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                    {
                        var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                        statisticService.Refresh(_statisticMonitorResult);

                        // The result is checked for null again inside the lambda because disposal
                        // can run between BeginInvoke and execution. Failures there are logged as
                        // warnings and not rethrown.
                        var method = new Action(() =>
                        {
                            if (_statisticMonitorResult != null)
                            {
                                try
                                {
                                    this.InitializeOrRefresh(_statisticMonitorResult);
                                }
                                catch (Exception ex)
                                {
                                    _log.Warn(ex);
                                }
                            }
                        });
                        this.BeginInvoke(method);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// When recognition starts for this row's supplier, only the spinners are switched on (no
        /// service refresh), again marshalled to the UI thread.
        /// </summary>
        private void eventManager_TrainingRecognitionStarted(object sender, TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                {
                    var eventManager = Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionStarted -= new TrainingEventHandler(eventManager_TrainingRecognitionStarted);
                    return;
                }

                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    var method = new Action(() =>
                    {
                        if (_statisticMonitorResult != null)
                        {
                            try
                            {
                                this.ShowWaitCursor();
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(ex);
                            }
                        }
                    });
                    this.BeginInvoke(method);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }
        /// <summary>
        /// Builds the hover texts for the three charts and the comment icon from the current
        /// result. Example for the first chart: "&lt;field label&gt;: 62.50 % (5/8 &lt;values
        /// text&gt;)", where N2 follows the current culture and the values text is the translated
        /// template filled with FileCount.
        /// </summary>
        private void SetTooltips()
        {
            var m = _statisticMonitorResult;

            var quote = TranslationService.Translate(TranslationKeys.Quote);
            var documents = TranslationService.Translate(TranslationKeys.Dokumente);
            var quoteFreeForm = TranslationService.Translate(TranslationKeys.Quote_Freiform);
            var quoteTraining = TranslationService.Translate(TranslationKeys.Quote_Training);

            var tmp = TranslationService.Translate(TranslationKeys.WerteAufXDokumentenErmittelt);
            tmp = string.Format(tmp, _statisticMonitorResult.FileCount);

            var tmpDF = TranslationService.Translate(TranslationKeys.Ermittelte_Dokumentenfelder);
            var tmpMF = TranslationService.Translate(TranslationKeys.Ermittelte_Regelfelder);
            var tmpDarkQuota = TranslationService.Translate(TranslationKeys.AutomatischerExport);

            // The document-field and rule-field tooltips share the same "values from X documents"
            // suffix. The automatic-export tooltip uses the plain documents word instead.
            _toolTip.SetToolTip(this.chartProductionQuota, $"{tmpDF}: {m.DocumentFieldPercent:N2} % ({m.DocumentFieldValueCountRecognized}/{m.DocumentFieldValueCountToRecognize} {tmp})");
            _toolTip.SetToolTip(this.chartControlForKnowledge, $"{tmpMF}:  {m.RuleFieldPercent:N2} % ({m.RuleFieldValueCountRecognized}/{m.RuleFieldValueCountToRecognize} {tmp})");
            _toolTip.SetToolTip(this.chartDarkQuotaControl, $"{tmpDarkQuota}: {m.PercentOfDarkProcessing:N2} % ({m.CountDarkProcessing}/{_statisticMonitorResult.FileCount} {documents})");

            // The comment text itself becomes the icon's tooltip; an empty comment gives an empty
            // tooltip.
            _toolTip.SetToolTip(this.lblComment, _statisticMonitorResult.Comment);
        }
        
        /// <summary>
        /// The right button opens the context menu only for the root user. The left button trains
        /// through the Click handler.
        /// </summary>
        private void btnTrainSupplier_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button is handled here. The left button is handled by btnTrain_Click.
            try
            {
                switch (e.Button)
                {
                    case MouseButtons.Right:
                        var isRoot = CurrentUserHelper.IsCurrentUserRoot;
                        if (isRoot)
                        {
                            // Places the menu under the button with its right edge aligned to the
                            // button's right edge: x = button width − menu width, for example 73 −
                            // 328 = −255, and y = button height, then converted to screen
                            // coordinates.
                            Point p = btnTrainSupplier.PointToScreen(new Point((btnTrainSupplier.Width - contextMenuForTraining.Width), btnTrainSupplier.Height));
                            contextMenuForTraining.Show(p);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void btnTrain_Click(object sender, EventArgs e)
        {
            try
            {
                Train();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Hands this row's result to the main learning form. The current training is closed first,
        /// and the train button is disabled with layout suspended until the finally block.
        /// </summary>
        private void Train()
        {
            // The document monitor is told not to reopen when the training closes, and it is
            // closed right after training starts.
            TrainingSession.Instance.OpenDocumentMonitorOnClose = false;

            var mainLearningControl = WorkingObject.Instance.LearningForm;
            try
            {
                this.btnTrainSupplier.Enabled = false;
                this.SuspendLayout();

                mainLearningControl.CloseCurrentTraining();

                mainLearningControl.TrainSupplier(_statisticMonitorResult);

                FormTools.SetWindowNormalStateIfMinimized(mainLearningControl.Viewer);
                frmStandardDocumentMonitor.CloseIfOpen();
            }
            catch (TrainLoadingAbortedException ex)
            {
                _log.Info(ex);
            }
            catch (NoFilesToTrainExceptions ex)
            {
                var caption = TranslationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                mainLearningControl.LogError(ex, ex.Message);
            }
            finally
            {
                this.ResumeLayout();
                this.btnTrainSupplier.Enabled = true;
            }
        }

        /// <summary>
        /// Edits the comment in a modal dialog. Only on OK is the new text stored on the result,
        /// persisted through the statistic service and reflected in the tooltips; cancel leaves
        /// everything unchanged.
        /// </summary>
        private void AddComment()
        {
            using (var dlg = new frmChooseText())
            {
                dlg.Value = _statisticMonitorResult.Comment;
                var result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    _statisticMonitorResult.Comment = dlg.Value;
                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.UpdateMonitorResult(_statisticMonitorResult);
                    this.SetTooltips();
                }
            }
        }

        /// <summary>
        /// Returns the cached supplier when one is attached. Otherwise it loads the supplier for a
        /// positive id, or null for a non-positive id, and caches the answer on the result.
        /// Non-sender address types throw NotSupportedException.
        /// </summary>
        private Supplier GetSender()
        {
            if (_statisticMonitorResult.AddressType != AddressType.SenderGroup && _statisticMonitorResult.AddressType != AddressType.Sender)
            {
                throw new NotSupportedException(_statisticMonitorResult.AddressType.ToString());
            }

            if (_statisticMonitorResult.Supplier != null)
            {
                return _statisticMonitorResult.Supplier;
            }

            var supplierService = this.ServiceFactory.Get<ISupplierService>();
            var sender = (_statisticMonitorResult.SupplierId > 0) ? supplierService.GetSupplier(_statisticMonitorResult.SupplierId) : null;
            _statisticMonitorResult.Supplier = sender;
            return sender;
        }

        /// <summary>
        /// Does nothing when the result has no supplier attached. Otherwise the rule deletion is
        /// delegated to RuleDeleteHelper.
        /// </summary>
        public void DeleteAllRules(StatisticMonitorResult supplierMonitorResult)
        {
            if (supplierMonitorResult.Supplier == null) return;

            new RuleDeleteHelper().DeleteAllRulesForSender(supplierMonitorResult);
        }

        /// <summary>
        /// Returns true when the logged-in user has the layout splitting and reorganizing
        /// permission. Otherwise it shows the translated no-permission message and returns false.
        /// </summary>
        private bool CheckPermissionToDelete()
        {
            var userService = this.ServiceFactory.Get<IUserLoginService>();
            var hasPermission = userService.HasPermission(WorkingObject.Instance.Login.User, Permissions.LayoutSplittingAndReorganizing);
            if (hasPermission) return true;

            var message = TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel);
            MessageBoxAdapter.Show(message);
            return false;
        }

        /// <summary>
        /// After a general statistic refresh for this supplier, the result is refreshed on the
        /// event thread and the row is redrawn on the UI thread.
        /// </summary>
        private void eventManager_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed) return;
                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.Refresh(_statisticMonitorResult);

                    var method = new Action(() =>
                    {
                        this.InitializeOrRefresh(_statisticMonitorResult);
                    });
                    this.BeginInvoke(method);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// After recognition completes, the row is redrawn with disableWorking true, so recognition
        /// no longer shows spinners; an ongoing statistic update still does.
        /// </summary>
        private void eventManager_TrainingRecognitionCompleted(object sender, TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed) return;
                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.Refresh(_statisticMonitorResult);

                    var method = new Action(() =>
                    {
                        this.InitializeOrRefresh(_statisticMonitorResult, true);
                    });

                    this.BeginInvoke(method);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Redraws only for a positive supplier id and logs an error otherwise, matching the check
        /// inside InitializeOrRefresh.
        /// </summary>
        private void eventManager_SupplierStatisticCompleted(object sender, TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed) return;
                if (_statisticMonitorResult.Supplier != null)
                {
                    if (e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                    {
                        var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                        statisticService.Refresh(_statisticMonitorResult);

                        if (_statisticMonitorResult.SupplierId > 0)
                        {
                            var method = new Action(() => this.InitializeOrRefresh(_statisticMonitorResult));
                            this.BeginInvoke(method);
                        }
                        else
                        {
                            _log.ErrorFormat("No SupplierId for StatisticMonitorResult {0} set ", _statisticMonitorResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Removes the five event-manager subscriptions that InitializeOrRefresh added, so the
        /// long-lived event manager no longer holds or calls this row. This is done outside design
        /// mode, where they could have been added.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                var eventManager = Kernel.Instance.Get<IEventManager>();
                eventManager.TrainingRecognitionCompleted -= new TrainingEventHandler(eventManager_TrainingRecognitionCompleted);
                eventManager.TrainingRecognitionStarted -= new TrainingEventHandler(eventManager_TrainingRecognitionStarted);
                eventManager.StatisticRefreshNeeded -= new TrainingEventHandler(eventManager_StatisticRefreshNeeded);
                eventManager.SupplierStatisticCompleted -= new TrainingEventHandler(eventManager_SupplierStatisticCompleted);
                eventManager.SupplierStatisticRefreshNeeded -= new TrainingEventHandler(eventManager_SupplierStatisticRefreshNeeded);

                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                }
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// After the dialog closes the row is rebuilt, which also swaps the comment icon between
        /// active and inactive.
        /// </summary>
        private void lblComment_Click(object sender, EventArgs e)
        {
            AddComment();
            this.InitializeOrRefresh(_statisticMonitorResult);
        }

        /// <summary>
        /// Sender deletion is delegated entirely to DeleteSupplierHelper.
        /// </summary>
        private void DeleteSupplier(StatisticMonitorResult statisticMonitorResult)
        {
            new DeleteSupplierHelper().Run(statisticMonitorResult);
        }

        private void deleteRulesOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DeleteAllChoice();
        }

        /// <summary>
        /// After a Yes confirmation, the rules are deleted and the learning form reloads its
        /// training lists; No leaves everything unchanged.
        /// </summary>
        private void DeleteAllChoice()
        {
            string message = TranslationService.Translate(TranslationKeys.Frage_alle_Absender_Regeln_löschen);
            string caption = TranslationService.Translate(TranslationKeys.Loeschen);
            if (MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteAllRules(StatisticMonitorResult);
                WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);
            }
        }

        /// <summary>
        /// Deletes the rules first and then the sender itself, so both go when the sender is
        /// removed. Errors are routed to HandleException.
        /// </summary>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var message = TranslationService.Translate(TranslationKeys.Frage_Alles_Löschen);
                var caption = TranslationService.Translate(TranslationKeys.Alles_Löschen);
                var dialogResult = MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    DeleteAllRules(StatisticMonitorResult);
                    DeleteSupplier(StatisticMonitorResult);
                    WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Same rules-then-sender sequence behind a group-specific confirmation text; the menu item
        /// starts out hidden.
        /// </summary>
        private void deleteSendergroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string message = TranslationService.Translate(TranslationKeys.Frage_Absendergruppe_Auflösen);
                string caption = TranslationService.Translate(TranslationKeys.Alles_Löschen);
                var dialogResult = MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    DeleteAllRules(StatisticMonitorResult);
                    DeleteSupplier(StatisticMonitorResult);
                    WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Resolves the supplier through GetSender, which throws for non-sender rows; the exception
        /// reaches HandleException.
        /// </summary>
        private void dokumenteFürSupportSpeichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var supplier = GetSender();
                SaveDocument4SupportTool.SaveSupplierDocumentsForSupport(supplier);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the name-label tooltip lazily on the first hover after each rebinding. The
        /// supplier id is stored first, so later hovers skip the build until InitializeOrRefresh
        /// resets it.
        /// </summary>
        private void LblSupplierNumberAndNameMouseEnter(object sender, EventArgs e)
        {
            if (_tooltipSupplierId <= 0)
            {
                _tooltipSupplierId = _statisticMonitorResult.SupplierId;

                if (_statisticMonitorResult.AddressType == AddressType.Sender)
                {
                    var tooltip = CreateSenderToolTip(_statisticMonitorResult);
                    _toolTip.SetToolTip(this.lblSupplierNumberAndName, tooltip);
                }
                else if (_statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    // For sender groups the builder also returns a display delay, which is written
                    // to the shared ToolTip and so also applies to this control's other tooltips
                    // afterwards.
                    var tooltip = CreateSenderGroupToolTip(_statisticMonitorResult, out int autoPopDelay);
                    _toolTip.SetToolTip(this.lblSupplierNumberAndName, tooltip);
                    _toolTip.AutoPopDelay = autoPopDelay;
                }
            }
        }

        /// <summary>
        /// Clicking the name updates the group name first, then rebuilds the label text from the
        /// updated result.
        /// </summary>
        private void lblSupplierName_Click(object sender, EventArgs e)
        {
            UpdateSenderGroupName(_statisticMonitorResult);
            UpdateSenderNumberText(_statisticMonitorResult);
        }

        /// <summary>
        /// Opens the same context menu as a right click on the train button, aligned the same way,
        /// but with no root check.
        /// </summary>
        private void btnMoreOptions_Click(object sender, EventArgs e)
        {
            try
            {
                Point p = btnMoreOptions.PointToScreen(new Point((btnMoreOptions.Width - contextMenuForTraining.Width), btnMoreOptions.Height));
                contextMenuForTraining.Show(p);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Flips the sender's ignore-warning flag, mirrors it into the result, persists the sender
        /// and queues an early unload-training action. The action type depends on whether the
        /// sender is a group.
        /// </summary>
        private void absenderIgnorierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Returns while InitializeOrRefresh has the event controller disabled.
            if (!_eventController.AreEventsEnabled) return;

            try
            {
                var sender2 = this.GetSender();
                bool newIgnoreWarning = !sender2.IgnoreWarning;
                sender2.IgnoreWarning = newIgnoreWarning;

                _statisticMonitorResult.IgnoreSupplierWarning = sender2.IgnoreWarning;

                var supplierService = this.ServiceFactory.Get<ISupplierService>();
                supplierService.UpdateSupplier(sender2);
                var configParameterService = this.ServiceFactory.Get<IStatisticService>();

                ActionType actionType = sender2.IsSenderGroup ? ActionType.EarlyUnloadTrainingForSenderGroup : ActionType.EarlyUnloadTraining;
                configParameterService.InsertStatisticServiceQueueForEarlyTraining(sender2.CustomerSupplierNumber, _statisticMonitorResult.ClientId, _statisticMonitorResult.ProfileId, actionType);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Replaces the bound result with the one returned by the statistic service for the
        /// analysing action, then redraws the row from it.
        /// </summary>
        private void aktualisierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var configParameterService = this.ServiceFactory.Get<IStatisticService>();
                _statisticMonitorResult = configParameterService.FillAndUpdateStatisticMonitorResult(ActionType.ANALYZING, _statisticMonitorResult);
                this.InitializeOrRefresh(_statisticMonitorResult);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Owns the error provider and the context menu; Dispose releases it when disposing is
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lays out a nine-column, one-row table: the name label spans columns 0 and 1, the two
        /// counts are in 2 and 3, the three quota panels in 4 to 6, the comment icon in 7 and the
        /// buttons in 8. Each panel has a pie chart with a "notTrained" point at index 0 and a
        /// "trained" point at index 1, the indices UpdateQuotes writes. Their initial values of 75
        /// and 25 remain until the first quota update.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel1 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint1 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { ((object)(75D)) }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint2 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { ((object)(25D)) }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView1 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel2 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView2 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel3 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint3 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { ((object)(75D)) }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint4 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { ((object)(25D)) }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView3 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel4 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView4 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel5 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint5 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { ((object)(75D)) }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint6 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { ((object)(25D)) }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView5 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel6 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView6 = new DevExpress.XtraCharts.PieSeriesView();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlRecogntionQuota = new System.Windows.Forms.Panel();
            this.pcWaitcursorDfQuote = new System.Windows.Forms.PictureBox();
            this.chartProductionQuota = new DevExpress.XtraCharts.ChartControl();
            this.lblComment = new System.Windows.Forms.Label();
            this.pnlTrainingActions = new System.Windows.Forms.Panel();
            this.btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
            this.btnTrainSupplier = new DevExpress.XtraEditors.SimpleButton();
            this.lblAmountExportedDocuments = new System.Windows.Forms.Label();
            this.lblCountTrainingValue = new System.Windows.Forms.Label();
            this.pnlKnowledgeQuote = new System.Windows.Forms.Panel();
            this.pcWaitcursorRfQuote = new System.Windows.Forms.PictureBox();
            this.chartControlForKnowledge = new DevExpress.XtraCharts.ChartControl();
            this.pnlDarkQuota = new System.Windows.Forms.Panel();
            this.pcWaitcursorDarkQuote = new System.Windows.Forms.PictureBox();
            this.chartDarkQuotaControl = new DevExpress.XtraCharts.ChartControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblSupplierNumberAndName = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.tsmiDeleteRulesOnly = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSendergroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuForTraining = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.aktualisierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.absenderIgnorierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.dokumenteFürSupportSpeichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel2.SuspendLayout();
            this.pnlRecogntionQuota.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDfQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).BeginInit();
            this.pnlTrainingActions.SuspendLayout();
            this.pnlKnowledgeQuote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorRfQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControlForKnowledge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView4)).BeginInit();
            this.pnlDarkQuota.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDarkQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDarkQuotaControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.contextMenuForTraining.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 9;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.tableLayoutPanel2.Controls.Add(this.pnlRecogntionQuota, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblComment, 7, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlTrainingActions, 8, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblAmountExportedDocuments, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblCountTrainingValue, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlKnowledgeQuote, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlDarkQuota, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSupplierNumberAndName, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(960, 71);
            this.tableLayoutPanel2.TabIndex = 26;
            // 
            // pnlRecogntionQuota
            // 
            this.pnlRecogntionQuota.Controls.Add(this.pcWaitcursorDfQuote);
            this.pnlRecogntionQuota.Controls.Add(this.chartProductionQuota);
            this.pnlRecogntionQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRecogntionQuota.Location = new System.Drawing.Point(377, 3);
            this.pnlRecogntionQuota.Name = "pnlRecogntionQuota";
            this.pnlRecogntionQuota.Size = new System.Drawing.Size(144, 65);
            this.pnlRecogntionQuota.TabIndex = 28;
            // 
            // pcWaitcursorDfQuote
            // 
            this.pcWaitcursorDfQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorDfQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorDfQuote.InitialImage = null;
            this.pcWaitcursorDfQuote.Location = new System.Drawing.Point(54, 14);
            this.pcWaitcursorDfQuote.Name = "pcWaitcursorDfQuote";
            this.pcWaitcursorDfQuote.Size = new System.Drawing.Size(36, 36);
            this.pcWaitcursorDfQuote.TabIndex = 58;
            this.pcWaitcursorDfQuote.TabStop = false;
            this.pcWaitcursorDfQuote.Visible = false;
            // 
            // chartProductionQuota
            // 
            this.chartProductionQuota.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chartProductionQuota.BackColor = System.Drawing.Color.Transparent;
            this.chartProductionQuota.BorderOptions.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartProductionQuota.DataBindings = null;
            this.chartProductionQuota.Legend.Name = "Default Legend";
            this.chartProductionQuota.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartProductionQuota.Location = new System.Drawing.Point(45, 4);
            this.chartProductionQuota.Name = "chartProductionQuota";
            this.chartProductionQuota.PaletteName = "Palette 1";
            this.chartProductionQuota.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.Silver, System.Drawing.Color.Silver),
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(0, 192, 0), System.Drawing.Color.FromArgb(0, 192, 0))}));
            pieSeriesLabel1.BackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            pieSeriesLabel1.Border.Color = System.Drawing.Color.FromArgb(128, 128, 128);
            pieSeriesLabel1.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Empty;
            pieSeriesLabel1.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            pieSeriesLabel1.Position = DevExpress.XtraCharts.PieSeriesLabelPosition.Inside;
            pieSeriesLabel1.TextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            series1.Label = pieSeriesLabel1;
            series1.LabelsVisibility = DevExpress.Utils.DefaultBoolean.False;
            series1.Name = "trained";
            series1.Points.AddRange(new DevExpress.XtraCharts.SeriesPoint[] {
                seriesPoint1,
                seriesPoint2});
            series1.View = pieSeriesView1;
            this.chartProductionQuota.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
                series1};
            pieSeriesLabel2.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            this.chartProductionQuota.SeriesTemplate.Label = pieSeriesLabel2;
            this.chartProductionQuota.SeriesTemplate.View = pieSeriesView2;
            this.chartProductionQuota.Size = new System.Drawing.Size(54, 56);
            this.chartProductionQuota.TabIndex = 5;
            this.chartProductionQuota.TabStop = false;
            // 
            // lblComment
            // 
            this.lblComment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblComment.Location = new System.Drawing.Point(827, 0);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(34, 71);
            this.lblComment.TabIndex = 57;
            this.lblComment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblComment.Click += new System.EventHandler(this.lblComment_Click);
            // 
            // pnlTrainingActions
            // 
            this.pnlTrainingActions.Controls.Add(this.btnMoreOptions);
            this.pnlTrainingActions.Controls.Add(this.btnTrainSupplier);
            this.pnlTrainingActions.Location = new System.Drawing.Point(867, 3);
            this.pnlTrainingActions.Name = "pnlTrainingActions";
            this.pnlTrainingActions.Size = new System.Drawing.Size(90, 64);
            this.pnlTrainingActions.TabIndex = 6;
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoreOptions.Location = new System.Drawing.Point(57, 34);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(23, 23);
            this.btnMoreOptions.TabIndex = 17;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);
            // 
            // btnTrainSupplier
            // 
            this.btnTrainSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTrainSupplier.Location = new System.Drawing.Point(7, 5);
            this.btnTrainSupplier.Name = "btnTrainSupplier";
            this.btnTrainSupplier.Size = new System.Drawing.Size(73, 23);
            this.btnTrainSupplier.TabIndex = 15;
            this.btnTrainSupplier.Text = "Trainieren";
            this.btnTrainSupplier.Click += new System.EventHandler(this.btnTrain_Click);
            this.btnTrainSupplier.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTrainSupplier_MouseDown);
            // 
            // lblAmountExportedDocuments
            // 
            this.lblAmountExportedDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAmountExportedDocuments.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAmountExportedDocuments.Location = new System.Drawing.Point(277, 0);
            this.lblAmountExportedDocuments.Margin = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.lblAmountExportedDocuments.Name = "lblAmountExportedDocuments";
            this.lblAmountExportedDocuments.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.lblAmountExportedDocuments.Size = new System.Drawing.Size(96, 71);
            this.lblAmountExportedDocuments.TabIndex = 8;
            this.lblAmountExportedDocuments.Text = "0";
            this.lblAmountExportedDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCountTrainingValue
            // 
            this.lblCountTrainingValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountTrainingValue.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F);
            this.lblCountTrainingValue.Location = new System.Drawing.Point(177, 0);
            this.lblCountTrainingValue.Name = "lblCountTrainingValue";
            this.lblCountTrainingValue.Padding = new System.Windows.Forms.Padding(0, 0, 14, 0);
            this.lblCountTrainingValue.Size = new System.Drawing.Size(94, 71);
            this.lblCountTrainingValue.TabIndex = 29;
            this.lblCountTrainingValue.Text = "0";
            this.lblCountTrainingValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlKnowledgeQuote
            // 
            this.pnlKnowledgeQuote.Controls.Add(this.pcWaitcursorRfQuote);
            this.pnlKnowledgeQuote.Controls.Add(this.chartControlForKnowledge);
            this.pnlKnowledgeQuote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlKnowledgeQuote.Location = new System.Drawing.Point(527, 3);
            this.pnlKnowledgeQuote.Name = "pnlKnowledgeQuote";
            this.pnlKnowledgeQuote.Size = new System.Drawing.Size(144, 65);
            this.pnlKnowledgeQuote.TabIndex = 58;
            // 
            // pcWaitcursorRfQuote
            // 
            this.pcWaitcursorRfQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorRfQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorRfQuote.InitialImage = null;
            this.pcWaitcursorRfQuote.Location = new System.Drawing.Point(54, 14);
            this.pcWaitcursorRfQuote.Name = "pcWaitcursorRfQuote";
            this.pcWaitcursorRfQuote.Size = new System.Drawing.Size(36, 36);
            this.pcWaitcursorRfQuote.TabIndex = 60;
            this.pcWaitcursorRfQuote.TabStop = false;
            this.pcWaitcursorRfQuote.Visible = false;
            // 
            // chartControlForKnowledge
            // 
            this.chartControlForKnowledge.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chartControlForKnowledge.BackColor = System.Drawing.Color.Transparent;
            this.chartControlForKnowledge.BorderOptions.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartControlForKnowledge.DataBindings = null;
            this.chartControlForKnowledge.Legend.Name = "Default Legend";
            this.chartControlForKnowledge.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartControlForKnowledge.Location = new System.Drawing.Point(45, 4);
            this.chartControlForKnowledge.Name = "chartControlForKnowledge";
            this.chartControlForKnowledge.PaletteName = "Palette 1";
            this.chartControlForKnowledge.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.Silver, System.Drawing.Color.Silver),
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(0, 192, 0), System.Drawing.Color.FromArgb(0, 192, 0))}));
            pieSeriesLabel3.BackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            pieSeriesLabel3.Border.Color = System.Drawing.Color.FromArgb(128, 128, 128);
            pieSeriesLabel3.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Empty;
            pieSeriesLabel3.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            pieSeriesLabel3.Position = DevExpress.XtraCharts.PieSeriesLabelPosition.Inside;
            pieSeriesLabel3.TextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            series2.Label = pieSeriesLabel3;
            series2.LabelsVisibility = DevExpress.Utils.DefaultBoolean.False;
            series2.Name = "trained";
            series2.Points.AddRange(new DevExpress.XtraCharts.SeriesPoint[] {
                seriesPoint3,
                seriesPoint4});
            series2.View = pieSeriesView3;
            this.chartControlForKnowledge.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
                series2};
            pieSeriesLabel4.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            this.chartControlForKnowledge.SeriesTemplate.Label = pieSeriesLabel4;
            this.chartControlForKnowledge.SeriesTemplate.View = pieSeriesView4;
            this.chartControlForKnowledge.Size = new System.Drawing.Size(54, 56);
            this.chartControlForKnowledge.TabIndex = 59;
            this.chartControlForKnowledge.TabStop = false;
            // 
            // pnlDarkQuota
            // 
            this.pnlDarkQuota.Controls.Add(this.pcWaitcursorDarkQuote);
            this.pnlDarkQuota.Controls.Add(this.chartDarkQuotaControl);
            this.pnlDarkQuota.Controls.Add(this.pictureBox1);
            this.pnlDarkQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDarkQuota.Location = new System.Drawing.Point(677, 3);
            this.pnlDarkQuota.Name = "pnlDarkQuota";
            this.pnlDarkQuota.Size = new System.Drawing.Size(144, 65);
            this.pnlDarkQuota.TabIndex = 30;
            // 
            // pcWaitcursorDarkQuote
            // 
            this.pcWaitcursorDarkQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorDarkQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorDarkQuote.InitialImage = null;
            this.pcWaitcursorDarkQuote.Location = new System.Drawing.Point(54, 14);
            this.pcWaitcursorDarkQuote.Name = "pcWaitcursorDarkQuote";
            this.pcWaitcursorDarkQuote.Size = new System.Drawing.Size(36, 36);
            this.pcWaitcursorDarkQuote.TabIndex = 59;
            this.pcWaitcursorDarkQuote.TabStop = false;
            this.pcWaitcursorDarkQuote.Visible = false;
            // 
            // chartDarkQuotaControl
            // 
            this.chartDarkQuotaControl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chartDarkQuotaControl.BackColor = System.Drawing.Color.Transparent;
            this.chartDarkQuotaControl.BorderOptions.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartDarkQuotaControl.DataBindings = null;
            this.chartDarkQuotaControl.Legend.Name = "Default Legend";
            this.chartDarkQuotaControl.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartDarkQuotaControl.Location = new System.Drawing.Point(45, 4);
            this.chartDarkQuotaControl.Name = "chartDarkQuotaControl";
            this.chartDarkQuotaControl.PaletteName = "Palette 1";
            this.chartDarkQuotaControl.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.Silver, System.Drawing.Color.Silver),
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(0, 192, 0), System.Drawing.Color.FromArgb(0, 192, 0))}));
            pieSeriesLabel5.BackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            pieSeriesLabel5.Border.Color = System.Drawing.Color.FromArgb(128, 128, 128);
            pieSeriesLabel5.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Empty;
            pieSeriesLabel5.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            pieSeriesLabel5.Position = DevExpress.XtraCharts.PieSeriesLabelPosition.Inside;
            pieSeriesLabel5.TextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            series3.Label = pieSeriesLabel5;
            series3.LabelsVisibility = DevExpress.Utils.DefaultBoolean.False;
            series3.Name = "trained";
            series3.Points.AddRange(new DevExpress.XtraCharts.SeriesPoint[] {
                seriesPoint5,
                seriesPoint6});
            series3.View = pieSeriesView5;
            this.chartDarkQuotaControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
                series3};
            pieSeriesLabel6.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            this.chartDarkQuotaControl.SeriesTemplate.Label = pieSeriesLabel6;
            this.chartDarkQuotaControl.SeriesTemplate.View = pieSeriesView6;
            this.chartDarkQuotaControl.Size = new System.Drawing.Size(54, 56);
            this.chartDarkQuotaControl.TabIndex = 59;
            this.chartDarkQuotaControl.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox1.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(54, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(36, 36);
            this.pictureBox1.TabIndex = 60;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // lblSupplierNumberAndName
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.lblSupplierNumberAndName, 2);
            this.lblSupplierNumberAndName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSupplierNumberAndName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSupplierNumberAndName.Location = new System.Drawing.Point(3, 0);
            this.lblSupplierNumberAndName.Name = "lblSupplierNumberAndName";
            this.lblSupplierNumberAndName.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblSupplierNumberAndName.Size = new System.Drawing.Size(168, 71);
            this.lblSupplierNumberAndName.TabIndex = 3;
            this.lblSupplierNumberAndName.Text = "<NAME>";
            this.lblSupplierNumberAndName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSupplierNumberAndName.Click += new System.EventHandler(this.lblSupplierName_Click);
            this.lblSupplierNumberAndName.MouseEnter += new System.EventHandler(this.LblSupplierNumberAndNameMouseEnter);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // tsmiDeleteRulesOnly
            // 
            this.tsmiDeleteRulesOnly.Name = "tsmiDeleteRulesOnly";
            this.tsmiDeleteRulesOnly.Size = new System.Drawing.Size(327, 22);
            this.tsmiDeleteRulesOnly.Text = "Alle trainierten Regeln dieses Absenders löschen";
            this.tsmiDeleteRulesOnly.Click += new System.EventHandler(this.deleteRulesOnlyToolStripMenuItem_Click);
            // 
            // tsmiDeleteAll
            // 
            this.tsmiDeleteAll.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tsmiDeleteAll.Name = "tsmiDeleteAll";
            this.tsmiDeleteAll.Size = new System.Drawing.Size(327, 22);
            this.tsmiDeleteAll.Text = "Absender komplett löschen";
            this.tsmiDeleteAll.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // deleteSendergroupToolStripMenuItem
            // 
            this.deleteSendergroupToolStripMenuItem.Name = "deleteSendergroupToolStripMenuItem";
            this.deleteSendergroupToolStripMenuItem.Size = new System.Drawing.Size(327, 22);
            this.deleteSendergroupToolStripMenuItem.Text = "Gruppierung auflösen";
            this.deleteSendergroupToolStripMenuItem.Visible = false;
            this.deleteSendergroupToolStripMenuItem.Click += new System.EventHandler(this.deleteSendergroupToolStripMenuItem_Click);
            // 
            // contextMenuForTraining
            // 
            this.contextMenuForTraining.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.aktualisierenToolStripMenuItem,
                this.tsmiDeleteRulesOnly,
                this.tsmiDeleteAll,
                this.deleteSendergroupToolStripMenuItem,
                this.absenderIgnorierenToolStripMenuItem,
                this.toolStripSeparator1,
                this.dokumenteFürSupportSpeichernToolStripMenuItem});
            this.contextMenuForTraining.Name = "contextMenuForTraining";
            this.contextMenuForTraining.Size = new System.Drawing.Size(328, 142);
            // 
            // aktualisierenToolStripMenuItem
            // 
            this.aktualisierenToolStripMenuItem.Name = "aktualisierenToolStripMenuItem";
            this.aktualisierenToolStripMenuItem.Size = new System.Drawing.Size(327, 22);
            this.aktualisierenToolStripMenuItem.Text = "Aktualisieren";
            this.aktualisierenToolStripMenuItem.Click += new System.EventHandler(this.aktualisierenToolStripMenuItem_Click);
            // 
            // absenderIgnorierenToolStripMenuItem
            // 
            this.absenderIgnorierenToolStripMenuItem.CheckOnClick = true;
            this.absenderIgnorierenToolStripMenuItem.Name = "absenderIgnorierenToolStripMenuItem";
            this.absenderIgnorierenToolStripMenuItem.Size = new System.Drawing.Size(327, 22);
            this.absenderIgnorierenToolStripMenuItem.Text = "Absender ignorieren";
            this.absenderIgnorierenToolStripMenuItem.Visible = false;
            this.absenderIgnorierenToolStripMenuItem.Click += new System.EventHandler(this.absenderIgnorierenToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(324, 6);
            // 
            // dokumenteFürSupportSpeichernToolStripMenuItem
            // 
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Name = "dokumenteFürSupportSpeichernToolStripMenuItem";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Size = new System.Drawing.Size(327, 22);
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Text = "Trainierte Dokumente für Support speichern";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Click += new System.EventHandler(this.dokumenteFürSupportSpeichernToolStripMenuItem_Click);
            // 
            // TrainingListEntryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "TrainingListEntryControl";
            this.Size = new System.Drawing.Size(960, 71);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.pnlRecogntionQuota.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDfQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).EndInit();
            this.pnlTrainingActions.ResumeLayout(false);
            this.pnlKnowledgeQuote.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorRfQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControlForKnowledge)).EndInit();
            this.pnlDarkQuota.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDarkQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartDarkQuotaControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.contextMenuForTraining.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblSupplierNumberAndName;
        private System.Windows.Forms.Label lblAmountExportedDocuments;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// Public so code outside the row can reach the train button.
        /// </summary>
        public DevExpress.XtraEditors.SimpleButton btnTrainSupplier;
        private DevExpress.XtraCharts.ChartControl chartProductionQuota;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel pnlRecogntionQuota;
        private System.Windows.Forms.Label lblCountTrainingValue;
        public System.Windows.Forms.Panel pnlTrainingActions;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.PictureBox pcWaitcursorDfQuote;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteRulesOnly;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteAll;
        private System.Windows.Forms.ToolStripMenuItem deleteSendergroupToolStripMenuItem;
        /// <summary>
        /// Shared by the train button's right click and the options button.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuForTraining;
        private System.Windows.Forms.ToolStripMenuItem dokumenteFürSupportSpeichernToolStripMenuItem;
        private System.Windows.Forms.Panel pnlDarkQuota;
        private DevExpress.XtraCharts.ChartControl chartDarkQuotaControl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pcWaitcursorDarkQuote;
        private System.Windows.Forms.Panel pnlKnowledgeQuote;
        private DevExpress.XtraCharts.ChartControl chartControlForKnowledge;
        private System.Windows.Forms.PictureBox pcWaitcursorRfQuote;
        public DevExpress.XtraEditors.SimpleButton btnMoreOptions;
        private System.Windows.Forms.ToolStripMenuItem absenderIgnorierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aktualisierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
