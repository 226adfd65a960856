/*
 * Shows one row of a training statistic list for a sender, a sender group or a training folder
 * (AddressType Doctype): number, name, history count, training count, percent, a two-slice pie of
 * the recognition percent, a warning mark, a comment icon, and the train and delete actions.
 * Initialize is the central entry point: it fills every label from a StatisticMonitorResult, skips
 * the work when UpdateControl finds nothing newer, and subscribes once to five event manager
 * events. Those handlers refresh the stored result through ISupplierStatisticService and use
 * BeginInvoke to queue a new Initialize or ShowWaitCursor on the control's thread. While
 * Initialize runs, _eventController is switched off so that setting the checkbox does not run its
 * CheckedChanged handler. Dispose removes the subscriptions and disposes the tooltips.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Ninject;

using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.DocumentMonitor.Forms;
using valreza.Completion.DocumentMonitor.Support;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Statistic Monitor ListViewItem
    /// </summary>
    public partial class TrainedSupplierControl : ControlBaseWithServices
    {
        #region Private Fields

        /// <summary>
        /// One logger shared by all instances; the event handlers log and swallow their exceptions
        /// through it, so failures there appear only in the log.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainedSupplierControl));

        /// <summary>
        /// Design-time defaults only: the constructor replaces both colors with the layout
        /// container's training colors whenever it is not running in the designer or under Visual
        /// Studio.
        /// </summary>
        readonly Color _foreColor4WrongText = Color.Red;
        readonly Color _foreColor4GoodText = Color.Green;

        /// <summary>
        /// Color of the pie slice for the share that was not recognized; written into palette entry
        /// 0 in the constructor.
        /// </summary>
        readonly Color _color4NotRecognizedTrainingStatistik = Color.Silver;
        /// <summary>
        /// Set after the first Initialize that gets as far as subscribing, so the five event
        /// manager handlers are attached only once per instance no matter how often Initialize
        /// runs.
        /// </summary>
        bool _eventsSetted = false;

        /// <summary>
        /// The result currently shown. Initialize replaces it, the event handlers read it, and it
        /// is set to null when the control is disposed.
        /// </summary>
        private StatisticMonitorResult _statisticMonitorResult;
        /// <summary>
        /// Each of these tooltips is created on first use, in SetTooltips or ShowWaitCursor, and
        /// most of them are disposed in Dispose.
        /// </summary>
        private System.Windows.Forms.ToolTip tpSupplierQuotas;
        private System.Windows.Forms.ToolTip tpCountAll;
        private System.Windows.Forms.ToolTip tpCountTraining;
        private System.Windows.Forms.ToolTip tpComment;
        private System.Windows.Forms.ToolTip tpWaitCursor;
        private System.Windows.Forms.ToolTip tpSupplierWarning;
        private System.Windows.Forms.ToolTip tpDisableWarning;
        private System.Windows.Forms.ToolTip tpDeleteTrainedSenderRules;

        /// <summary>
        /// Comment icons taken from the layout container at runtime; in design mode they stay null.
        /// </summary>
        private Bitmap _commentIconActive;
        private Bitmap _commentIconInactive;
        /// <summary>
        /// Bound to this control in the constructor; Initialize switches it off for its whole run
        /// and chkIgnoreStat_CheckedChanged reads AreEventsEnabled to tell a change made by code
        /// from a click by the user.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// Last recognition percent written into the chart, and its complement to 100. Both stay
        /// null until the first Initialize, which forces the first chart update. Example: 73.5
        /// gives a complement of 26.5.
        /// </summary>
        double? _prodQuota = null;
        double? _prodQuotaNeg = null;
        bool _isProdQuotaInitialized = false;

        /// <summary>
        /// Snapshot used by UpdateControl to decide whether a result with the same Number needs a
        /// redraw; lastChanged starts at DateTime.MinValue.
        /// </summary>
        DateTime lastChanged;
        double _recogntionPercent;
        double _percentOfSender;
        /// <summary>
        /// Hint String used to translate Message in TrainedSupplierControlhandle
        /// </summary>
        string _captionHint;

        /// <summary>
        /// Any value of 0 or less means lblSupplierNumber_MouseEnter must rebuild the number
        /// tooltip; Initialize sets -1 when a result with a different SupplierId arrives.
        /// </summary>
        int _tooltipSupplierId = -1;          // Merken, Supplier-Id für den Tooltip gesetzt wurde...

        /// <summary>
        /// Created in the first Initialize and shared by the name label and the number label, so an
        /// AutoPopDelay set for one of them applies to both.
        /// </summary>
        private ToolTip _toolTip { get; set; }

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// InitializeComponent builds the designer layout first, because every runtime step after
        /// it writes to those controls. The event controller is created even in design mode, so
        /// Initialize can always disable and enable events.
        /// </summary>
        public TrainedSupplierControl()
        {
            InitializeComponent();
            _eventController = new EventController(this);

            // Translation, layout colors, icons and the Disposed hook are runtime only and are
            // skipped in the designer and when DebugTools reports Visual Studio.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();

                _foreColor4WrongText = LayoutContainer.CurrentLayoutContainer.Training_Red;
                _foreColor4GoodText = LayoutContainer.CurrentLayoutContainer.Training_Green;

                _color4NotRecognizedTrainingStatistik = LayoutContainer.CurrentLayoutContainer.Training_Gray;
                // Entry 0 of the chart palette gets the gray of the share that was not recognized
                // and entry 1 gets the good color, replacing the designer's silver and green.
                var palette = chartProductionQuota.PaletteRepository[chartProductionQuota.PaletteName];
                var pe1 = palette[0];
                pe1.Color = _color4NotRecognizedTrainingStatistik;
                pe1.Color2 = _color4NotRecognizedTrainingStatistik;
                var pe2 = palette[1];
                pe2.Color = _foreColor4GoodText;
                pe2.Color2 = _foreColor4GoodText;
                lblWarning.ForeColor = _foreColor4WrongText;
                lblPercentSupplier.ForeColor = _foreColor4WrongText;
                var layoutContainer = LayoutContainer.CurrentLayoutContainer;

                // Falls back to the icon embedded in the resources when the layout container
                // provides no delete icon.
                if (layoutContainer.DeleteIcon != null)
                {
                    btnRemoveTrainedRulesForSender.BackgroundImage = (Image)layoutContainer.DeleteIcon;
                }
                else
                {
                    btnRemoveTrainedRulesForSender.BackgroundImage = Properties.Resources.ico_del;
                }
                _commentIconActive=layoutContainer.CommentIconActive;
                _commentIconInactive = layoutContainer.CommentIconInactive;

                // Hooked only at runtime, so only then is the stored result released on dispose.
                this.Disposed += TrainedSupplierControl_Disposed;
            }

        }

        /// <summary>
        /// Releases the result, so a handler that runs after disposal finds no stale data to draw.
        /// </summary>
        void TrainedSupplierControl_Disposed(object sender, EventArgs e)
        {
            _statisticMonitorResult = null;
        }

        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// When true the ignore checkbox is hidden and, if a training session holds a learning file
        /// container, the training count is the number of archive ids in that container.
        /// </summary>
        public bool IsOverViewControl { get; set; }

        public EventHandler btnFilter_Click { get; set; }

        /// <summary>
        /// Hidden from designer serialization. The setter only stores the value; the labels change
        /// only when Initialize is called.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StatisticMonitorResult StatisticMonitorResult
        {
            get { return _statisticMonitorResult; }
            set
            {
                _statisticMonitorResult = value;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Replaces the chart, training count and percent with the spinner and builds a tooltip
        /// saying why the row is busy. It needs _statisticMonitorResult to be set, since it reads
        /// it without a check. When the result has neither a supplier nor a positive id, the
        /// spinner gets an empty tooltip.
        /// </summary>
        public void ShowWaitCursor()
        {
            pcWaitcursor.Visible = true;
            chartProductionQuota.Visible = false;
            lblCountTraining.Visible = false;
            lblPercentSupplier.Visible = false;
            string tt1 = "";
            string tt2 = "";
            string tttotal = "";

            if (_statisticMonitorResult.Supplier == null && _statisticMonitorResult.SupplierId < 1)
            {
                if (tpWaitCursor == null)
                {
                    tpWaitCursor = CreateWaitCursor();
                }
                tpWaitCursor.SetToolTip(pcWaitcursor, tttotal);
            }
            else
            {
                // Reloads the supplier by id through the kernel, overwriting any Supplier already
                // on the result. If the service finds none, the method returns with the spinner
                // already visible but without a tooltip.
                var svc = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                //supplier is not the same of the statistic result, get it
                _statisticMonitorResult.Supplier = svc.GetSupplier(_statisticMonitorResult.SupplierId);
                if (_statisticMonitorResult.Supplier == null)
                {
                    return;
                }
                // The tooltip joins up to two lines: the recognition text first, then the
                // statistic text after a line break. Example: a supplier busy in both shows two
                // lines; one busy only in the statistic shows just the second line.
                if (LearningMonitorControls.WorkingSuppliers.IsSupplierWorkingInRecognition(_statisticMonitorResult.Supplier.Id))
                {
                    tt1 = TranslationService.Translate(TranslationKeys.Absender_Dokumente_in_Erkennung);
                    tttotal = tt1;
                }
                if (LearningMonitorControls.WorkingSuppliers.IsSupplierWorkingInStatistic(_statisticMonitorResult.Supplier.Id))
                {
                    tt2 = TranslationService.Translate(TranslationKeys.Absender_Training_aktualisiert);
                    if (!string.IsNullOrEmpty(tttotal)) tttotal += Environment.NewLine;
                    tttotal += tt2;
                }
                if (tpWaitCursor == null)
                {
                    tpWaitCursor = CreateWaitCursor();
                }
                tpWaitCursor.SetToolTip(pcWaitcursor, tttotal);
                // RemoveAll clears the threshold warning text, so hovering the warning mark shows
                // the busy text from tpWaitCursor; SetTooltips writes the warning text back on the
                // next full Initialize.
                if (tpSupplierWarning != null)
                {
                    tpSupplierWarning.RemoveAll();
                }
                tpWaitCursor.SetToolTip(lblWarning, tttotal);
            }
        }

        /// <summary>
        /// Builds the tooltip used for the spinner, with the same 30 ms delays and 10 second
        /// display time as the tooltips built in SetTooltips.
        /// </summary>
        private static ToolTip CreateWaitCursor()
        {
            return new ToolTip
            {
                Active = true,
                AutomaticDelay = 30,
                AutoPopDelay = 10 * 1000, //10 Seconds, default 5 Sec
                InitialDelay = 30,
                ReshowDelay = 200,
                ShowAlways = true
            };
        }

        /// <summary>
        /// Undoes ShowWaitCursor: spinner hidden, chart, training count and percent shown again.
        /// Tooltips are not touched.
        /// </summary>
        public void DisableWaitCursor()
        {
            pcWaitcursor.Visible = false;
            chartProductionQuota.Visible = true;
            lblCountTraining.Visible = true;
            lblPercentSupplier.Visible = true;
        }

        /// <summary>
        /// Switches only from one consistent state to the other; if the spinner and the chart are
        /// both visible or both hidden, neither branch runs. The Refresh calls repaint the spinner,
        /// chart, panel and the whole control at once instead of waiting for the next paint.
        /// </summary>
        public void ToogleStatsGraphSpinner()
        {
            if (!pcWaitcursor.Visible && chartProductionQuota.Visible)
            {
                //zeige Spinner
                ShowWaitCursor();
            }
            else if (pcWaitcursor.Visible && !chartProductionQuota.Visible)
            {
                //zeige Statistik
                DisableWaitCursor();
            }
            pcWaitcursor.Refresh();
            chartProductionQuota.Refresh();
            pnlRecogntionQuota.Refresh();
            Refresh();
        }

        #endregion Public Methods

        /// <summary>
        /// Fills the row from the result. The steps run in this order: reject null, invalidate the
        /// number tooltip when the supplier changed, create the shared tooltip, ask UpdateControl
        /// whether anything is newer, then with events off store the result, decide spinner or
        /// chart, pick the comment icon, subscribe once, and set labels, chart and tooltips. The
        /// finally block turns events back on even when a step returns early.
        /// </summary>
        public void Initialize(StatisticMonitorResult statisticMonitorResult, bool disableWorking = false)
        {
            if (statisticMonitorResult == null)
            {
                throw new ArgumentNullException("statisticMonitorResult");
            }
            // Falls das ToolTip für die falsche Supplier-Id gesetzt ist, merken, dass der Wert "ungültig" ist
            if (_tooltipSupplierId != statisticMonitorResult.SupplierId)
                _tooltipSupplierId = -1;

            if (_toolTip == null)
            {
                _toolTip = new ToolTip();
                _toolTip.Popup += _toolTip_Popup;
            }
            // Returns before the try when UpdateControl reports nothing newer, so the stored
            // result, the labels and the chart all stay as they are.
            if (!UpdateControl(statisticMonitorResult))
            {
                return;
            }
            try
            {
                _eventController.DisableEvents();
                
                _statisticMonitorResult = statisticMonitorResult;

                // Sender and sender group rows need a positive SupplierId. Without one the method
                // logs and returns, leaving the other labels unchanged; events are still turned
                // back on in the finally block.
                if (_statisticMonitorResult.AddressType == AddressType.Sender || _statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    if (statisticMonitorResult.SupplierId <= 0)
                    {
                        _log.ErrorFormat("No SupplierId for StatisticMonitorResult {0} set ",_statisticMonitorResult);
                        return;
                    }
                    // GetSender returns the Supplier already cached on the result or loads it by
                    // id, so later steps can read conflict flags and numbers from it.
                    _statisticMonitorResult.Supplier = GetSender();
                    var supplierId = statisticMonitorResult.SupplierId;
                    bool isSupplierWorking = LearningMonitorControls.WorkingSuppliers.IsSupplierWorking(supplierId);
                    bool isSupplierUpdateing = LearningMonitorControls.WorkingSuppliers.IsSupplierStatisticUpdating(supplierId);
                    // The & operator binds tighter than |, so this reads (!disableWorking &&
                    // working) || updating. Example: disableWorking true, working true, updating
                    // false gives false and the chart is shown; a statistic that is still updating
                    // shows the spinner whatever disableWorking says.
                    if (!disableWorking & isSupplierWorking | isSupplierUpdateing)
                    {
                        ShowWaitCursor();
                    }
                    else
                    {
                        DisableWaitCursor();
                    }
                }

                // An empty or null comment shows the inactive icon; any text shows the active one.
                if (string.IsNullOrEmpty(statisticMonitorResult.Comment))
                {
                    lblComment.Image = _commentIconInactive;
                }
                else
                {
                    lblComment.Image = _commentIconActive;
                }

                // The handlers are attached to the shared event manager once; Dispose detaches all
                // five.
                if (!_eventsSetted)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionCompleted += eventManager_TrainingRecognitionCompleted;
                    eventManager.TrainingRecognitionStarted += eventManager_TrainingRecognitionStarted;
                    eventManager.StatisticRefreshNeeded += eventManager_StatisticRefreshNeeded;
                    eventManager.SupplierStatisticCompleted += eventManager_SupplierStatisticCompleted;
                    eventManager.SupplierStatisticRefreshNeeded += eventManager_SupplierStatisticRefreshNeeded;
                    _eventsSetted = true;
                }

                // The warning mark is shown only when there is threshold warning text and the
                // supplier's warning is not set to be ignored.
                lblWarning.Visible = !string.IsNullOrEmpty(statisticMonitorResult.TresholdWarning)
                                     && !statisticMonitorResult.IgnoreSupplierWarning;
                                     
                // Overview rows never show the ignore checkbox; further down, Doctype rows hide it
                // as well.
                if (IsOverViewControl)
                    chkIgnoreStatistic.Visible = false;
                else
                    chkIgnoreStatistic.Visible = true;
                    
                // Rounded to two decimals with the invariant culture, so the separator is always a
                // dot: 87.456 becomes "87.46 %".
                lblPercentSupplier.Text = Math.Round(statisticMonitorResult.PercentOfSender, 2).ToString(CultureInfo.InvariantCulture)+ " %";
                
                var supplier = statisticMonitorResult.Supplier;
                // The percent turns red only when a loaded supplier reports a conflict; otherwise,
                // including when there is no supplier, it gets the good color.
                var hasSupplierConflict = supplier != null && supplier.HasSupplierConflict;
                ColorLabel(lblPercentSupplier, hasSupplierConflict);

                // N0 prints whole numbers with the current culture's group separator, for example
                // 12345 as "12,345" under en-US.
                var numberFormat = "N0";
                lblCountAll.Text = statisticMonitorResult.FileCountInHistory.ToString(numberFormat);
                Profile currentProfile = WorkingObject.Instance.ChosenProfile;
                // The training count comes from the first matching source: the session's archive
                // ids for an overview row, the result's FileCount for a Doctype row, otherwise
                // FileCountEarlyTraining.
                if (IsOverViewControl && TrainingSession.Instance.LearningFileContainer != null)
                    lblCountTraining.Text = TrainingSession.Instance.LearningFileContainer.ArchiveIds.Count.ToString(numberFormat);
                else if (statisticMonitorResult.AddressType == AddressType.Doctype)
                    lblCountTraining.Text = statisticMonitorResult.FileCount.ToString(numberFormat);
                else
                {
                    // A FileCountEarlyTraining of 0 makes the row ask the document service for a
                    // count, passing the profile setting that decides whether processed dark
                    // documents are loaded.
                    if ( statisticMonitorResult.FileCountEarlyTraining == 0 )
                    {
                        var fileService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                        int countDokumentsForTraining = 0;
                        var loadProcessedDarkDocuments = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.Training_LoadProcessedDarkDocuments, false);
                        countDokumentsForTraining = fileService
                            .GetCountForTraining(statisticMonitorResult.Number, statisticMonitorResult.ClientId, false, loadProcessedDarkDocuments);
                        lblCountTraining.Text = countDokumentsForTraining.ToString(numberFormat);
                    }
                    else
                        lblCountTraining.Text = statisticMonitorResult.FileCountEarlyTraining.ToString(numberFormat);
                }

                // For a sender the number label shows CustomerSupplierNumber. If the profile asks
                // for the second external number and the supplier has a client, "/number2" is
                // appended, or "/--" when none is found; for example 10023 becomes "10023/--".
                if (statisticMonitorResult.AddressType == AddressType.Sender)
                {
                    var customerSupplierNumber = supplier?.CustomerSupplierNumber;
                    var showAddressNumber = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
                    if (showAddressNumber && supplier != null && supplier.ClientId > 0)
                    {
                        var clientService = this.ServiceFactory.Get<IClientService>();
                        var client = clientService.Get(supplier.ClientId);
                        string number2 = AssignedSenderControlV2.GetAddressNumber2(client, supplier, this.ServiceFactory);
                        if (string.IsNullOrEmpty(number2))
                        {
                            customerSupplierNumber += "/" + "--";
                        }
                        else
                            customerSupplierNumber += "/" + number2;
                    }

                    lblSupplierNumber.Text = customerSupplierNumber;
                }
                else if (statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    // Sender groups show the translated group word instead of a number, with
                    // "Diverse" passed as the default text.
                    lblSupplierNumber.Text = TranslationService.Translate(TranslationKeys.Absendergruppe, "Diverse");
                }
                // Training folder rows get their name prefixed with the translated folder label
                // and a colon.
                var text = statisticMonitorResult.Name;
                if (statisticMonitorResult.AddressType == AddressType.Doctype)
                {
                    text = TranslationService.Translate(TranslationKeys.Trainingsordner, "Trainingsordner") + ": " + text;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    lblSupplierName.Text = text;
                    // Drops the last three characters once if the label is wider than name column
                    // 1; a 20-character name becomes 17. The tooltip keeps the full, untrimmed
                    // name.
                    if (lblSupplierName.Width > tableLayoutPanel2.GetColumnWidths()[1])
                        lblSupplierName.Text = lblSupplierName.Text.Substring(0, lblSupplierName.Text.Length - 3);
                    _toolTip.SetToolTip(lblSupplierName, statisticMonitorResult.Name);
                }
                else
                {
                    _log.Error("Sendername ist empty for StatisticMonitorResult: " + statisticMonitorResult.Number);
                }

                // A NaN percent is written back into the caller's result as 0, so the chart
                // values, the tooltip and later UpdateControl comparisons all work with a number.
                if (double.IsNaN(statisticMonitorResult.RecognitionPercent) || statisticMonitorResult.RecognitionPercent.ToString() == "n. def.")
                {
                    statisticMonitorResult.RecognitionPercent = 0;
                }

                // The chart is redrawn only on the first call or when the percent differs from the
                // last one drawn. Both sides are boxed as double here, so values are compared, not
                // references.
                if (!_prodQuota.HasValue || !Equals(_statisticMonitorResult.RecognitionPercent, _prodQuota))
                {
                    _prodQuota = statisticMonitorResult.RecognitionPercent;
                    _prodQuotaNeg = 100 - _prodQuota;

                    // Point 1 is the recognized share and point 0 the remainder, matching the
                    // designer's point order. Example: 82 sets point 1 to 82 and point 0 to 18.
                    var prodQuotaQualityGreen = chartProductionQuota.Series[0];
                    prodQuotaQualityGreen.Points[1].Values = new double[] { (double)_prodQuota };
                    prodQuotaQualityGreen.Points[0].Values = new double[] { (double)_prodQuotaNeg };

                    chartProductionQuota.RefreshData();
                }

                // Training folder rows hide every sender-only control. Other rows copy the ignore
                // flag into the checkbox, and because events are off this does not write back to
                // the supplier.
                if (statisticMonitorResult.AddressType == AddressType.Doctype)
                {
                    this.chkIgnoreStatistic.Visible = false;
                    btnRemoveTrainedRulesForSender.Visible = false;

                    lblCountAll.Visible = false;
                    chartProductionQuota.Visible = false;
                    lblPercentSupplier.Visible = false;
                    lblWarning.Visible = false;
                }
                else
                    this.chkIgnoreStatistic.Checked = statisticMonitorResult.IgnoreSupplierWarning;

                // Tooltips are set last, after the result is stored, because SetTooltips reads
                // _statisticMonitorResult.
                SetTooltips();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Builds the sender group's number tooltip with one line per member, sorted by customer
        /// number: number, optional "/number2" (or "/--"), and the client's external number and
        /// name. A member without a client gets just its number, after a one-time debugger break.
        /// </summary>
        private string CreateSenderGroupToolTip(StatisticMonitorResult statisticMonitorResult, out int tooltipAutoPopDelay)
        {
            string _toolTipText = "";

            ISupplierService svc = this.ServiceFactory.Get<ISupplierService>();
            var senders = svc.GetSuppliersInGroup(statisticMonitorResult.SupplierId).OrderBy(s => s.CustomerSupplierNumber).ToList();
            //Tooltip Verzögerung hochsetzen, um Namen lesen zu können
            tooltipAutoPopDelay = senders.Count > 10 ? 10 * 1000 + (senders.Count - 10) * 500 : 10 * 1000; //10 Seconds, default 5 Sec
            var addressNumber2Enabled = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
            var clientService = this.ServiceFactory.Get<IClientService>();

            StringBuilder sb = new StringBuilder();
            foreach (var sender in senders)
            {
                var client = clientService.Get(sender.ClientId);
                if (client != null)
                {
                    if (addressNumber2Enabled)
                    {
                        string numberPair = AssignedSenderControlV2.GetAddressNumber2(client, sender, this.ServiceFactory);
                        if (string.IsNullOrEmpty(numberPair))
                        {
                            numberPair = "--";
                        }
                        var text = sender.CustomerSupplierNumber + "/" + numberPair
                            + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant, "bei Mandant") + " " +
                            client.ExternalNumber + " " + client.Name + ")";
                        sb.AppendLine(text);
                    }
                    else
                    {
                        var text = sender.CustomerSupplierNumber + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant, "bei Mandant") + " " +
                            client.ExternalNumber +" " + client.Name + ")";
                        sb.AppendLine(text);
                    }
                }
                else
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absender muss zu einem Mandanten gehören!");
                    sb.AppendLine(sender.CustomerSupplierNumber);
                }
            }
            _toolTipText = sb.ToString();

            return _toolTipText;
        }

        private void _toolTip_Popup(object sender, PopupEventArgs e)
        {
            
        }

        #region Private Methods
        /// <summary>
        /// Returns true, with no snapshot update, when nothing is shown yet or the Number differs.
        /// For the same Number it stores the new snapshot and returns true only if LastChangeOn is
        /// later than the stored time; an equal or earlier time makes Initialize skip. When a
        /// handler passes the stored instance back, it redraws only if LastChangeOn moved forward.
        /// </summary>
        private bool UpdateControl(StatisticMonitorResult statisticMonitorResult)
        {
            if (_statisticMonitorResult == null || !_statisticMonitorResult.Number.Equals(statisticMonitorResult.Number))
            {
                return true;
            }
            var lastUpdated = statisticMonitorResult.LastChangeOn > lastChanged; //when update
            // Worked out and stored with the snapshot, but the return value depends on
            // LastChangeOn alone.
            var percentValueUpdated = !statisticMonitorResult.RecognitionPercent.Equals(_recogntionPercent) || !statisticMonitorResult.PercentOfSender.Equals(_percentOfSender);

            lastChanged = statisticMonitorResult.LastChangeOn;
            _recogntionPercent = statisticMonitorResult.RecognitionPercent;
            _percentOfSender = statisticMonitorResult.PercentOfSender;
            
            return lastUpdated;
        }

        /// <summary>
        /// Runs when the supplier's statistic needs refreshing. A disposed control detaches this
        /// handler and stops. Otherwise, if the event is for the supplier shown here, the result is
        /// refreshed through the service on the raising thread and Initialize is queued with
        /// BeginInvoke. The queued action catches and logs its own errors, because the outer catch
        /// cannot see them.
        /// </summary>
        private void eventManager_SupplierStatisticRefreshNeeded(object sender, Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.SupplierStatisticRefreshNeeded -= eventManager_SupplierStatisticRefreshNeeded;
                    return;
                }
                if (_statisticMonitorResult.Supplier != null && e.Supplier != null)
                {
                    if (e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                    {
                        ISupplierStatisticService svc = this.ServiceFactory.Get<ISupplierStatisticService>();
                        svc.Refresh(_statisticMonitorResult);

                        Action action = () =>
                        {
                            if (_statisticMonitorResult != null)
                            {
                                try
                                {
                                    Initialize(_statisticMonitorResult);
                                }
                                catch (Exception ex)
                                {
                                    _log.Warn(ex);
                                }
                            }
                        };
                        BeginInvoke(action);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Shows the spinner when recognition starts for the supplier in this row. The disposal
        /// check detaches this handler the same way the refresh handler does. ShowWaitCursor is
        /// queued through BeginInvoke because it changes controls.
        /// </summary>
        private void eventManager_TrainingRecognitionStarted(object sender, Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                {
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.TrainingRecognitionStarted -= eventManager_TrainingRecognitionStarted;
                    return;
                }

                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    Action action = () =>
                    {
                        if (_statisticMonitorResult != null)
                        {
                            try
                            {
                                ShowWaitCursor();
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(ex);
                            }
                        }
                    };
                    BeginInvoke(action);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }


        /// <summary>
        /// Creates each tooltip on first use with identical timing (30 ms delays, 10 s display,
        /// shown even when the form is inactive) and then sets the texts on every call. AddComment
        /// calls it again so that a new comment shows at once.
        /// </summary>
        private void SetTooltips()
        {
            if (tpComment == null)
            {
                tpComment = new ToolTip();
                tpComment.Active = true;
                tpComment.AutomaticDelay = 30;
                tpComment.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpComment.InitialDelay = 30;
                tpComment.ReshowDelay = 200;
                tpComment.ShowAlways = true;
            }
            // The comment tooltip shows the raw comment text; an empty comment leaves no visible
            // tooltip.
            tpComment.SetToolTip(this.lblComment, _statisticMonitorResult.Comment);

            if (tpDeleteTrainedSenderRules == null)
            {
                tpDeleteTrainedSenderRules = new ToolTip();
                tpDeleteTrainedSenderRules.Active = true;
                tpDeleteTrainedSenderRules.AutomaticDelay = 30;
                tpDeleteTrainedSenderRules.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpDeleteTrainedSenderRules.InitialDelay = 30;
                tpDeleteTrainedSenderRules.ReshowDelay = 200;
                tpDeleteTrainedSenderRules.ShowAlways = true;
            }
            var sDeleteRulesToolTip = TranslationService.Translate(TranslationKeys.Trainierte_Regel_für_Absender_loeschen);
            tpDeleteTrainedSenderRules.SetToolTip(this.btnRemoveTrainedRulesForSender, sDeleteRulesToolTip);

            if (tpDisableWarning == null)
            {
                tpDisableWarning = new ToolTip();
                tpDisableWarning.Active = true;
                tpDisableWarning.AutomaticDelay = 30;
                tpDisableWarning.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpDisableWarning.InitialDelay = 30;
                tpDisableWarning.ReshowDelay = 200;
                tpDisableWarning.ShowAlways = true;
            }
            var sDisableWarningTooltipText = TranslationService.Translate(TranslationKeys.Diesen_Absender_vorerst_nicht_trainieren);
            tpDisableWarning.SetToolTip(this.chkIgnoreStatistic, sDisableWarningTooltipText);

            if (tpSupplierWarning == null)
            {
                tpSupplierWarning = new ToolTip();
                tpSupplierWarning.Active = true;
                tpSupplierWarning.AutomaticDelay = 30;
                tpSupplierWarning.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpSupplierWarning.InitialDelay = 30;
                tpSupplierWarning.ReshowDelay = 200;
                tpSupplierWarning.ShowAlways = true;
            }
            // The warning mark's tooltip is the threshold warning text itself, which also restores
            // it after ShowWaitCursor cleared it.
            var sToolTip = _statisticMonitorResult.TresholdWarning;
            tpSupplierWarning.SetToolTip(this.lblWarning, sToolTip);

            string sAddressFreeForm = TranslationService.Translate(TranslationKeys.Quote_Freiform);
            string sAddressTraining = TranslationService.Translate(TranslationKeys.Quote_Training);
            //f.e Quote Freiform: 98% <CRLF> Quote Training: 97%
            var sTooltipSupplierText = string.Format(sAddressFreeForm + ": {0} %" + Environment.NewLine + sAddressTraining + ": {1} %"
                , _statisticMonitorResult.AddressFreeFormPercent, _statisticMonitorResult.AddressTrainingPercent);
            if (tpSupplierQuotas == null)
            {
                tpSupplierQuotas = new ToolTip();
                tpSupplierQuotas.Active = true;
                tpSupplierQuotas.AutomaticDelay = 30;
                tpSupplierQuotas.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpSupplierQuotas.InitialDelay = 30;
                tpSupplierQuotas.ReshowDelay = 200;
                tpSupplierQuotas.ShowAlways = true;
            }
            tpSupplierQuotas.SetToolTip(this.lblPercentSupplier, sTooltipSupplierText);
            string sTooltipExportCount = TranslationService.Translate(TranslationKeys.Exportierte_Gesamtmenge_des_Absender);
            if (tpCountAll == null)
            {
                tpCountAll = new ToolTip();
                tpCountAll.Active = true;
                tpCountAll.AutomaticDelay = 30;
                tpCountAll.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpCountAll.InitialDelay = 30;
                tpCountAll.ReshowDelay = 200;
                tpCountAll.ShowAlways = true;
            }
            tpCountAll.SetToolTip(this.lblCountAll, sTooltipExportCount);
            string sTooltipCountText = TranslationService.Translate(TranslationKeys.Aktuelle_Menge_im_Training);
            if (tpCountTraining == null)
            {
                tpCountTraining = new ToolTip();
                tpCountTraining.Active = true;
                tpCountTraining.AutomaticDelay = 30;
                tpCountTraining.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpCountTraining.InitialDelay = 30;
                tpCountTraining.ReshowDelay = 200;
                tpCountTraining.ShowAlways = true;
            }
            tpCountAll.SetToolTip(this.lblCountTraining, sTooltipCountText);
            var sTooltipRecognitionPercentTranslated = TranslationService.Translate(TranslationKeys.Quote);
            var sTooltipRecognitionPercent = string.Format(sTooltipRecognitionPercentTranslated+": {0} %", _statisticMonitorResult.RecognitionPercent);
            if (tpSupplierQuotas == null)
            {
                tpSupplierQuotas = new ToolTip();
                tpSupplierQuotas.Active = true;
                tpSupplierQuotas.AutomaticDelay = 30;
                tpSupplierQuotas.AutoPopDelay = 10 * 1000; //10 Seconds, default 5 Sec
                tpSupplierQuotas.InitialDelay = 30;
                tpSupplierQuotas.ReshowDelay = 200;
                tpSupplierQuotas.ShowAlways = true;
            }
            // tpSupplierQuotas also serves the chart: one ToolTip keeps a separate text per
            // control, so the percent label shows the two quotas and the chart shows the
            // recognition percent.
            tpSupplierQuotas.SetToolTip(this.chartProductionQuota, sTooltipRecognitionPercent);
        }

        /// <summary>
        /// Paints the label red when isRed is true, otherwise in the good color; both colors come
        /// from the layout container at runtime.
        /// </summary>
        public void ColorLabel(Label lbl, bool isRed)
        {
            if (!isRed)
            {
                lbl.ForeColor = _foreColor4GoodText;
            }
            else
            {
                lbl.ForeColor = _foreColor4WrongText;
            }
        }
        /// <summary>
        /// Three bands: above 98 the good color, above 80 orange, anything else the wrong color.
        /// Example: 99 is good, 98 and 81 are orange, 80 is red.
        /// </summary>
        public void ColorLabel(Label lbl, double percent)
        {
            if (percent > 98)
            {
                lbl.ForeColor = _foreColor4GoodText;
            }
            else if (percent > 80)
            {
                lbl.ForeColor = Color.Orange;
            }
            else
                lbl.ForeColor = _foreColor4WrongText;
        }

        /// <summary>
        /// A left press starts training. A right press opens the support-save menu only for the
        /// root user, placed just below the button and shifted left by the width of the delete
        /// menu. Errors go to HandleException.
        /// </summary>
        private void btnTrainSupplier_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        Train();
                        break;
                    case MouseButtons.Right:
                        var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;
                        if (isCurrentUserRoot)
                        {
                            Point pnt = btnTrainSupplier.PointToScreen(new Point(btnTrainSupplier.Width - contextMenu.Width, btnTrainSupplier.Height));
                            contextMenuForTraining.Show(pnt);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        /// <summary>
        /// Runs Train on Click and passes any error to HandleException.
        /// </summary>
        private void btnTrain_Click(object sender, EventArgs e)
        {
            try
            {
                Train();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Stops the document monitor from opening when the training closes, disables the button so
        /// a second start cannot run while this one loads, closes the current training, trains this
        /// result and closes an open document monitor. An aborted load is logged, no files leads to
        /// a notice box, and any other error goes to the learning form's log. The finally block
        /// always re-enables the button and resumes layout.
        /// </summary>
        private void Train()
        {
            TrainingSession.Instance.OpenDocumentMonitorOnClose = false;
            var learnForm = WorkingObject.Instance.LearningForm;

            try
            {
                btnTrainSupplier.Enabled = false;
                this.SuspendLayout();
                learnForm.CloseCurrentTraining();
                learnForm.TrainSupplier(_statisticMonitorResult);
                frmStandardDocumentMonitor.CloseIfOpen();
            }
            catch (TrainLoadingAbortedException ex)
            {
                _log.Info(ex);
            }
            catch (NoFilesToTrainExceptions exc)
            {
                var caption = TranslationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(exc.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception exc)
            {
                learnForm.LogError(exc, exc.Message);
            }
            finally
            {
                this.ResumeLayout();
                btnTrainSupplier.Enabled = true;
            }
        }

        /// <summary>
        /// After a resize the full name is restored first and then trimmed by three characters once
        /// if it is still wider than column 1. Names shorter than six characters are not trimmed.
        /// Example: a 10-character name becomes 7.
        /// </summary>
        private void TrainedSupplierControl_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (_statisticMonitorResult != null)
                {
                    var text = _statisticMonitorResult.Name;
                    lblSupplierName.Text = text;
                }
                int[] columnWidths = tableLayoutPanel2.GetColumnWidths();
                int widthLblName = columnWidths[1];
                if (lblSupplierName.Width > widthLblName)
                {
                    int characterAmount = lblSupplierName.Text.Length - 3;
                    if (characterAmount < 3)
                        return;
                    lblSupplierName.Text = lblSupplierName.Text.Substring(0, characterAmount);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns while events are off, so only user clicks change the supplier. It flips
        /// IgnoreWarning rather than copying Checked, mirrors the flag into the result, saves the
        /// supplier and queues an early unload training action, using the group variant for sender
        /// groups.
        /// </summary>
        private void chkIgnoreStat_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            var supplier = GetSender();

            supplier.IgnoreWarning = !supplier.IgnoreWarning;
            _statisticMonitorResult.IgnoreSupplierWarning = supplier.IgnoreWarning;

            ISupplierService svcSupplier = this.ServiceFactory.Get<ISupplierService>();
            svcSupplier.UpdateSupplier(supplier);

            IStatisticService queueService = this.ServiceFactory.Get<IStatisticService>();

            queueService.InsertStatisticServiceQueueForEarlyTraining(supplier.CustomerSupplierNumber,
                _statisticMonitorResult.ClientId, _statisticMonitorResult.ProfileId, supplier.IsSenderGroup ? ActionType.EarlyUnloadTrainingForSenderGroup : ActionType.EarlyUnloadTraining);
        }

        /// <summary>
        /// Opens a modal text dialog filled with the current comment. Only OK saves the new text to
        /// the monitor result and refreshes the tooltips; lblComment_Click calls Initialize
        /// afterwards to update the row.
        /// </summary>
        private void AddComment()
        {
            using (frmChooseText frm = new frmChooseText())
            {
                frm.Value = _statisticMonitorResult.Comment;
                DialogResult dialogResult = frm.ShowDialog(this);

                if (dialogResult == DialogResult.OK)
                {
                    _statisticMonitorResult.Comment = frm.Value;
                    var supplierResultService = this.ServiceFactory.Get<ISupplierStatisticService>();
                    supplierResultService.UpdateMonitorResult(_statisticMonitorResult);
                    SetTooltips();
                }
            }
        }

        /// <summary>
        /// Only sender and sender group rows have a supplier; any other type throws
        /// NotSupportedException. A cached Supplier is returned as is; otherwise it is loaded when
        /// SupplierId is positive, and the result, even null, is stored on the
        /// StatisticMonitorResult.
        /// </summary>
        private Supplier GetSender()
        {
            if (this._statisticMonitorResult.AddressType != AddressType.SenderGroup && this._statisticMonitorResult.AddressType != AddressType.Sender)
            {
                throw new NotSupportedException(_statisticMonitorResult.AddressType.ToString());
            }
            if (_statisticMonitorResult.Supplier != null)
            {
                return _statisticMonitorResult.Supplier;
            }

            var svcSupplier = this.ServiceFactory.Get<ISupplierService>();
            Supplier supplier = _statisticMonitorResult.SupplierId > 0 ? svcSupplier.GetSupplier(_statisticMonitorResult.SupplierId)
                : null;
            _statisticMonitorResult.Supplier = supplier;

            return supplier;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Mouse clicks on a Panel arrive as MouseEventArgs, and the cast here depends on that.
            var mouseEventArgs = (MouseEventArgs)e;
            switch (mouseEventArgs.Button)
            {
                // Left click: after the permission check, asks for confirmation and deletes the
                // trained rules.
                case MouseButtons.Left:
                    try
                    {
                        if (CheckPermissionToDelete())
                        {
                            DeleteAllChoice();
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, false);
                    }
                    break;
                // Right click: only the root user with delete permission gets the menu, placed
                // below the icon and right-aligned by the menu's width. The dissolve item is shown
                // only when the supplier is a sender group.
                case MouseButtons.Right:
                    try
                    {
                        var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;
                        if (isCurrentUserRoot)
                        {
                            if (CheckPermissionToDelete())
                            {
                                Point pnt = btnRemoveTrainedRulesForSender.PointToScreen(new Point(btnRemoveTrainedRulesForSender.Width - contextMenu.Width, btnRemoveTrainedRulesForSender.Height));
                                var supplier = GetSender();
                                deleteSendergroupToolStripMenuItem.Visible = supplier != null && supplier.IsSenderGroup;
                                contextMenu.Show(pnt);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the result has no loaded supplier; otherwise RuleDeleteHelper deletes
        /// every rule for the sender.
        /// </summary>
        public void DeleteAllRules(StatisticMonitorResult supplierMonitorResult)
        {
            if (supplierMonitorResult.Supplier == null) return;
            RuleDeleteHelper eSenderRules = new RuleDeleteHelper();
            eSenderRules.DeleteAllRulesForSender(supplierMonitorResult);
        }

        /// <summary>
        /// Asks the login service whether the logged-in user may delete trained sender rules; a
        /// refusal shows a translated message and returns false.
        /// </summary>
        private bool CheckPermissionToDelete()
        {
            var isAllowedService = this.ServiceFactory.Get<IUserLoginService>();
            if (!isAllowedService.HasPermission(WorkingObject.Instance.Login.User, Permissions.KANN_TRAINED_SENDER_REGELN_LOESCHEN))
            {
                var sans = TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel);
                MessageBoxAdapter.Show(sans, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes and redraws when the statistic of the supplier shown here needs a refresh.
        /// Unlike the supplier refresh handler, it does not detach itself when disposed, and its
        /// queued Initialize has no catch of its own.
        /// </summary>
        private void eventManager_StatisticRefreshNeeded(object sender, Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;
                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    ISupplierStatisticService svc = this.ServiceFactory.Get<ISupplierStatisticService>();
                    svc.Refresh(_statisticMonitorResult);
                    Action action = () => { Initialize(_statisticMonitorResult); };
                    BeginInvoke(action);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// After recognition completes, it re-initializes with disableWorking true, so the spinner
        /// stays only while the supplier's statistic is still updating.
        /// </summary>
        private void eventManager_TrainingRecognitionCompleted(object sender, Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;
                if (e.Supplier != null && _statisticMonitorResult.Supplier != null && e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                {
                    ISupplierStatisticService svc = this.ServiceFactory.Get<ISupplierStatisticService>();
                    svc.Refresh(_statisticMonitorResult);
                    Action action = () => { Initialize(_statisticMonitorResult, true); };
                    BeginInvoke(action);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// After the supplier statistic completes, the result is refreshed and redrawn only when it
        /// has a positive SupplierId; otherwise the missing id is logged, matching the check
        /// Initialize makes for senders.
        /// </summary>
        private void eventManager_SupplierStatisticCompleted(object sender, Learning.Core.IServices.Events.TrainingEventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;
                if (_statisticMonitorResult.Supplier != null)
                {
                    if (e.Supplier.Id == _statisticMonitorResult.Supplier.Id)
                    {
                        ISupplierStatisticService svc = this.ServiceFactory.Get<ISupplierStatisticService>();
                        svc.Refresh(_statisticMonitorResult);
                        
                        if (_statisticMonitorResult.SupplierId > 0)
                        {
                            Action action = () => Initialize(_statisticMonitorResult);
                            BeginInvoke(action);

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
        /// At runtime it detaches all five event manager handlers and disposes the tooltips before
        /// disposing the designer components and the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.TrainingRecognitionCompleted -= eventManager_TrainingRecognitionCompleted;
                eventManager.TrainingRecognitionStarted -= eventManager_TrainingRecognitionStarted;
                eventManager.StatisticRefreshNeeded -= eventManager_StatisticRefreshNeeded;
                eventManager.SupplierStatisticCompleted -= eventManager_SupplierStatisticCompleted;
                eventManager.SupplierStatisticRefreshNeeded -= eventManager_SupplierStatisticRefreshNeeded;

                if (tpSupplierQuotas != null)
                {
                    tpSupplierQuotas.Dispose();
                }
                if (tpCountAll != null)
                {
                    tpCountAll.Dispose();
                }
                if (tpCountTraining != null)
                {
                    tpCountTraining.Dispose();
                }
                if (tpComment != null)
                {
                    tpComment.Dispose();
                }
                if (tpWaitCursor != null)
                {
                    tpWaitCursor.Dispose();
                }
                if (tpSupplierWarning != null)
                {
                    tpSupplierWarning.Dispose();
                }
                if (tpDisableWarning != null)
                {
                    tpDisableWarning.Dispose();
                }
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                }

            }
            
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Private Methods

        /// <summary>
        /// Translates the train button, the support-save menu item and the notice caption; the
        /// constructor calls it only at runtime.
        /// </summary>
        private void Translate()
        {
            btnTrainSupplier.Text = TranslationService.Translate(TranslationKeys.Trainieren);
            dokumenteFürSupportSpeichernToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Dokumente_fuer_Support_speichern);
            _captionHint = TranslationService.Translate(TranslationKeys.Hinweis);
            
        }

        /// <summary>
        /// After the comment dialog, Initialize runs on the stored result to update the icon and
        /// tooltips.
        /// </summary>
        private void lblComment_Click(object sender, EventArgs e)
        {
            AddComment();
            Initialize(_statisticMonitorResult);

        }

        /// <summary>
        /// Deletes the supplier behind the result through DeleteSupplierHelper.
        /// </summary>
        private void DeleteSupplier(StatisticMonitorResult statisticMonitorResult)
        {
            var deleteSupplier = new DeleteSupplierHelper();
            deleteSupplier.Run(statisticMonitorResult);
        }

        /// <summary>
        /// The "rules only" menu item takes the same confirmed path as a left click on the delete
        /// icon.
        /// </summary>
        private void deleteRulesOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteAllChoice();
        }

        /// <summary>
        /// Asks a yes/no question; only Yes deletes the rules and makes the learning form reload
        /// its training lists.
        /// </summary>
        private void DeleteAllChoice()
        {
            var sQuestion = TranslationService.Translate(TranslationKeys.Frage_alle_Absender_Regeln_löschen);
            var sCaption = TranslationService.Translate(TranslationKeys.Loeschen);
            if (MessageBoxAdapter.Show(sQuestion, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteAllRules(StatisticMonitorResult);
                WorkingObject.Instance.LearningForm.RefreshTrainingLists();
            }
        }


        /// <summary>
        /// After confirmation it deletes the rules first, then the supplier, then reloads the
        /// training lists; errors go to HandleException.
        /// </summary>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var sQuestion = TranslationService.Translate(TranslationKeys.Frage_Alles_Löschen);
                var sCaption = TranslationService.Translate(TranslationKeys.Alles_Löschen);
                var res = MessageBoxAdapter.Show(sQuestion, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {

                    DeleteAllRules(StatisticMonitorResult);
                    DeleteSupplier(StatisticMonitorResult);
                    WorkingObject.Instance.LearningForm.RefreshTrainingLists();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }

        }

        /// <summary>
        /// Dissolving a sender group takes the same steps as deleting everything, with its own
        /// question text.
        /// </summary>
        private void deleteSendergroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var sQuestion = TranslationService.Translate(TranslationKeys.Frage_Absendergruppe_Auflösen);
                var sCaption = TranslationService.Translate(TranslationKeys.Alles_Löschen);
                var res = MessageBoxAdapter.Show(sQuestion, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {

                    DeleteAllRules(StatisticMonitorResult);
                    DeleteSupplier(StatisticMonitorResult);
                    WorkingObject.Instance.LearningForm.RefreshTrainingLists();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        /// <summary>
        /// Saves the current supplier's documents for support. A row without a sender type throws
        /// from GetSender, and that error goes to HandleException.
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
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Builds the number tooltip only when none is valid, then records the supplier id so later
        /// hovers reuse it until Initialize shows another supplier. Doctype rows record the id but
        /// get no tooltip. For groups the longer display time is set on the shared _toolTip.
        /// </summary>
        private void lblSupplierNumber_MouseEnter(object sender, EventArgs e)
        {
            var _toolTipText = "";
            // Falls es noch KEIN gültiges Tooltip gibt, CreateToolTipText() aufrufen...
            if (_tooltipSupplierId <= 0)
            {
                _tooltipSupplierId = _statisticMonitorResult.SupplierId;
                if (_statisticMonitorResult.AddressType == AddressType.Sender)
                {
                    _toolTipText = CreateSenderTooptip();
                    _toolTip.SetToolTip(lblSupplierNumber, _toolTipText);
                }
                    
                else if (_statisticMonitorResult.AddressType == AddressType.SenderGroup)
                {
                    _toolTipText = CreateSenderGroupToolTip(_statisticMonitorResult, out int tooltipAutoPopDelay);
                    _toolTip.SetToolTip(lblSupplierNumber, _toolTipText);
                    _toolTip.AutoPopDelay = tooltipAutoPopDelay;
                }
            }
        }

        /// <summary>
        /// With a positive ClientId the client is looked up, forcing a cache reload if it is
        /// missing. The text is the number, optionally "/number2" or "/--", and the client's
        /// external number and name; an unknown client leaves just the number. Without a client the
        /// text is the number plus the translated global marker. Developer PCs also get the full
        /// address.
        /// </summary>
        private string CreateSenderTooptip()
        {
            string toolTipText;
            if ( _statisticMonitorResult.ClientId > 0)
            {
                var clientService = ServiceFactory.Get<IClientService>();
                var client = clientService.Get(_statisticMonitorResult.ClientId);
                if ( client == null )
                {
                    clientService.InitCache(force: true);
                    client = clientService.Get(_statisticMonitorResult.ClientId);
                }
                var showAddressNumber = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
                if (client == null)
                {
                    toolTipText = _statisticMonitorResult.Number;
                }
                else if (showAddressNumber)
                {
                    string number2 = AssignedSenderControlV2.GetAddressNumber2(client, _statisticMonitorResult.Supplier, this.ServiceFactory);
                    if (string.IsNullOrEmpty(number2))
                    {
                        number2 = "--";
                    }
                    toolTipText = _statisticMonitorResult.Number + "/" + number2
                    + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant) + " " +
                       client.ExternalNumber + " " + client.Name + ")";
                }
                else
                {
                    toolTipText = _statisticMonitorResult.Number
                    + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant) + " " +
                       client.ExternalNumber + " " + client.Name + ")";
                }
                    

                if (DebugTools.IsDeveloperPC())
                {
                    var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                    var debugAddress = addressService.GetAddressByExternalNumber(_statisticMonitorResult.Number, AddressType.Sender, DocumentInputType.Incoming, _statisticMonitorResult.ClientId, _statisticMonitorResult.ProfileId);
                    if (debugAddress != null)
                    {
                        toolTipText += Environment.NewLine + debugAddress.ToLongAddressString();
                    }
                }
            }
            else
            {
                toolTipText = _statisticMonitorResult.Number 
                     + " (" + TranslationService.Translate(TranslationKeys.Global) + ")";
            }

            return toolTipText;
        }

        /// <summary>
        /// Renames a sender group. Other rows return at once. A non-blank name that differs from
        /// the current one updates the label, the supplier and the result, saves the supplier and
        /// the monitor result, and queues an edit action for the supplier statistic.
        /// </summary>
        private void lblSupplierName_Click(object sender, EventArgs e)
        {
            try
            {
                // This local copy shadows the field, so the rest of the method keeps working on
                // the same result object.
                var _statisticMonitorResult = this._statisticMonitorResult;
                if (_statisticMonitorResult?.Supplier?.IsSenderGroup != true) return;
                var supplier = _statisticMonitorResult?.Supplier;
                
                var sTranslated = IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>().Translate(TranslationKeys.Bitte_Namen_eingeben);
                var newShortName = InputBox.ShowDialog(supplier.Name, sTranslated, string.Empty, true);
                if (!string.IsNullOrWhiteSpace(newShortName) && supplier.Name != newShortName)
                {
                    lblSupplierName.Text = newShortName;
                    supplier.Name = newShortName;
                    _statisticMonitorResult.Name = newShortName;

                    var _supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    _supplierService.UpdateSupplier(supplier);

                    var _supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
                    _supplierStatisticService.InsertOrUpdateSupplierMonitorResult(_statisticMonitorResult);

                    var _statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    _statisticService.InsertStatisticServiceQueueForSupplierStatistic(_statisticMonitorResult.Number, _statisticMonitorResult.ClientId, _statisticMonitorResult.ProfileId, ActionType.Edit);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
    }
}
