using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.Translation;
using valreza.AF.Common.Tools;
using valreza.Learning.WinForms;
using valreza.Learning.Data;

namespace valreza.LearningTool.UI
{
    /// <summary>
	/// This user control displays the Document count and Quota entries for a sender
    /// </summary>
    public partial class TrainingListEntryHeadlineControl : ControlBaseWithServices
    {
        #region Variables

        /// <summary>
        /// ToolTip on control
        /// </summary>
        private ToolTip _toolTip;

        #endregion

        #region Events

        /// <summary>
        /// raise sort-elements-event
        /// </summary>
        internal event SortElementsEventHandler SortElements;

        #endregion

        /// <summary>
        /// Function Initialize
        /// </summary>
        public TrainingListEntryHeadlineControl()
        {
            InitializeComponent();

            // Translation, layout icons and tooltips rely on runtime services, so the designer
            // keeps the captions and images set in InitializeComponent.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                this.Translate();
                LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
                // When the layout supplies no sort icon, each label keeps the image it was given
                // in InitializeComponent.
                if (layout.SortIcon != null)
                {
                    // All seven sort labels share the one layout image instance, so they always
                    // look the same.
                    lblSortNumber.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortName.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortExportCount.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortCountTraining.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortAutomaticRecognition.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortKnowledgeQuote.Image = (System.Drawing.Image)layout.SortIcon;
                    lblSortDarkProcessingQuota.Image = (System.Drawing.Image)layout.SortIcon;
                }
                this.SetToolTips();
            }
        }
        /// <summary>
        /// Function Translate
        /// </summary>
        private void Translate()
        {
            this.lblSenderName.Text = this.TranslationService.Translate(TranslationKeys.Absender);
            this.lblCountOpenDocuments.Text = this.TranslationService.Translate(TranslationKeys.Training_Noch_nicht_exportiert);
            this.lblCountAllExportedDocuments.Text = this.TranslationService.Translate(TranslationKeys.Training_Insgesamt_exportiert);
            // The quota captions are split over two lines because the label is 126 pixels wide and
            // would otherwise cut off the field type.
            this.lblQuotaOfDocumentfields.Text = this.TranslationService.Translate(TranslationKeys.Quote_Asterix) + Environment.NewLine + this.TranslationService.Translate(TranslationKeys.Dokumentenfelder);
            this.lblQuotaOfRulefields.Text = this.TranslationService.Translate(TranslationKeys.Quote_Asterix) + Environment.NewLine + this.TranslationService.Translate(TranslationKeys.Regelfelder);
            // This caption stays on one line and relies on the label wrapping it within its width.
            this.lblQuotaOfAutomaticExport.Text = this.TranslationService.Translate(TranslationKeys.Quote_Asterix_automatischer_Export);
        }

        /// <summary>
        /// Function SetToolTips
        /// </summary>
        private void SetToolTips()
        {
            // This repeats the constructor's check, so the method also does nothing if it is
            // called from somewhere else inside Visual Studio.
            if (DebugTools.IsVisualStudio)
            {
                return;
            }

            // The tooltip is created only once, so repeated calls reuse the same instance.
            if (this._toolTip == null)
            {
                this._toolTip = ToolTipFactory.CreateWithDefaultLayout();
            }
        }

        /// <summary>
        /// Is called when the small quote of supplier has been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortSuppQuota_Click(object sender, EventArgs e)
        {
            // Without this check, clicking a sort icon before any list has subscribed would throw
            // a NullReferenceException.
            if (this.SortElements != null)
            {
                // The automatic-export icon maps to PercentageOfDarkProcessing, so the caption and
                // the sort key use different names for the same column.
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.PercentageOfDarkProcessing));
            }
        }

        /// <summary>
        /// Is called when the small quote of product has been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortProdQuota_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                // The document-field quota icon (lblSortAutomaticRecognition) maps to
                // PercentageOfStatisticRelevantData.
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.PercentageOfStatisticRelevantData));
            }
        }

        /// <summary>
        /// Is called when the small quote of knowledge has been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortKnowledgeQuote_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                // The rule-field quota icon maps to PercentageOfStatisticRelevantKnowledgeData.
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.PercentageOfStatisticRelevantKnowledgeData));
            }
        }

        /// <summary>
        /// Is called when the documents count of the current supplier have been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortDocCount_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.OpenDocumentCount));
            }
        }
        /// <summary>
        /// Is called when the name of the supplier has been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortSupplierName_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.SenderName));
            }
        }
        /// <summary>
        /// Is called when the number of the supplier has been clicked
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the arguments of the event</param>
        private void lblSortSupplierNumber_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.SenderNumber));
            }
        }
        /// <summary>
        /// Is called when the exported documents count has been clicked.
        /// </summary>
        private void lblSortExportedCount_Click(object sender, EventArgs e)
        {
            if (this.SortElements != null)
            {
                this.SortElements.Invoke(this, new SortElementsEventArgs(SortElementsEventArgs.ColumnSort.ExportedCount));
            }
        }

        /// <summary>
        /// Will Hide the actions Column
        /// </summary>
        public void HideActionsColumn()
        {
            // Hiding the panel only makes it invisible; the column width is handled below.
            this.pnlTrainingActions.Visible = false;

            // GetColumn returns -1 when the panel was never placed in the table; in the designer
            // layout it sits in column 8, the 96-pixel column, so that width is what gets
            // collapsed.
            int actionColumnIndex = this.tableLayoutPanel1.GetColumn(this.pnlTrainingActions);
            if (actionColumnIndex >= 0)
            {
                ColumnStyle actionColumn = tableLayoutPanel1.ColumnStyles[actionColumnIndex];
                // Hiding the panel alone leaves its column reserving 96 pixels; switching the
                // style to an absolute width of 0 lets the percent-sized name column take that
                // space.
                actionColumn.SizeType = SizeType.Absolute;
                actionColumn.Width = 0;
            }
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }
    }
}
