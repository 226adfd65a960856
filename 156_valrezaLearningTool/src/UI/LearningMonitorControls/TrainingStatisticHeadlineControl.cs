/*
 * Shows the statistics of one sender number, or of a sender group or the global scope, as a
 * headline row: number, name, document counts, a comment icon, and three two-slice pie charts for
 * the document-field quota, the rule-field quota and the automatic-export quota.
 * InitializeOrRefresh is the one path that fills the row. UpdateControl decides whether a redraw
 * is due, and CreateStatisticMonitorResultForTraining builds a training view from the current
 * session's file container. The labels, charts and tooltips are then written from that view.
 * Event-manager and recognition-runner handlers run on other threads, refresh the statistic
 * through a service and queue InitializeOrRefresh back onto the UI thread with BeginInvoke. While
 * a supplier's statistic is being worked on, spinners replace the charts. The handlers and
 * refreshes share the shown result, the cached chart values, the last change time and the tooltip
 * supplier id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Recognition;
using valreza.Translation;
using DevExpress.XtraCharts;
using Ninject;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    /// <summary>
    /// Anzeige einer Statistik über eine Absendernummer in Textform und als grafische Übersicht
    /// </summary>
    public class TrainingStatisticHeadlineControl : TrainingHeadlineBase
    {
        /// <summary>
        /// Receives the errors and warnings from the refresh path and from every event handler,
        /// which catch exceptions instead of letting them reach the raising thread.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingStatisticHeadlineControl));
        /// <summary>
        /// Result currently on display. InitializeOrRefresh sets it before the sender check, and
        /// the Disposed handler sets it back to null. Queued redraws and the runner handler check
        /// for null and skip when nothing is shown.
        /// </summary>
        private StatisticMonitorResult _statisticMonitorResult;
        /// <summary>
        /// Training view built by the last full refresh. AddComment copies a new comment into it
        /// and rebuilds the tooltips from it without recomputing any counters.
        /// </summary>
        private IStatisticMonitorResult _statistic;
        /// <summary>
        /// Both comment icons come from the current layout container and are only assigned outside
        /// design mode. lblComment shows the active one when the result has a non-empty comment.
        /// </summary>
        private readonly Bitmap _commentIconActive;
        private readonly Bitmap _commentIconInactive;
        /// <summary>
        /// Wraps this control so InitializeOrRefresh can suspend event handling while it writes
        /// many control properties, and resume it in a finally block.
        /// </summary>
        private readonly IEventController _eventController;
        private ToolTip _toolTip { get; set; }

        /// <summary>
        /// When true and the training session has a file container, the training-count label shows
        /// the number of archive ids in that container instead of any statistic value.
        /// </summary>
        public bool IsOverViewControl { get; set; }

        /// <summary>
        /// Last document-field percentage written into its pie chart. The value starts as null, so
        /// the first refresh always writes the chart. Its companion holds 100 minus the value for
        /// the other slice, for example 72.5 and 27.5.
        /// </summary>
        private double? _informationQuota = null;
        private double? _informationQuotaNeg = null;
        /// <summary>
        /// Cached rule-field pair, handled the same way as the document-field pair: null forces the
        /// first chart write, and later writes happen only when the value changes.
        /// </summary>
        private double? _knowledgeQuota;
        private double? _knowledgeQuotaNeg;
        /// <summary>
        /// Cached automatic-export pair for the third chart, filled from PercentOfDarkProcessing.
        /// </summary>
        private double? _percentOfDarkProcessing;
        private double? _percentOfDarkProcessingNeg;
        /// <summary>
        /// Makes the five event-manager subscriptions in InitializeOrRefresh happen once per
        /// instance. Dispose removes them again.
        /// </summary>
        private bool _eventsSetted = false;
        private bool _isProdQuotaInitialized;
        /// <summary>
        /// Supplier id for which the supplier-number tooltip has been built. Any value of zero or
        /// less makes the next MouseEnter rebuild it. InitializeOrRefresh resets it to -1 whenever
        /// a different SupplierId arrives.
        /// </summary>
        private int _tooltipSupplierId = -1;
        /// <summary>
        /// LastChangeOn seen by the last same-number comparison in UpdateControl. A redraw of the
        /// same number happens only when a strictly later time arrives.
        /// </summary>
        private DateTime _lastChanged;

        public TrainingStatisticHeadlineControl()
        {
            InitializeComponent();
            this._eventController = new EventController(this, "");
            // Services, the layout container and the recognition runner are only reached at run
            // time. In the designer the icons, the tooltip and the subscriptions stay unset.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                this.Translate();
                // Each of the three pie charts gets the palette from the base class, which
                // replaces the silver and green palette set in InitializeComponent.
                this.UpdateColorPalette(chartProductionQuota);
                this.UpdateColorPalette(chartControlForKnowledge);
                this.UpdateColorPalette(chartAeQuotaControl);
                LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;
                _commentIconActive = layoutContainer.CommentIconActive;
                _commentIconInactive = layoutContainer.CommentIconInactive;

                this.Disposed += TrainedSupplierControl_Disposed;
                _toolTip = ToolTipFactory.CreateWithDefaultLayout();

                // Removing before adding leaves exactly one subscription of this instance's
                // handler on the long-lived runner. In .NET, removing a delegate that is not
                // attached does nothing, so the first pass is harmless.
                WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal -= this.RefreshRunnerDocumentRefreshCompleted;
                WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal += this.RefreshRunnerDocumentRefreshCompleted;
            }
        }

        /// <summary>
        /// Replaces the German default captions from the designer with translated texts for the
        /// four header labels that carry a meaning.
        /// </summary>
        private void Translate()
        {
            this.lblSenderName.Text = this.TranslationService.Translate(TranslationKeys.Absender);
            this.lblQuotaOfDocumentfields.Text = this.TranslationService.Translate(TranslationKeys.Quote_Dokumentenfelder);
            this.lblQuotaOfRulefields.Text = this.TranslationService.Translate(TranslationKeys.Quote_Regelfelder);
            this.lblQuotaOfAutomaticExport.Text = this.TranslationService.Translate(TranslationKeys.Quote_automatischer_Export);
        }

        /// <summary>
        /// Hidden from designer serialization, so the form designer never writes a result object
        /// into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StatisticMonitorResult StatisticMonitorResult
        {
            get { return this._statisticMonitorResult; }
            set { this._statisticMonitorResult = value; }
        }

        /// <summary>
        /// Hides the three charts behind spinners and sets the spinner tooltips. With a supplier id
        /// or object present, it reloads the supplier through ISupplierService, overwriting any
        /// supplier already attached. If the lookup returns null, the method returns with the
        /// spinners shown and their tooltips unchanged.
        /// </summary>
        public void ShowWaitCursor()
        {

            this.pcWaitcursorDfQuote.Visible = true;
            this.pcWaitcursorRfQuote.Visible = true;
            this.pcWaitcursorAeQuote.Visible = true;
            this.chartProductionQuota.Visible = false;
            this.chartControlForKnowledge.Visible = false;
            this.chartAeQuotaControl.Visible = false;

            // Only one message can be added below, so the text ends up either empty or the
            // translated "training updated" message. The newline check never fires for it.
            string tooltipText = "";
            // A null result is treated like a result without supplier. The branch only clears the
            // tooltips when neither a supplier nor a positive id exists.
            if (this._statisticMonitorResult == null || (this._statisticMonitorResult.Supplier == null && this._statisticMonitorResult.SupplierId < 1))
            {
                this._toolTip.SetToolTip(this.pcWaitcursorDfQuote, "");
                this._toolTip.SetToolTip(this.pcWaitcursorRfQuote, "");
                this._toolTip.SetToolTip(this.pcWaitcursorAeQuote, "");
            }
            else
            {
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                _statisticMonitorResult.Supplier = supplierService.GetSupplier(_statisticMonitorResult.SupplierId, false);
                if (_statisticMonitorResult.Supplier == null)
                {
                    return;
                }
                // The message appears only when the supplier is marked as working in the
                // statistic. A supplier that is only updating gets spinners with empty tooltips.
                if (WorkingSuppliers.IsSupplierWorkingInStatistic(_statisticMonitorResult.Supplier.Id))
                {
                    var tmpStr = this.TranslationService.Translate(TranslationKeys.Absender_Training_aktualisiert);
                    if (!string.IsNullOrEmpty(tooltipText)) tooltipText += Environment.NewLine;
                    tooltipText += tmpStr;

                }

                this._toolTip.SetToolTip(this.pcWaitcursorDfQuote, tooltipText);
                this._toolTip.SetToolTip(this.pcWaitcursorRfQuote, tooltipText);
                this._toolTip.SetToolTip(this.pcWaitcursorAeQuote, tooltipText);
            }

        }

        /// <summary>
        /// Reverses ShowWaitCursor and also makes the training-count label visible, which
        /// ShowWaitCursor itself never hides. Charts hidden for a Global result become visible
        /// again when this runs afterwards.
        /// </summary>
        public void DisableWaitCursor()
        {
            this.pcWaitcursorDfQuote.Visible = false;
            this.pcWaitcursorRfQuote.Visible = false;
            this.pcWaitcursorAeQuote.Visible = false;

            this.chartProductionQuota.Visible = true;
            this.chartControlForKnowledge.Visible = true;
            this.chartAeQuotaControl.Visible = true;
            this.lblCountTrainingValue.Visible = true;
        }

        /// <summary>
        /// Judges the current state by the document-field pair alone. Spinner hidden with chart
        /// shown switches to spinners; the reverse switches back. Both shown or both hidden changes
        /// nothing, but the row is still repainted.
        /// </summary>
        public void ToogleStatsGraphSpinner()
        {
            if (!pcWaitcursorDfQuote.Visible && chartProductionQuota.Visible)
            {
                ShowWaitCursor();
            }
            else if (pcWaitcursorDfQuote.Visible && !chartProductionQuota.Visible)
            {
                DisableWaitCursor();
            }

            // Refresh paints at once instead of waiting for the message loop, so the change shows
            // even if the UI thread stays busy right after this call.
            this.pcWaitcursorDfQuote.Refresh();
            this.chartProductionQuota.Refresh();
            this.pcWaitcursorRfQuote.Refresh();
            this.chartControlForKnowledge.Refresh();
            this.pcWaitcursorAeQuote.Refresh();
            this.pnlRecogntionQuota.Refresh();
            this.Refresh();
        }

        /// <summary>
        /// Clearing the result here lets BeginInvoke actions that were queued before disposal see
        /// null and skip their redraw.
        /// </summary>
        private void TrainedSupplierControl_Disposed(object sender, EventArgs e)
        {
            this._statisticMonitorResult = null;
        }

        /// <summary>
        /// Raised by the recognition runner after a document refresh. It redraws the shown result
        /// with disableWorking false, so a working supplier keeps its spinners.
        /// </summary>
        private void RefreshRunnerDocumentRefreshCompleted(object sender, DocumentRecognitionCompletedEventArgs e)
        {
            if (this._statisticMonitorResult == null)
            {
                return;
            }

            this.InitializeOrRefresh(this._statisticMonitorResult, false);
        }

        /// <summary>
        /// Main entry for drawing a result. It checks the argument, asks UpdateControl whether a
        /// redraw is due, stores the result and sets sender-specific spinners and the comment icon.
        /// It then subscribes once to the event manager and builds the training view, then writes
        /// counts, names, the three charts and all tooltips in that order. A null argument throws
        /// ArgumentNullException before any state changes.
        /// </summary>
        public void InitializeOrRefresh(StatisticMonitorResult statisticMonitorResult, bool disableWorking = false)
        {
            if (statisticMonitorResult == null)
            {
                throw new ArgumentNullException("statisticMonitorResult");
            }

            // A different supplier invalidates the cached supplier-number tooltip. The same
            // supplier keeps it, so repeated refreshes do not rebuild the hover text.
            if (this._tooltipSupplierId != statisticMonitorResult.SupplierId)
            {
                this._tooltipSupplierId = -1;
            }

            if (this._toolTip == null)
            {
                this._toolTip = ToolTipFactory.CreateWithDefaultLayout();
            }

            // UpdateControl also stores LastChangeOn as a side effect, so calling it is not free
            // of state. A false return leaves every label and chart as they were.
            if (!this.UpdateControl(statisticMonitorResult))
            {
                DebugCTTools.WriteLine4Debug("TrainingStatisticHeadlineControl: InitializeOrRefresh not required! " + statisticMonitorResult.FullName);

                return;
            }

            DebugCTTools.WriteLine4Debug("TrainingHeadlineControl.InitializeOrRefresh for " + statisticMonitorResult.FullName);

            try
            {
                // With events disabled, the property writes below do not fire this control's own
                // handlers. The finally block re-enables them on every exit, including the early
                // return for a missing SupplierId.
                this._eventController.DisableEvents();

                // Stored before the sender checks, so event handlers and later refreshes work with
                // this result even when the method leaves early below.
                this._statisticMonitorResult = statisticMonitorResult;

                // Only sender and sender-group results have a supplier and a working state. Global
                // results skip the spinner logic and keep whatever spinner state they had.
                if (this._statisticMonitorResult.AddressType == AddressType.Sender ||
                    this._statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    // Without a positive SupplierId, the method logs an error and leaves the
                    // counts, charts and tooltips of the previous result on screen.
                    if (statisticMonitorResult.SupplierId <= 0)
                    {
                        _log.ErrorFormat("No SupplierId for StatisticMonitorResult {0} set ", this._statisticMonitorResult);
                        return;
                    }
                    this._statisticMonitorResult.Supplier = this.GetSender();
                    var senderId = statisticMonitorResult.SupplierId;

                    var isWorking = WorkingSuppliers.IsSupplierWorkingInStatistic(senderId);
                    var isUpdating = WorkingSuppliers.IsSupplierStatisticUpdating(senderId);
                    // An updating statistic always shows spinners. The working flag is ignored
                    // when disableWorking is true, which the recognition-completed handler passes.
                    // For example, working and not updating with disableWorking true shows the
                    // charts.
                    if ((disableWorking == false && isWorking) || isUpdating)
                    {
                        this.ShowWaitCursor();
                    }
                    else
                    {
                        this.DisableWaitCursor();
                    }
                }

                if (string.IsNullOrEmpty(statisticMonitorResult.Comment))
                {
                    this.lblComment.Image = this._commentIconInactive;
                }
                else
                {
                    this.lblComment.Image = this._commentIconActive;
                }

                // Subscribing here rather than in the constructor means a control that is never
                // filled never listens. The flag prevents duplicate handlers on later refreshes.
                if (!this._eventsSetted)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionCompleted += this.eventManager_TrainingRecognitionCompleted;
                    eventManager.TrainingRecognitionStarted += this.eventManager_TrainingRecognitionStarted;
                    eventManager.StatisticRefreshNeeded += this.eventManager_StatisticRefreshNeeded;
                    eventManager.SupplierStatisticCompleted += this.eventManager_SupplierStatisticCompleted;
                    eventManager.SupplierStatisticRefreshNeeded += this.eventManager_SupplierStatisticRefreshNeeded;
                    this._eventsSetted = true;
                }

                var sender = statisticMonitorResult.Supplier;
                // Built against the session's current file container. When the container is null,
                // the view carries only number, client and address type.
                var statisticMonitorResultForTraining = this.CreateStatisticMonitorResultForTraining(statisticMonitorResult, TrainingSession.Instance.LearningFileContainer);
                this._statistic = statisticMonitorResultForTraining;
                // "N0" formats whole numbers with group separators of the current culture, for
                // example 12345 becomes "12,345" under en-US.
                var n = "N0";
                this.lblAmountExportedDocuments.Text = statisticMonitorResultForTraining.FileCountInHistory.ToString(n);
                var profile = WorkingObject.Instance.ChosenProfile;

                // Training count source, in order: the container's archive id count for an
                // overview control, FileCount for a Global result, otherwise
                // FileCountEarlyTraining, or a document-service count when that value is zero.
                if (this.IsOverViewControl && TrainingSession.Instance.LearningFileContainer != null)
                {
                    this.lblCountTrainingValue.Text = TrainingSession.Instance.LearningFileContainer.ArchiveIds.Count.ToString(n);
                }
                else if (statisticMonitorResult.AddressType == AddressType.Global)
                {
                    this.lblCountTrainingValue.Text = statisticMonitorResultForTraining.FileCount.ToString(n);
                }
                else
                {
                    // FileCountEarlyTraining is set to the container's file count only when the
                    // container holds files. A null or empty container, or a failure in the
                    // builder, leads to the database count below.
                    if (statisticMonitorResultForTraining.FileCountEarlyTraining == 0)
                    {
                        var documentService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDocumentService>();
                        // The profile setting decides whether already dark-processed documents
                        // count as training documents, with false when the setting is absent.
                        var loadProcessedDarkDocuments = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_LoadProcessedDarkDocuments, false);
                        var count = documentService.GetCountForTraining(statisticMonitorResultForTraining.Number,
                                                                        statisticMonitorResultForTraining.ClientId,
                                                                        onlyTrained: false,
                                                                        loadProcessedDarkDocuments);
                        this.lblCountTrainingValue.Text = count.ToString(n);
                    }
                    else
                    {
                        this.lblCountTrainingValue.Text = statisticMonitorResultForTraining.FileCountEarlyTraining.ToString(n);
                    }
                }

                this.lblSupplierNumber.Text = this.UpdateSenderNumberText(statisticMonitorResult, sender, profile);
                var senderName = statisticMonitorResult.Name;
                this.lblSupplierName.Text = senderName;
                this._toolTip.SetToolTip(this.lblSupplierName, senderName);

                // NaN becomes 0 so the chart receives a finite slice and 100 minus the value stays
                // finite. The value written back also feeds the tooltip text.
                if (double.IsNaN(statisticMonitorResultForTraining.DocumentFieldPercent) || statisticMonitorResultForTraining.DocumentFieldPercent.ToString() == "n. def.")
                {
                    statisticMonitorResultForTraining.DocumentFieldPercent = 0;
                }

                // The chart is rewritten only on the first run or when the percentage differs from
                // the cached one. Point 1 is the "trained" slice and point 0 the "notTrained"
                // slice from InitializeComponent, so 72.5 gives 72.5 trained and 27.5 untrained.
                if (this._informationQuota == null || !Equals(statisticMonitorResultForTraining.DocumentFieldPercent, this._informationQuota))
                {
                    this._informationQuota = statisticMonitorResultForTraining.DocumentFieldPercent;
                    this._informationQuotaNeg = 100 - this._informationQuota;
                    var productionSeries = this.chartProductionQuota.Series[0];
                    productionSeries.Points[1].Values = new double[] { this._informationQuota.Value };
                    productionSeries.Points[0].Values = new double[] { this._informationQuotaNeg.Value };
                    this.chartProductionQuota.RefreshData();
                    // Only for debug output. Rounding to two places with invariant culture turns
                    // 72.456 into "72.46%".
                    var quote = Math.Round(statisticMonitorResultForTraining.DocumentFieldPercent, 2).ToString(CultureInfo.InvariantCulture) + "%";
                    DebugCTTools.WriteLine4Debug("TrainingStatisticHeadlineControl: " + quote + " für Dokumentenfelder ");
                }

                // The rule-field value follows the same NaN-to-zero rule before it is compared
                // with its cached value.
                if (double.IsNaN(statisticMonitorResultForTraining.RuleFieldPercent) || statisticMonitorResultForTraining.RuleFieldPercent.ToString() == "n. def.")
                {
                    statisticMonitorResultForTraining.RuleFieldPercent = 0;
                }

                // Same change detection as the document-field chart, writing into the rule-field
                // chart and its own cached pair.
                if (this._knowledgeQuota == null || !Equals(statisticMonitorResultForTraining.RuleFieldPercent, this._knowledgeQuota))
                {
                    this._knowledgeQuota = statisticMonitorResultForTraining.RuleFieldPercent;
                    this._knowledgeQuotaNeg = 100 - this._knowledgeQuota;
                    var productionSeries = this.chartControlForKnowledge.Series[0];
                    productionSeries.Points[1].Values = new double[] { this._knowledgeQuota.Value };
                    productionSeries.Points[0].Values = new double[] { this._knowledgeQuotaNeg.Value };
                    this.chartControlForKnowledge.RefreshData();
                    var quote = Math.Round(statisticMonitorResultForTraining.RuleFieldPercent, 2).ToString(CultureInfo.InvariantCulture) + "%";
                    DebugCTTools.WriteLine4Debug("TrainingStatisticHeadlineControl: " + quote + " für Regelfelder ");
                }

                // The automatic-export percentage comes from the dark-processing ratio that
                // CreateStatisticMonitorResultForTraining may have recomputed from the container's
                // files.
                if (double.IsNaN(statisticMonitorResultForTraining.PercentOfDarkProcessing) || statisticMonitorResultForTraining.PercentOfDarkProcessing.ToString() == "n. def.")
                {
                    statisticMonitorResultForTraining.PercentOfDarkProcessing = 0;
                }

                // Same change detection again for the third chart, using the dark-processing cache
                // fields.
                if (this._percentOfDarkProcessing == null || !Equals(statisticMonitorResultForTraining.PercentOfDarkProcessing, this._percentOfDarkProcessing))
                {
                    this._percentOfDarkProcessing = statisticMonitorResultForTraining.PercentOfDarkProcessing;
                    this._percentOfDarkProcessingNeg = 100 - this._percentOfDarkProcessing;
                    var productionSeries = this.chartAeQuotaControl.Series[0];
                    productionSeries.Points[1].Values = new double[] { this._percentOfDarkProcessing.Value };
                    productionSeries.Points[0].Values = new double[] { this._percentOfDarkProcessingNeg.Value };
                    this.chartAeQuotaControl.RefreshData();
                    var quoteString = Math.Round(statisticMonitorResultForTraining.PercentOfDarkProcessing, 2).ToString(CultureInfo.InvariantCulture) + "%";
                    DebugCTTools.WriteLine4Debug("TrainingStatisticHeadlineControl: " + quoteString + " für automatischen Export ");
                }

                // A Global result hides the exported-count label and the document-field and
                // automatic-export charts. Only the rule-field chart stays visible.
                if (statisticMonitorResultForTraining.AddressType == AddressType.Global)
                {
                    this.lblAmountExportedDocuments.Visible = false;
                    this.chartProductionQuota.Visible = false;
                    this.chartAeQuotaControl.Visible = false;
                }

                // Run last so the tooltips see the percentages after NaN was replaced. It also
                // overwrites the name tooltip set a few lines above.
                this.SetTooltips(statisticMonitorResultForTraining);
            }
            finally
            {
                this._eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Builds the training view. It copies identity fields, asks IStatisticService to refresh
        /// quotas and counters for the container's archive ids and copies the returned values. Then
        /// it replaces the dark-processing percent, dark count, both file counts and the change
        /// time with figures from the container's files. Example: 8 files with 2 marked
        /// CanProcessDark give a factor of 0.08 and 2 / 0.08 = 25 percent.
        /// </summary>
        private IStatisticMonitorResult CreateStatisticMonitorResultForTraining(StatisticMonitorResult statisticMonitorResult, LearingFileContainer learingFileContainer)
        {
            // Writes a line of 80 '<' characters to the debug output as a visual separator.
            DebugCTTools.WriteLine4Debug("".PadRight(80, '<'), false);

            var resultForTraining = new StatisticMonitorResultInTraining();

            resultForTraining.Number = statisticMonitorResult.Number;
            resultForTraining.ClientId = statisticMonitorResult.ClientId;
            resultForTraining.AddressType = statisticMonitorResult.AddressType;
            try
            {
                // Without a container, the view holds only Number, ClientId and AddressType. Every
                // other field keeps what a new StatisticMonitorResultInTraining starts with.
                if (learingFileContainer == null)
                {
                    DebugCTTools.WriteLine4Debug("Initialize Training for " + resultForTraining.Number + " - waiting for FileContainer");
                    return resultForTraining;
                }

                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

                // Reassigns only the local parameter to the service's return value. The caller's
                // variable still refers to the object it passed in.
                statisticMonitorResult = statisticService.RefreshQuotaAndCounters(statisticMonitorResult, learingFileContainer.ArchiveIds, WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.CurrentSupplierInTraining);

                resultForTraining.FileCountInHistory = statisticMonitorResult.FileCountInHistory;
                resultForTraining.PercentOfDarkProcessing = statisticMonitorResult.PercentOfDarkProcessing;
                resultForTraining.DocumentFieldPercent = statisticMonitorResult.DocumentFieldPercent;
                resultForTraining.RuleFieldPercent = statisticMonitorResult.RuleFieldPercent;
                resultForTraining.FileCountEarlyTraining = statisticMonitorResult.FileCountEarlyTraining;
                resultForTraining.FileCount = statisticMonitorResult.FileCount;
                resultForTraining.FileCountNotExported = statisticMonitorResult.FileCountNotExported;
                resultForTraining.DocumentFieldValueCountRecognized = statisticMonitorResult.DocumentFieldValueCountRecognized;
                resultForTraining.DocumentFieldValueCountToRecognize = statisticMonitorResult.DocumentFieldValueCountToRecognize;
                resultForTraining.RuleFieldValueCountRecognized = statisticMonitorResult.RuleFieldValueCountRecognized;
                resultForTraining.RuleFieldValueCountToRecognize = statisticMonitorResult.RuleFieldValueCountToRecognize;
                resultForTraining.Comment = statisticMonitorResult.Comment;
                resultForTraining.AddressFreeFormPercent = statisticMonitorResult.AddressFreeFormPercent;
                resultForTraining.AddressTrainingPercent = statisticMonitorResult.AddressTrainingPercent;
                resultForTraining.CountDarkProcessing = statisticMonitorResult.CountDarkProcessing;
                resultForTraining.LastChangeOn = statisticMonitorResult.LastChangeOn;

                // Holds the container's file entries, whose CanProcessDark flags drive the
                // dark-processing figures below.
                var archiveIds = learingFileContainer.Files;
                var dokumentCount = archiveIds.Count;

                // With no files, the figures from the statistic service stay as copied and only a
                // debug line is written.
                if (dokumentCount > 0)
                {
                    DebugCTTools.WriteLine4Debug($"Initialize Training for {resultForTraining.Number} - with {dokumentCount} Documents");
                    // Files per percent point. Dividing the dark-ready count by it yields the
                    // percentage, and the enclosing check keeps the divisor above zero.
                    var factor = dokumentCount / 100.0;
                    var readyForDark = archiveIds.Count(x => x.CanProcessDark == true);
                    var percntDark = readyForDark / factor;
                    resultForTraining.PercentOfDarkProcessing = percntDark;
                    resultForTraining.CountDarkProcessing = readyForDark;
                    resultForTraining.FileCountEarlyTraining = dokumentCount;
                    resultForTraining.FileCount = dokumentCount;
                    // Stamped with the current time because these figures are computed locally
                    // rather than taken from the service.
                    resultForTraining.LastChangeOn = DateTime.Now;
                }
                else
                {
                    DebugCTTools.WriteLine4Debug("Initialize Training for " + resultForTraining.Number + " - Documents missing");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the partly filled view is still returned. Fields
                // copied before the exception keep their values.
                DebugCTTools.BreakIfDebuggerIsAttached();
                _log.Error(ex);
            } // when learning page is cleared (after navigation to completion ) the training is null

            return resultForTraining;
        }

        /// <summary>
        /// True when nothing is shown yet or the number differs, without touching _lastChanged. For
        /// the same number, it compares LastChangeOn with the stored time and then stores the new
        /// one. Example: stored 10:00 and incoming 10:05 returns true and stores 10:05; the same
        /// 10:05 again returns false.
        /// </summary>
        private bool UpdateControl(StatisticMonitorResult statisticMonitorResult)
        {
            if (this._statisticMonitorResult == null ||
                !this._statisticMonitorResult.Number.Equals(statisticMonitorResult.Number))
            {
                return true;
            }
            DebugCTTools.WriteLine4Debug($"{this.GetType()}.UpdateControl for {statisticMonitorResult.Number}!");
            // Handlers pass the shown object itself, so their redraw happens only if the service
            // refresh left a LastChangeOn later than the stored one.
            var refreshControl = statisticMonitorResult.LastChangeOn > this._lastChanged;

            DebugCTTools.WriteLine4Debug($"{this.GetType()}.UpdateControl for {statisticMonitorResult.Number} {refreshControl}={statisticMonitorResult.LastChangeOn}>{this._lastChanged} !");
            this._lastChanged = statisticMonitorResult.LastChangeOn;

            return refreshControl;
        }

        /// <summary>
        /// Runs on the raising thread. A disposed control removes this one subscription and
        /// returns. For a matching supplier id, it refreshes the statistic object synchronously and
        /// then queues a redraw onto the UI thread.
        /// </summary>
        private void eventManager_SupplierStatisticRefreshNeeded(object sender, valreza.Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.SupplierStatisticRefreshNeeded -= this.eventManager_SupplierStatisticRefreshNeeded;
                    return;
                }

                // Both supplier objects must exist before their ids are compared. Results without
                // a loaded supplier ignore this event.
                if (this._statisticMonitorResult.Supplier != null && e.Supplier != null)
                {
                    if (e.Supplier.Id == this._statisticMonitorResult.Supplier.Id)
                    {
                        var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                        statisticService.Refresh(this._statisticMonitorResult);
                        // The lambda reads the field when it runs, not when it is queued. The null
                        // check there covers a control disposed in between.
                        var myAction = new Action(() =>
                        {
                            if (this._statisticMonitorResult != null)
                            {
                                try
                                {
                                    this.InitializeOrRefresh(this._statisticMonitorResult);
                                }
                                catch (Exception exc)
                                {
                                    _log.Warn(exc);
                                }
                            }
                        });
                        // BeginInvoke posts the action to the thread that owns this control's
                        // handle and returns at once. Any exception it throws there goes to the
                        // warning log of the lambda.
                        this.BeginInvoke(myAction);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Only shows spinners for the matching supplier. No statistic is refreshed, because the
        /// recognition that was started has not produced new figures yet.
        /// </summary>
        private void eventManager_TrainingRecognitionStarted(object sender, valreza.Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionStarted -= this.eventManager_TrainingRecognitionStarted;
                    return;
                }

                // The event supplier is null-checked before the ids are compared, so a
                // supplier-less event is ignored.
                if (e.Supplier != null && this._statisticMonitorResult.Supplier != null && e.Supplier.Id == this._statisticMonitorResult.Supplier.Id)
                {
                    var myAction = new Action(() =>
                    {
                        if (this._statisticMonitorResult != null)
                        {
                            try
                            {
                                this.ShowWaitCursor();
                            }
                            catch (Exception exc)
                            {
                                _log.Warn(exc);
                            }
                        }
                    });
                    this.BeginInvoke(myAction);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Writes every tooltip from the given view. Percentages use two decimals, so the
        /// document-field chart reads like "title: 72.50 % (29/40 text)". The translated
        /// document-field text is formatted with FileCount for its placeholder, if it has one.
        /// </summary>
        private void SetTooltips(IStatisticMonitorResult statisticMonitorResult)
        {
            var tooltipQuota = this.TranslationService.Translate(TranslationKeys.Quote);
            var tooltipDocuments = this.TranslationService.Translate(TranslationKeys.Dokumente);

            var tooltipQuotaFreiform = this.TranslationService.Translate(TranslationKeys.Quote_Freiform);
            var tooltipQuotaTraining = this.TranslationService.Translate(TranslationKeys.Quote_Training);

            // The supplier-name tooltip shows the free-form and training address percentages only
            // when at least one is positive. Otherwise it is cleared, replacing the plain name
            // tooltip that InitializeOrRefresh set.
            if (statisticMonitorResult.AddressFreeFormPercent > 0d || statisticMonitorResult.AddressTrainingPercent > 0d)
            {
                var toolTipContent = string.Format(tooltipQuotaFreiform + ": {0:N} %" + Environment.NewLine + tooltipQuotaTraining + ": {1:N} %", this._statisticMonitorResult.AddressFreeFormPercent, this._statisticMonitorResult.AddressTrainingPercent);
                this._toolTip.SetToolTip(this.lblSupplierName, toolTipContent);
            }
            else
            {
                this._toolTip.SetToolTip(this.lblSupplierName, string.Empty);
            }

            var tooltipQuoteInfo = this.TranslationService.Translate(TranslationKeys.Exportierte_Gesamtmenge_des_Absender);
            this._toolTip.SetToolTip(this.lblAmountExportedDocuments, tooltipQuoteInfo);
            var tooltipCountinTraining = this.TranslationService.Translate(TranslationKeys.Aktuelle_Menge_im_Training);
            this._toolTip.SetToolTip(this.lblCountTrainingValue, tooltipCountinTraining);
            var tooltipDocumentFields = this.TranslationService.Translate(TranslationKeys.WerteAufXDokumentenErmittelt);
            tooltipDocumentFields = string.Format(tooltipDocumentFields, statisticMonitorResult.FileCount);
            var dfTitle = this.TranslationService.Translate(TranslationKeys.Ermittelte_Dokumentenfelder);
            var radTitle = this.TranslationService.Translate(TranslationKeys.Ermittelte_Regelfelder);
            var aeTitle = this.TranslationService.Translate(TranslationKeys.AutomatischerExport);
            this._toolTip.SetToolTip(this.chartProductionQuota, $"{dfTitle}: {statisticMonitorResult.DocumentFieldPercent:N2} % ({statisticMonitorResult.DocumentFieldValueCountRecognized}/{statisticMonitorResult.DocumentFieldValueCountToRecognize} {tooltipDocumentFields})");
            this._toolTip.SetToolTip(this.chartControlForKnowledge, $"{radTitle}: {statisticMonitorResult.RuleFieldPercent:N2} % ({statisticMonitorResult.RuleFieldValueCountRecognized}/{statisticMonitorResult.RuleFieldValueCountToRecognize} {tooltipDocumentFields})");
            // The automatic-export tooltip relates CountDarkProcessing to FileCount, the same pair
            // the 25-percent example in the builder produces as 2/8.
            this._toolTip.SetToolTip(this.chartAeQuotaControl, $"{aeTitle}: {statisticMonitorResult.PercentOfDarkProcessing:N2} % ({statisticMonitorResult.CountDarkProcessing}/{statisticMonitorResult.FileCount} {tooltipDocuments})");
            // The comment tooltip shows the raw comment text. A null or empty comment gives an
            // empty tooltip.
            this._toolTip.SetToolTip(this.lblComment, statisticMonitorResult.Comment);
        }

        /// <summary>
        /// Opens the comment dialog modally with the current comment. Only OK persists the new text
        /// through ISupplierStatisticService and copies it into the training view so the tooltips
        /// change without a rebuild. Cancel changes nothing.
        /// </summary>
        private void AddComment()
        {
            using (var addStatisticCommentForm = new frmChooseText())
            {
                addStatisticCommentForm.Value = this._statisticMonitorResult.Comment;
                var result = addStatisticCommentForm.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    this._statisticMonitorResult.Comment = addStatisticCommentForm.Value;

                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.UpdateMonitorResult(this._statisticMonitorResult);

                    this._statistic.Comment = this._statisticMonitorResult.Comment;
                    this.SetTooltips(this._statistic);
                }
            }
        }

        /// <summary>
        /// Returns the supplier for sender and sender-group results and throws
        /// NotSupportedException for any other address type. An attached supplier is returned as
        /// is. Otherwise it is looked up only for a positive SupplierId, and the lookup result,
        /// possibly null, is cached on the result.
        /// </summary>
        private Supplier GetSender()
        {
            if (this._statisticMonitorResult.AddressType != AddressType.SenderGroup && this._statisticMonitorResult.AddressType != AddressType.Sender)
            {
                throw new NotSupportedException(this._statisticMonitorResult.AddressType.ToString());
            }

            if (this._statisticMonitorResult.Supplier != null)
            {
                return this._statisticMonitorResult.Supplier;
            }

            var supplierService = this.ServiceFactory.Get<ISupplierService>();
            var supplier = _statisticMonitorResult.SupplierId > 0 ? supplierService.GetSupplier(_statisticMonitorResult.SupplierId, false) : null;
            this._statisticMonitorResult.Supplier = supplier;
            return supplier;
        }

        /// <summary>
        /// Same pattern as the supplier-refresh handler, but a disposed control returns without
        /// unsubscribing, and the queued redraw runs with disableWorking false.
        /// </summary>
        private void eventManager_StatisticRefreshNeeded(object sender, valreza.Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                    return;

                if (e.Supplier != null && this._statisticMonitorResult.Supplier != null && e.Supplier.Id == this._statisticMonitorResult.Supplier.Id)
                {
                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.Refresh(this._statisticMonitorResult);

                    var myAction = new Action(() =>
                    {
                        this.InitializeOrRefresh(this._statisticMonitorResult);
                    });
                    this.BeginInvoke(myAction);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// The queued redraw passes disableWorking true. After a finished recognition, only an
        /// updating statistic keeps the spinners, not a merely working one.
        /// </summary>
        private void eventManager_TrainingRecognitionCompleted(object sender, valreza.Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                    return;

                if (e.Supplier != null && this._statisticMonitorResult.Supplier != null && e.Supplier.Id == this._statisticMonitorResult.Supplier.Id)
                {
                    var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    statisticService.Refresh(this._statisticMonitorResult);
                    var myAction = new Action(() =>
                    {
                        this.InitializeOrRefresh(this._statisticMonitorResult, true);
                    });
                    this.BeginInvoke(myAction);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Refreshes and redraws only when the shown supplier matches. A missing SupplierId is
        /// logged as an error instead of queuing a redraw that would stop at the same check in
        /// InitializeOrRefresh. Every exception here ends in the warning log.
        /// </summary>
        private void eventManager_SupplierStatisticCompleted(object sender, valreza.Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                    return;

                if (this._statisticMonitorResult.Supplier != null)
                {
                    if (e.Supplier.Id == this._statisticMonitorResult.Supplier.Id)
                    {
                        var statisticService = this.ServiceFactory.Get<ISupplierStatisticService>();
                        statisticService.Refresh(this._statisticMonitorResult);
                        if (this._statisticMonitorResult.SupplierId > 0)
                        {
                            var myAction = new Action(() => this.InitializeOrRefresh(this._statisticMonitorResult));
                            this.BeginInvoke(myAction);
                        }
                        else
                        {
                            _log.ErrorFormat("No SupplierId for StatisticMonitorResult {0} set ", this._statisticMonitorResult);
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
        /// Removes all five event-manager handlers, which is harmless even if InitializeOrRefresh
        /// never subscribed them. It also disposes the tooltip. The designer components are
        /// disposed only on explicit disposal, and the base class finishes last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.TrainingRecognitionCompleted -= this.eventManager_TrainingRecognitionCompleted;
                eventManager.TrainingRecognitionStarted -= this.eventManager_TrainingRecognitionStarted;
                eventManager.StatisticRefreshNeeded -= this.eventManager_StatisticRefreshNeeded;
                eventManager.SupplierStatisticCompleted -= this.eventManager_SupplierStatisticCompleted;
                eventManager.SupplierStatisticRefreshNeeded -= this.eventManager_SupplierStatisticRefreshNeeded;


                if (this._toolTip != null)
                {
                    this._toolTip.Dispose();
                }
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Saves a possibly changed comment, then redraws. The redraw only takes place if
        /// UpdateControl finds a newer change time, otherwise the previous icon stays.
        /// </summary>
        private void lblComment_Click(object sender, EventArgs e)
        {
            this.AddComment();
            this.InitializeOrRefresh(this._statisticMonitorResult);
        }

        /// <summary>
        /// Builds the supplier-number tooltip lazily on the first hover per supplier and caches the
        /// id so later hovers reuse it. Other address types only record the id.
        /// </summary>
        private void lblSupplierNumber_MouseEnter(object sender, EventArgs e)
        {
            if (this._tooltipSupplierId <= 0)
            {
                this._tooltipSupplierId = _statisticMonitorResult.SupplierId;

                if (_statisticMonitorResult.AddressType == AddressType.Sender)
                {
                    var supplierTooltip = this.CreateSenderToolTip(this._statisticMonitorResult);
                    this._toolTip.SetToolTip(this.lblSupplierNumber, supplierTooltip);
                }
                else if (_statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    // The group helper also returns a display duration. AutoPopDelay belongs to
                    // the shared ToolTip, so it applies to every control using it afterwards.
                    var supplierTooltip = this.CreateSenderGroupToolTip(_statisticMonitorResult, out var toolTipDuration);
                    this._toolTip.SetToolTip(this.lblSupplierNumber, supplierTooltip);
                    this._toolTip.AutoPopDelay = toolTipDuration;
                }
            }
        }

        /// <summary>
        /// Lets the base class change the group name of the shown result, then shows the name
        /// stored on the result.
        /// </summary>
        private void lblSupplierName_Click(object sender, EventArgs e)
        {
            this.UpdateSenderGroupName(this._statisticMonitorResult);
            this.lblSupplierName.Text = this._statisticMonitorResult.Name;
        }

        /// <summary>
        /// Holds designer-created components. Dispose releases them only when called with disposing
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout: a 9-column, 3-row table with a 50-pixel header row and a 71-pixel value
        /// row. Columns 2 to 4 are zero-width and hold the exported-count and training-count cells.
        /// Each chart starts with a 75/25 placeholder split that InitializeOrRefresh overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel1 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint1 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { 75D }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint2 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { 25D }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView1 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel2 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView2 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel3 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint3 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { 75D }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint4 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { 25D }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView3 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel4 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView4 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel5 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.SeriesPoint seriesPoint5 = new DevExpress.XtraCharts.SeriesPoint("notTrained", new object[] { 75D }, 0);
            DevExpress.XtraCharts.SeriesPoint seriesPoint6 = new DevExpress.XtraCharts.SeriesPoint("trained", new object[] { 25D }, 2);
            DevExpress.XtraCharts.PieSeriesView pieSeriesView5 = new DevExpress.XtraCharts.PieSeriesView();
            DevExpress.XtraCharts.PieSeriesLabel pieSeriesLabel6 = new DevExpress.XtraCharts.PieSeriesLabel();
            DevExpress.XtraCharts.PieSeriesView pieSeriesView6 = new DevExpress.XtraCharts.PieSeriesView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblComment = new System.Windows.Forms.Label();
            this.pnlRecogntionQuota = new System.Windows.Forms.Panel();
            this.pcWaitcursorDfQuote = new System.Windows.Forms.PictureBox();
            this.chartProductionQuota = new DevExpress.XtraCharts.ChartControl();
            this.pnlAeQuota = new System.Windows.Forms.Panel();
            this.pcWaitcursorAeQuote = new System.Windows.Forms.PictureBox();
            this.chartAeQuotaControl = new DevExpress.XtraCharts.ChartControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblSupplierName = new System.Windows.Forms.Label();
            this.pnlKnowledgeQuote = new System.Windows.Forms.Panel();
            this.pcWaitcursorRfQuote = new System.Windows.Forms.PictureBox();
            this.chartControlForKnowledge = new DevExpress.XtraCharts.ChartControl();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblQuotaOfAutomaticExport = new System.Windows.Forms.Label();
            this.lblCountTrainingValue = new System.Windows.Forms.Label();
            this.lblAmountExportedDocuments = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblQuotaOfDocumentfields = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblCountTraining = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblCountAll = new System.Windows.Forms.Label();
            this.lblSupplierNumber = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblSenderName = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSenderNumber = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.lblQuotaOfRulefields = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlRecogntionQuota.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDfQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).BeginInit();
            this.pnlAeQuota.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorAeQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartAeQuotaControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlKnowledgeQuote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorRfQuote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControlForKnowledge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView6)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 9;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblComment, 8, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlRecogntionQuota, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlAeQuota, 7, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblSupplierName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlKnowledgeQuote, 6, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCountTrainingValue, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAmountExportedDocuments, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel5, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel4, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSupplierNumber, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(960, 124);
            this.tableLayoutPanel1.TabIndex = 23;
            // 
            // lblComment
            // 
            this.lblComment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblComment.Location = new System.Drawing.Point(923, 50);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(34, 71);
            this.lblComment.TabIndex = 57;
            this.lblComment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblComment.Click += new System.EventHandler(this.lblComment_Click);
            // 
            // pnlRecogntionQuota
            // 
            this.pnlRecogntionQuota.Controls.Add(this.pcWaitcursorDfQuote);
            this.pnlRecogntionQuota.Controls.Add(this.chartProductionQuota);
            this.pnlRecogntionQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRecogntionQuota.Location = new System.Drawing.Point(458, 53);
            this.pnlRecogntionQuota.Name = "pnlRecogntionQuota";
            this.pnlRecogntionQuota.Size = new System.Drawing.Size(149, 65);
            this.pnlRecogntionQuota.TabIndex = 28;
            // 
            // pcWaitcursorDfQuote
            // 
            this.pcWaitcursorDfQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorDfQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorDfQuote.InitialImage = null;
            this.pcWaitcursorDfQuote.Location = new System.Drawing.Point(56, 14);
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
            this.chartProductionQuota.Location = new System.Drawing.Point(47, 4);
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
            // pnlAeQuota
            // 
            this.pnlAeQuota.Controls.Add(this.pcWaitcursorAeQuote);
            this.pnlAeQuota.Controls.Add(this.chartAeQuotaControl);
            this.pnlAeQuota.Controls.Add(this.pictureBox1);
            this.pnlAeQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAeQuota.Location = new System.Drawing.Point(768, 53);
            this.pnlAeQuota.Name = "pnlAeQuota";
            this.pnlAeQuota.Size = new System.Drawing.Size(149, 65);
            this.pnlAeQuota.TabIndex = 30;
            // 
            // pcWaitcursorAeQuote
            // 
            this.pcWaitcursorAeQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorAeQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorAeQuote.InitialImage = null;
            this.pcWaitcursorAeQuote.Location = new System.Drawing.Point(56, 14);
            this.pcWaitcursorAeQuote.Name = "pcWaitcursorAeQuote";
            this.pcWaitcursorAeQuote.Size = new System.Drawing.Size(36, 36);
            this.pcWaitcursorAeQuote.TabIndex = 59;
            this.pcWaitcursorAeQuote.TabStop = false;
            this.pcWaitcursorAeQuote.Visible = false;
            // 
            // chartAeQuotaControl
            // 
            this.chartAeQuotaControl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chartAeQuotaControl.BackColor = System.Drawing.Color.Transparent;
            this.chartAeQuotaControl.BorderOptions.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartAeQuotaControl.DataBindings = null;
            this.chartAeQuotaControl.Legend.Name = "Default Legend";
            this.chartAeQuotaControl.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartAeQuotaControl.Location = new System.Drawing.Point(47, 4);
            this.chartAeQuotaControl.Name = "chartAeQuotaControl";
            this.chartAeQuotaControl.PaletteName = "Palette 1";
            this.chartAeQuotaControl.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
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
            this.chartAeQuotaControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
                series2};
            pieSeriesLabel4.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            this.chartAeQuotaControl.SeriesTemplate.Label = pieSeriesLabel4;
            this.chartAeQuotaControl.SeriesTemplate.View = pieSeriesView4;
            this.chartAeQuotaControl.Size = new System.Drawing.Size(54, 56);
            this.chartAeQuotaControl.TabIndex = 59;
            this.chartAeQuotaControl.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox1.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(56, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(36, 36);
            this.pictureBox1.TabIndex = 60;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // lblSupplierName
            // 
            this.lblSupplierName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSupplierName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSupplierName.Location = new System.Drawing.Point(123, 50);
            this.lblSupplierName.Name = "lblSupplierName";
            this.lblSupplierName.Padding = new System.Windows.Forms.Padding(1);
            this.lblSupplierName.Size = new System.Drawing.Size(329, 71);
            this.lblSupplierName.TabIndex = 3;
            this.lblSupplierName.Text = "<NAME>";
            this.lblSupplierName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlKnowledgeQuote
            // 
            this.pnlKnowledgeQuote.Controls.Add(this.pcWaitcursorRfQuote);
            this.pnlKnowledgeQuote.Controls.Add(this.chartControlForKnowledge);
            this.pnlKnowledgeQuote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlKnowledgeQuote.Location = new System.Drawing.Point(613, 53);
            this.pnlKnowledgeQuote.Name = "pnlKnowledgeQuote";
            this.pnlKnowledgeQuote.Size = new System.Drawing.Size(149, 65);
            this.pnlKnowledgeQuote.TabIndex = 58;
            // 
            // pcWaitcursorRfQuote
            // 
            this.pcWaitcursorRfQuote.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcWaitcursorRfQuote.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursorRfQuote.InitialImage = null;
            this.pcWaitcursorRfQuote.Location = new System.Drawing.Point(56, 14);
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
            this.chartControlForKnowledge.Location = new System.Drawing.Point(47, 4);
            this.chartControlForKnowledge.Name = "chartControlForKnowledge";
            this.chartControlForKnowledge.PaletteName = "Palette 1";
            this.chartControlForKnowledge.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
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
            this.chartControlForKnowledge.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
                series3};
            pieSeriesLabel6.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            this.chartControlForKnowledge.SeriesTemplate.Label = pieSeriesLabel6;
            this.chartControlForKnowledge.SeriesTemplate.View = pieSeriesView6;
            this.chartControlForKnowledge.Size = new System.Drawing.Size(54, 56);
            this.chartControlForKnowledge.TabIndex = 59;
            this.chartControlForKnowledge.TabStop = false;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.lblQuotaOfAutomaticExport);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(768, 3);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(149, 44);
            this.panel6.TabIndex = 24;
            // 
            // lblQuotaOfAutomaticExport
            // 
            this.lblQuotaOfAutomaticExport.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfAutomaticExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfAutomaticExport.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfAutomaticExport.Location = new System.Drawing.Point(0, 0);
            this.lblQuotaOfAutomaticExport.Name = "lblQuotaOfAutomaticExport";
            this.lblQuotaOfAutomaticExport.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfAutomaticExport.Size = new System.Drawing.Size(149, 44);
            this.lblQuotaOfAutomaticExport.TabIndex = 0;
            this.lblQuotaOfAutomaticExport.Text = "Quote \r\nautomatischer Export";
            this.lblQuotaOfAutomaticExport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCountTrainingValue
            // 
            this.lblCountTrainingValue.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F);
            this.lblCountTrainingValue.Location = new System.Drawing.Point(458, 50);
            this.lblCountTrainingValue.Name = "lblCountTrainingValue";
            this.lblCountTrainingValue.Padding = new System.Windows.Forms.Padding(0, 0, 14, 0);
            this.lblCountTrainingValue.Size = new System.Drawing.Size(1, 71);
            this.lblCountTrainingValue.TabIndex = 29;
            this.lblCountTrainingValue.Text = "0";
            this.lblCountTrainingValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAmountExportedDocuments
            // 
            this.lblAmountExportedDocuments.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAmountExportedDocuments.Location = new System.Drawing.Point(458, 50);
            this.lblAmountExportedDocuments.Margin = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.lblAmountExportedDocuments.Name = "lblAmountExportedDocuments";
            this.lblAmountExportedDocuments.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.lblAmountExportedDocuments.Size = new System.Drawing.Size(1, 71);
            this.lblAmountExportedDocuments.TabIndex = 8;
            this.lblAmountExportedDocuments.Text = "0";
            this.lblAmountExportedDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblQuotaOfDocumentfields);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(458, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(149, 44);
            this.panel5.TabIndex = 24;
            // 
            // lblQuotaOfDocumentfields
            // 
            this.lblQuotaOfDocumentfields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfDocumentfields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfDocumentfields.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfDocumentfields.Location = new System.Drawing.Point(0, 0);
            this.lblQuotaOfDocumentfields.Name = "lblQuotaOfDocumentfields";
            this.lblQuotaOfDocumentfields.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfDocumentfields.Size = new System.Drawing.Size(149, 44);
            this.lblQuotaOfDocumentfields.TabIndex = 0;
            this.lblQuotaOfDocumentfields.Text = "Quote Dokumentenfelder";
            this.lblQuotaOfDocumentfields.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblCountTraining);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(458, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1, 44);
            this.panel4.TabIndex = 24;
            // 
            // lblCountTraining
            // 
            this.lblCountTraining.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCountTraining.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountTraining.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountTraining.Location = new System.Drawing.Point(0, 0);
            this.lblCountTraining.Name = "lblCountTraining";
            this.lblCountTraining.Padding = new System.Windows.Forms.Padding(1);
            this.lblCountTraining.Size = new System.Drawing.Size(1, 44);
            this.lblCountTraining.TabIndex = 0;
            this.lblCountTraining.Text = "Für Training verfügbar";
            this.lblCountTraining.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblCountAll);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(458, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1, 44);
            this.panel3.TabIndex = 24;
            // 
            // lblCountAll
            // 
            this.lblCountAll.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCountAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountAll.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountAll.Location = new System.Drawing.Point(0, 0);
            this.lblCountAll.Name = "lblCountAll";
            this.lblCountAll.Padding = new System.Windows.Forms.Padding(1);
            this.lblCountAll.Size = new System.Drawing.Size(1, 44);
            this.lblCountAll.TabIndex = 0;
            this.lblCountAll.Text = "Erfolgreich verarbeitet";
            this.lblCountAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSupplierNumber
            // 
            this.lblSupplierNumber.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSupplierNumber.Location = new System.Drawing.Point(3, 50);
            this.lblSupplierNumber.Name = "lblSupplierNumber";
            this.lblSupplierNumber.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.lblSupplierNumber.Size = new System.Drawing.Size(94, 71);
            this.lblSupplierNumber.TabIndex = 2;
            this.lblSupplierNumber.Text = "000000000";
            this.lblSupplierNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSupplierNumber.MouseEnter += new System.EventHandler(this.lblSupplierNumber_MouseEnter);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblSenderName);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(123, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(329, 44);
            this.panel2.TabIndex = 24;
            // 
            // lblSenderName
            // 
            this.lblSenderName.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSenderName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSenderName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSenderName.Location = new System.Drawing.Point(0, 0);
            this.lblSenderName.Name = "lblSenderName";
            this.lblSenderName.Padding = new System.Windows.Forms.Padding(1);
            this.lblSenderName.Size = new System.Drawing.Size(329, 44);
            this.lblSenderName.TabIndex = 0;
            this.lblSenderName.Text = "Absender";
            this.lblSenderName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSenderNumber);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(114, 44);
            this.panel1.TabIndex = 24;
            // 
            // lblSenderNumber
            // 
            this.lblSenderNumber.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSenderNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSenderNumber.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSenderNumber.Location = new System.Drawing.Point(0, 0);
            this.lblSenderNumber.Name = "lblSenderNumber";
            this.lblSenderNumber.Padding = new System.Windows.Forms.Padding(1);
            this.lblSenderNumber.Size = new System.Drawing.Size(114, 44);
            this.lblSenderNumber.TabIndex = 0;
            this.lblSenderNumber.Text = "#";
            this.lblSenderNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.lblQuotaOfRulefields);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(613, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(149, 44);
            this.panel7.TabIndex = 26;
            // 
            // lblQuotaOfRulefields
            // 
            this.lblQuotaOfRulefields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfRulefields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfRulefields.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfRulefields.Location = new System.Drawing.Point(0, 0);
            this.lblQuotaOfRulefields.Name = "lblQuotaOfRulefields";
            this.lblQuotaOfRulefields.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfRulefields.Size = new System.Drawing.Size(149, 44);
            this.lblQuotaOfRulefields.TabIndex = 1;
            this.lblQuotaOfRulefields.Text = "Quote Regelfelder";
            this.lblQuotaOfRulefields.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TrainingStatisticHeadlineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TrainingStatisticHeadlineControl";
            this.Size = new System.Drawing.Size(960, 131);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlRecogntionQuota.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorDfQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).EndInit();
            this.pnlAeQuota.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorAeQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartAeQuotaControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlKnowledgeQuote.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursorRfQuote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControlForKnowledge)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label lblQuotaOfAutomaticExport;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label lblQuotaOfDocumentfields;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblCountTraining;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblCountAll;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblSenderName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblSenderNumber;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label lblQuotaOfRulefields;
        private System.Windows.Forms.Label lblSupplierName;
        private System.Windows.Forms.Panel pnlRecogntionQuota;
        /// <summary>
        /// The spinner and chart in each quota panel share one cell, and ShowWaitCursor and
        /// DisableWaitCursor make only one of the pair visible at a time.
        /// </summary>
        private System.Windows.Forms.PictureBox pcWaitcursorDfQuote;
        private DevExpress.XtraCharts.ChartControl chartProductionQuota;
        /// <summary>
        /// Shows the active or inactive comment icon, and a click opens the comment dialog.
        /// </summary>
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.Label lblAmountExportedDocuments;
        /// <summary>
        /// Filled by UpdateSenderNumberText; hovering builds its supplier or group tooltip.
        /// </summary>
        private System.Windows.Forms.Label lblSupplierNumber;
        /// <summary>
        /// Shows the training document count chosen by InitializeOrRefresh in N0 format.
        /// </summary>
        private System.Windows.Forms.Label lblCountTrainingValue;
        private System.Windows.Forms.Panel pnlAeQuota;
        private System.Windows.Forms.PictureBox pcWaitcursorAeQuote;
        private DevExpress.XtraCharts.ChartControl chartAeQuotaControl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel pnlKnowledgeQuote;
        private System.Windows.Forms.PictureBox pcWaitcursorRfQuote;
        /// <summary>
        /// The rule-field chart, the only chart a Global result keeps visible.
        /// </summary>
        private DevExpress.XtraCharts.ChartControl chartControlForKnowledge;
    }
}
