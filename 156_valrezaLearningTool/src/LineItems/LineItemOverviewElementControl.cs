/*
 * Shows one trained line-item rule as a row: the line-item type's display name, a shortened
 * preview of the trained cells with the full text in a tooltip, and view, edit and delete icon
 * labels. The constructor builds the layout. Outside the designer it also translates the texts and
 * leaves the control disabled until Initialize is given an element, which fills the labels and
 * enables it again. Each click handler works from that stored element and passes any exception to
 * HandleException. Delete removes the rule through the line-item service, then notifies the event
 * manager, then raises this control's own event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using Ninject;
using valreza.Translation;

namespace valreza.LearningTool.LineItems
{
    public class LineItemOverviewElementControl : ControlBase
    {
        private LineItemOverviewElement _lineItemOverviewElement;
        private Label lblEdit;
        private Label lblView;
        private Label lblDelete;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Label lineItemTypeLabel;
        private Label trainedCellsLabel;
        private ToolTip trainedCellsToolTip;
        private IContainer components = null;

        public LineItemOverviewElementControl()
        {
            InitializeComponent();

            // Translation, tooltips and icon replacement run only when neither DesignMode nor
            // DebugTools.IsVisualStudio is true.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
                // Initialized reads and writes Enabled, so the control stays disabled until
                // Initialize completes.
                Initialized = false;

                trainedCellsToolTip.SetToolTip(
                    lblDelete,
                    TranslationService.Translate(Translation.TranslationKeys.Trainierte_Regel_löschen,
                                                 "Trainierte Regel löschen"));
                trainedCellsToolTip.SetToolTip(
                    lblView,
                    TranslationService.Translate(Translation.TranslationKeys.Trainierten_Beleg_anzeigen,
                                                 "Trainiertes Dokument anzeigen"));
                trainedCellsToolTip.SetToolTip(
                    lblEdit,
                    TranslationService.Translate(Translation.TranslationKeys.Trainierte_Regel_anzeigen,
                                                 "Trainierte Regel anzeigen"));

                if (LayoutContainer.CurrentLayoutContainer != null)
                {
                    // Each icon from the current layout container takes precedence; the built-in
                    // resource is used only when the container returns null for it.
                    lblView.Image = LayoutContainer.CurrentLayoutContainer.ViewIcon ?? Properties.Resources.icon_eye;
                    lblEdit.Image = LayoutContainer.CurrentLayoutContainer.EditIcon ?? Properties.Resources.ico_edit;
                    lblDelete.Image = LayoutContainer.CurrentLayoutContainer.TrashIcon ?? Properties.Resources.ico_del;
                }
            }
        }

        private void Translate()
        {
            TranslationService.Translate(trainedCellsLabel);
            TranslationService.Translate(lineItemTypeLabel);
        }

        /// <summary>
        /// There is no separate flag here, so any other code that toggles Enabled also changes this
        /// value.
        /// </summary>
        protected bool Initialized
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public void Initialize(LineItemOverviewElement lineItemOverviewElement)
        {
            // After the null check, the element is stored before anything else, because the click
            // handlers read it later.
            if (lineItemOverviewElement == null) throw new ArgumentNullException("lineItemOverviewElement");

            _lineItemOverviewElement = lineItemOverviewElement;

            var lineItemTypeService = Kernel.Instance.Get<ILineItemService>();
            LineItemType lineItem = lineItemTypeService.GetLineItemType(_lineItemOverviewElement.LineItemType);
            lineItemTypeLabel.Text = lineItem.DisplayName;
            // Example: a 120-character cell string is cut by ReduceString to the 80-character
            // limit, and "..." is appended unless the result already ends with it. A string of 80
            // characters or fewer is used as ReduceString returns it.
            int maxLen = 80;
            string trainedCells = _lineItemOverviewElement.TrainedCells;
            string shortText = CoreExtensions.ReduceString(trainedCells, maxLen);
            if (trainedCells.Length > maxLen && !shortText.EndsWith("..."))
                shortText = shortText + "...";

            // For id 42 the label reads "#42= " followed by the preview; the tooltip keeps the
            // untruncated text.
            trainedCellsLabel.Text = "#" + _lineItemOverviewElement.TrainedLineItemId + "= " + shortText;
            trainedCellsToolTip.SetToolTip(trainedCellsLabel, trainedCells);
            // Inactive elements show the cells text as disabled, while the type label and icons
            // stay usable.
            trainedCellsLabel.Enabled = lineItemOverviewElement.Active;

            Initialized = true;
        }

        public event TrainedLineItemDeletedEventHandler TrainedLineItemDeleted;

        /// <summary>
        /// Subscribers receive the deleted line item and a file; the delete handler passes null as
        /// the file.
        /// </summary>
        private void OnTrainedLineItemDeleted(LearningFile file, TrainedLineItem lineItem)
        {
            if (TrainedLineItemDeleted != null)
            {
                TrainedLineItemDeleted(this, new TrainedLineItemsDeletedEventArgs(lineItem, file));
            }
        }

        private void lblView_Click(object sender, EventArgs e)
        {
            try
            {
                if (_lineItemOverviewElement != null)
                {
                    WorkingObject.Instance.LearningForm.ShowFile(_lineItemOverviewElement.FileId, _lineItemOverviewElement.Page);
                    WorkingObject.Instance.LearningForm.SelectFile(_lineItemOverviewElement.FileId);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void lblEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_lineItemOverviewElement != null)
                {
                    var lineItemService = Kernel.Instance.Get<ILineItemService>();
                    // The rule is fetched again by id, and the file to select comes from that
                    // fresh object rather than from the element.
                    TrainedLineItem lineItem = lineItemService.GetTrainedLineItem(_lineItemOverviewElement.TrainedLineItemId);
                    WorkingObject.Instance.LearningForm.SelectFile(lineItem.FileId);
                    TrainingSession.Instance.LineItemListControl.SelectTrainedLineItem(lineItem);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void lblDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (_lineItemOverviewElement != null)
                {
                    var lineItemService = Kernel.Instance.Get<ILineItemService>();
                    TrainedLineItem lineItem = lineItemService.GetTrainedLineItem(_lineItemOverviewElement.TrainedLineItemId);

                    // If the id no longer resolves, the delete click does nothing and raises no
                    // events.
                    if (lineItem != null)
                    {
                        lineItemService.Delete(lineItem);
                        // The global notification is sent after the service delete and before
                        // local subscribers hear of it.
                        Kernel.Instance.Get<IEventManager>().OnTrainedLineItemDeleted(lineItem);
                        OnTrainedLineItemDeleted(null, lineItem);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblEdit = new Label();
            this.lblView = new Label();
            this.lblDelete = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.trainedCellsLabel = new Label();
            this.lineItemTypeLabel = new Label();
            this.panel1 = new Panel();
            this.trainedCellsToolTip = new ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblEdit
            // 
            this.lblEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblEdit.Cursor = Cursors.Hand;
            this.lblEdit.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblEdit.ForeColor = Color.Red;
            this.lblEdit.Image = Properties.Resources.ico_edit;
            this.lblEdit.Location = new Point(81, 14);
            this.lblEdit.Name = "lblEdit";
            this.lblEdit.Size = new Size(32, 29);
            this.lblEdit.TabIndex = 21;
            this.lblEdit.Click += new EventHandler(this.lblEdit_Click);
            // 
            // lblView
            // 
            this.lblView.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblView.Cursor = Cursors.Hand;
            this.lblView.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblView.ForeColor = Color.Black;
            this.lblView.Image = Properties.Resources.icon_eye;
            this.lblView.Location = new Point(39, 14);
            this.lblView.Name = "lblView";
            this.lblView.Size = new Size(32, 29);
            this.lblView.TabIndex = 20;
            this.lblView.TextAlign = ContentAlignment.MiddleCenter;
            this.lblView.Click += new EventHandler(this.lblView_Click);
            // 
            // lblDelete
            // 
            this.lblDelete.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblDelete.Cursor = Cursors.Hand;
            this.lblDelete.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDelete.ForeColor = Color.Red;
            this.lblDelete.Image = Properties.Resources.ico_del;
            this.lblDelete.Location = new Point(123, 14);
            this.lblDelete.Name = "lblDelete";
            this.lblDelete.Size = new Size(32, 29);
            this.lblDelete.TabIndex = 22;
            this.lblDelete.Click += new EventHandler(this.lblDelete_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.tableLayoutPanel1.BackColor = Color.White;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.trainedCellsLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lineItemTypeLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 0);
            this.tableLayoutPanel1.Location = new Point(0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(681, 58);
            this.tableLayoutPanel1.TabIndex = 23;
            // 
            // trainedCellsLabel
            // 
            this.trainedCellsLabel.Dock = DockStyle.Fill;
            this.trainedCellsLabel.Location = new Point(123, 0);
            this.trainedCellsLabel.Name = "trainedCellsLabel";
            this.trainedCellsLabel.Size = new Size(355, 58);
            this.trainedCellsLabel.TabIndex = 3;
            this.trainedCellsLabel.Text = "<TrainedCells>";
            this.trainedCellsLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lineItemTypeLabel
            // 
            this.lineItemTypeLabel.Dock = DockStyle.Fill;
            this.lineItemTypeLabel.Font = new Font("Arial Rounded MT Bold", 8.25F);
            this.lineItemTypeLabel.Location = new Point(3, 0);
            this.lineItemTypeLabel.Name = "lineItemTypeLabel";
            this.lineItemTypeLabel.Size = new Size(114, 58);
            this.lineItemTypeLabel.TabIndex = 2;
            this.lineItemTypeLabel.Text = "<LineItemType>";
            this.lineItemTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblView);
            this.panel1.Controls.Add(this.lblEdit);
            this.panel1.Controls.Add(this.lblDelete);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(484, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(194, 52);
            this.panel1.TabIndex = 0;
            // 
            // LineItemOverviewElementControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "LineItemOverviewElementControl";
            this.Size = new Size(681, 66);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
