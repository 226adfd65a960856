/*
 * Shows the statistics of the supplier in training: a StatisticControl fills the window and a
 * header row holds three quote labels with tooltips. On load the form subscribes to three
 * event-manager events, initializes the control and fills the labels from it. Recognition
 * completion and refresh requests re-initialize the control only when the event's supplier is the
 * current one in training. They always restart the lock timer and refresh the labels. Logout
 * closes the form, and closing detaches the handlers again.
 */
#region

using System;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Translation;

#endregion

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    public partial class StatisticForm : FormBaseWithServices
    {
        #region Fields

        /// <summary>
        /// Shared logger, used by the size handler, whose errors are logged here instead of going
        /// to HandleException.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticForm));

        /// <summary>
        /// Stays null when the constructor runs in design mode or inside Visual Studio, because
        /// only the runtime branch creates it.
        /// </summary>
        private readonly ToolTip _toolTip = null;

        #endregion

        #region Constructors

        public StatisticForm()
        {
            InitializeComponent();

            // Runtime-only setup: the designer host skips translation, tooltip creation and the
            // developer key preview.
            if (!DesignMode && !DebugTools.IsVisualStudio)
                {
                    // KeyPreview routes key presses to the form before its child controls, and is
                    // switched on only on a developer PC.
                    KeyPreview = DebugTools.IsDeveloperPC();

                    Translate();

                    _toolTip = ToolTipFactory.CreateWithDefaultLayout();
                    SetAutoScrollSize();

                }
        }

        #endregion

        #region Methods

        private void Translate()
        {

            Text = TranslationService.Translate(TranslationKeys.Dokumentenfelder_Details);

        }

        private void StatisticForm_Load(object sender, EventArgs e)
        {
            try
            {
                // The same three handlers are detached again in StatisticForm_FormClosing, so a
                // closed form no longer reacts to these events.
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.TrainingRecognitionCompleted += eventManager_TrainingRecognitionCompleted;
                eventManager.StatisticRefreshNeeded += eventManager_StatisticRefreshNeeded;
                eventManager.LoggedOut += eventManager_LoggedOut;

                // The control must be initialized before UpdateDF_Quote runs, because the label
                // texts and tooltips are read from the control's quote properties.
                statisticControl.Initialize(false);
                // Every handler in this form, closing included, restarts the training session's
                // lock timer.
                TrainingSession.Instance.ResetAndStartLockTimer();
                UpdateDF_Quote();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        private void eventManager_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            try
            {
                Supplier current = TrainingSession.Instance.CurrentSupplierInTraining;

                // Only the detail control depends on the supplier match; the timer and labels
                // below are refreshed for any supplier.
                if (e.Supplier.Id == current.Id)
                {
                    statisticControl.Initialize(true);
                }

                TrainingSession.Instance.ResetAndStartLockTimer();
                UpdateDF_Quote();

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void eventManager_TrainingRecognitionCompleted(object sender, TrainingEventArgs e)
        {
            try
            {
                Supplier current = TrainingSession.Instance.CurrentSupplierInTraining;

                // An event without a supplier skips the re-initialization and only updates the
                // timer and labels.
                if (e.Supplier != null && e.Supplier.Id == current.Id)
                {
                    statisticControl.Initialize(true);
                }

                TrainingSession.Instance.ResetAndStartLockTimer();
                UpdateDF_Quote();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void StatisticForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.TrainingRecognitionCompleted -= eventManager_TrainingRecognitionCompleted;
                eventManager.StatisticRefreshNeeded -= eventManager_StatisticRefreshNeeded;
                eventManager.LoggedOut -= eventManager_LoggedOut;

                TrainingSession.Instance.ResetAndStartLockTimer();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        

        private void eventManager_LoggedOut(object sender, EventArgs e)
        {
            // Close raises FormClosing, which unsubscribes this handler together with the other
            // two.
            Close();
        }


        private void UpdateDF_Quote()
        {
            try
            {

                // N2 writes the quote with two decimals in the current culture's number format,
                // e.g. 87.5 becomes "DF-Quote: 87.50%" in an English culture.
                var dfQuoteString = string.Format("DF-Quote: {0:N2}%", statisticControl.DocumentFieldQuote);
                dfQuote.Text = dfQuoteString;
                _toolTip.SetToolTip(dfQuote, statisticControl.DocumentFieldQuoteDetails);

                var rfQuoteString = string.Format("RF-Quote: {0:N2}%", statisticControl.RuleFieldQuote);
                rfQuote.Text = rfQuoteString;
                _toolTip.SetToolTip(rfQuote, statisticControl.RuleFieldQuoteDetails);

                // Same two-decimal format as the two labels above, written as an interpolated
                // string.
                var aeQuoteString = $"AE-Quote: {statisticControl.AutomaticExportQuote:N2}%";
                aeQuote.Text = aeQuoteString;
                _toolTip.SetToolTip(aeQuote, statisticControl.AutomaticExportDetails);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void StatisticForm_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every resize of the form, and once from the constructor at runtime.
                SetAutoScrollSize();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void SetAutoScrollSize()
        {
        }

        #endregion
    }
}
