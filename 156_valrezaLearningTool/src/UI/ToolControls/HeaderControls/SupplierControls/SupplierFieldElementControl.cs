/*
 * Header element for sender group training. Initialize reads the sender group in training from the
 * TrainingSession singleton, shows it and the sender of the current learning file, and, unless the
 * user has unsaved edits, reloads the group's members into the assigned-sender box. ColorControls
 * marks whether the document's sender belongs to that group. The assignment is not field element
 * data: SaveSendergroups stores it directly and clears Changed, and ClearData empties everything
 * and resets Changed and Initialized so the next Initialize starts fresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Translation;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Sender element of the training header, shown in bundle (sender group) training: the sender
    /// group in training, the sender of the document shown, and the senders assigned to the group.
    /// The assignment is edited in the assigned-sender box and saved with the training.
    /// </summary>
    public class SupplierFieldElementControl : ControlBase, IFieldElementControl
    {
        private Label headlineLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblSenderGroup;
        private TextBox txtSenderGroup;
        private Label lblDocumentSender;
        private TextBox txtDocumentSender;
        private Label lblAssignedSenders;
        private AssignedSenderControlV2 assignedSenderControl;
        private IContainer components = null;

        private LearningFile _learningFile;
        private bool _initialized;

        public SupplierFieldElementControl()
        {
            InitializeComponent();

            // The translated headline is only fetched at run time; in the designer the fixed text
            // stays.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                headlineLabel.Text = TranslationService.Translate(TranslationKeys.Absender, headlineLabel.Text);
            }
        }

        /// <summary>
        /// True when the user changed the data and it is not trained yet; a changed control keeps
        /// its data when the session loads the next file.
        /// </summary>
        public bool Changed { get; set; }

        public bool Initialized
        {
            get { return _initialized; }
            set { _initialized = value; }
        }

        /// <summary>
        /// The sender is never trained as a fixed value; kept for the header controls' common
        /// settings.
        /// </summary>
        public bool SetFixedValue { get; set; }

        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            // Kept for ColorControls, which reads the document's sender from it later.
            _learningFile = learningFile;

            var senderGroup = TrainingSession.Instance.CurrentSupplierInTraining;
            txtSenderGroup.Text = senderGroup?.FullName ?? string.Empty;
            txtDocumentSender.Text = learningFile?.Supplier?.FullName ?? string.Empty;

            // Unsaved edits of the assignment stay; otherwise the group's members are reloaded.
            if (!Changed)
            {
                assignedSenderControl.Suppliers = senderGroup != null && senderGroup.IsSenderGroup
                    ? Kernel.Instance.Get<ISupplierService>().GetSuppliersInGroup(senderGroup.Id)
                    : new List<Supplier>();
            }
            // Editing is only allowed when the sender in training is a sender group; a plain
            // sender or none makes the box read-only.
            assignedSenderControl.ReadOnly = senderGroup == null || !senderGroup.IsSenderGroup;

            ColorControls();
            _initialized = true;
        }

        public void ClearData()
        {
            _learningFile = null;
            txtSenderGroup.Text = string.Empty;
            txtDocumentSender.Text = string.Empty;
            // Without a layout container the current colour is kept.
            txtDocumentSender.BackColor = LayoutContainer.CurrentLayoutContainer?.ColorsForTraining_None ?? txtDocumentSender.BackColor;
            assignedSenderControl.ResetData();
            // Clearing Changed lets the next Initialize reload the group's members instead of
            // keeping the old list.
            Changed = false;
            _initialized = false;
        }

        /// <summary>
        /// The sender group is chosen in its list, not from words on the document: a selection on the viewer leaves it as it is.
        /// </summary>
        public void LoadItems(valreza.AF.Common.PageOcr.OcrItem[] ocrItems, System.Drawing.Rectangle? selectedRegion)
        {
        }

        /// <summary>
        /// The senders of a group are no field rule: this control contributes no field element
        /// data; the assignment is saved by <see cref="SaveSendergroups"/>.
        /// </summary>
        public List<FieldElementData> CreateFieldElementData()
        {
            // Returns null rather than an empty list, so callers that collect field element data
            // must allow null.
            return null;
        }

        /// <summary>
        /// Saves the assignment of the senders to the sender group in training.
        /// </summary>
        public void SaveSendergroups()
        {
            var senderGroup = TrainingSession.Instance.CurrentSupplierInTraining;
            // The assignment is saved only for a sender group; otherwise nothing is written.
            if (senderGroup != null && senderGroup.IsSenderGroup)
            {
                assignedSenderControl.Save();
            }
            // Changed is cleared even when nothing was saved, so the next Initialize reloads the
            // members.
            Changed = false;
        }

        /// <summary>
        /// Marks the document's sender: it belongs to the group in training (or is the sender in
        /// training) or it does not.
        /// </summary>
        public void ColorControls()
        {
            var layoutContainer = LayoutContainer.CurrentLayoutContainer;
            if (layoutContainer == null)
                return;

            var senderGroup = TrainingSession.Instance.CurrentSupplierInTraining;
            var documentSender = _learningFile?.Supplier;
            if (senderGroup == null || documentSender == null)
            {
                txtDocumentSender.BackColor = layoutContainer.ColorsForTraining_None;
                return;
            }

            // With group Id 7, a document sender with Id 7, or one whose ParentSendergroupId is 7,
            // gets the recognized colour; a sender with Id 12 and parent 3 gets the wrong colour.
            bool belongsToTraining = documentSender.Id == senderGroup.Id || documentSender.ParentSendergroupId == senderGroup.Id;
            txtDocumentSender.BackColor = belongsToTraining
                ? layoutContainer.ColorsForTraining_RecognizedByTraining
                : layoutContainer.ColorsForTraining_Wrong;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table rows are 24, 24 and 26 pixels, 74 in all, and with the 20-pixel headline make
        /// the control's 94-pixel height. The headline is added after the table, so it docks first
        /// and sits above it.
        /// </summary>
        private void InitializeComponent()
        {
            this.headlineLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSenderGroup = new System.Windows.Forms.Label();
            this.txtSenderGroup = new System.Windows.Forms.TextBox();
            this.lblDocumentSender = new System.Windows.Forms.Label();
            this.txtDocumentSender = new System.Windows.Forms.TextBox();
            this.lblAssignedSenders = new System.Windows.Forms.Label();
            this.assignedSenderControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.AssignedSenderControlV2();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // headlineLabel
            // 
            this.headlineLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlineLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headlineLabel.Location = new System.Drawing.Point(0, 0);
            this.headlineLabel.Name = "headlineLabel";
            this.headlineLabel.Size = new System.Drawing.Size(858, 20);
            this.headlineLabel.TabIndex = 0;
            this.headlineLabel.Text = "Absender";
            this.headlineLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblSenderGroup, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtSenderGroup, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblDocumentSender, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtDocumentSender, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAssignedSenders, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.assignedSenderControl, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 20);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(858, 74);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // lblSenderGroup
            // 
            this.lblSenderGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSenderGroup.Name = "lblSenderGroup";
            this.lblSenderGroup.TabIndex = 0;
            this.lblSenderGroup.Text = "Absendergruppe";
            this.lblSenderGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSenderGroup
            // 
            this.txtSenderGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderGroup.Name = "txtSenderGroup";
            this.txtSenderGroup.ReadOnly = true;
            this.txtSenderGroup.TabIndex = 1;
            // 
            // lblDocumentSender
            // 
            this.lblDocumentSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDocumentSender.Name = "lblDocumentSender";
            this.lblDocumentSender.TabIndex = 2;
            this.lblDocumentSender.Text = "Absender des Dokuments";
            this.lblDocumentSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDocumentSender
            // 
            this.txtDocumentSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDocumentSender.Name = "txtDocumentSender";
            this.txtDocumentSender.ReadOnly = true;
            this.txtDocumentSender.TabIndex = 3;
            // 
            // lblAssignedSenders
            // 
            this.lblAssignedSenders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAssignedSenders.Name = "lblAssignedSenders";
            this.lblAssignedSenders.TabIndex = 4;
            this.lblAssignedSenders.Text = "Zugeordnete Absender";
            this.lblAssignedSenders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // assignedSenderControl
            // 
            this.assignedSenderControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.assignedSenderControl.Name = "assignedSenderControl";
            this.assignedSenderControl.TabIndex = 5;
            // 
            // SupplierFieldElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.headlineLabel);
            this.Name = "SupplierFieldElementControl";
            this.Size = new System.Drawing.Size(858, 94);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
