namespace valreza.LearningTool.UI
{
    partial class TrainingListEntryHeadlineControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrainingListEntryHeadlineControl));
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.informationPanel = new System.Windows.Forms.Panel();
            this.lblQuotaOfDocumentfields = new System.Windows.Forms.Label();
            this.lblSortAutomaticRecognition = new System.Windows.Forms.Label();
            this.openDocumentsPanel = new System.Windows.Forms.Panel();
            this.lblCountOpenDocuments = new System.Windows.Forms.Label();
            this.lblSortCountTraining = new System.Windows.Forms.Label();
            this.documentsExportedPanel = new System.Windows.Forms.Panel();
            this.lblCountAllExportedDocuments = new System.Windows.Forms.Label();
            this.lblSortExportCount = new System.Windows.Forms.Label();
            this.senderNamePanel = new System.Windows.Forms.Panel();
            this.lblSenderName = new System.Windows.Forms.Label();
            this.lblSortName = new System.Windows.Forms.Label();
            this.senderNumberPanel = new System.Windows.Forms.Panel();
            this.lblSenderNumber = new System.Windows.Forms.Label();
            this.lblSortNumber = new System.Windows.Forms.Label();
            this.pnlTrainingActions = new System.Windows.Forms.Panel();
            this.knowledgePanel = new System.Windows.Forms.Panel();
            this.lblQuotaOfRulefields = new System.Windows.Forms.Label();
            this.lblSortKnowledgeQuote = new System.Windows.Forms.Label();
            this.darkQuotePanel = new System.Windows.Forms.Panel();
            this.lblQuotaOfAutomaticExport = new System.Windows.Forms.Label();
            this.lblSortDarkProcessingQuota = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.informationPanel.SuspendLayout();
            this.openDocumentsPanel.SuspendLayout();
            this.documentsExportedPanel.SuspendLayout();
            this.senderNamePanel.SuspendLayout();
            this.senderNumberPanel.SuspendLayout();
            this.knowledgePanel.SuspendLayout();
            this.darkQuotePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 9;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.tableLayoutPanel1.Controls.Add(this.informationPanel, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.openDocumentsPanel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.documentsExportedPanel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.senderNamePanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.senderNumberPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlTrainingActions, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.knowledgePanel, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.darkQuotePanel, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(960, 50);
            this.tableLayoutPanel1.TabIndex = 22;
            // 
            // informationPanel
            // 
            this.informationPanel.Controls.Add(this.lblQuotaOfDocumentfields);
            this.informationPanel.Controls.Add(this.lblSortAutomaticRecognition);
            this.informationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.informationPanel.Location = new System.Drawing.Point(377, 3);
            this.informationPanel.Name = "informationPanel";
            this.informationPanel.Size = new System.Drawing.Size(144, 44);
            this.informationPanel.TabIndex = 24;
            // 
            // lblQuotaOfDocumentfields
            // 
            this.lblQuotaOfDocumentfields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfDocumentfields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfDocumentfields.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfDocumentfields.Location = new System.Drawing.Point(18, 0);
            this.lblQuotaOfDocumentfields.Name = "lblQuotaOfDocumentfields";
            this.lblQuotaOfDocumentfields.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfDocumentfields.Size = new System.Drawing.Size(126, 44);
            this.lblQuotaOfDocumentfields.TabIndex = 0;
            this.lblQuotaOfDocumentfields.Text = "Quote*\r\nDokumentenfelder";
            this.lblQuotaOfDocumentfields.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortAutomaticRecognition
            // 
            this.lblSortAutomaticRecognition.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortAutomaticRecognition.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortAutomaticRecognition.Image = ((System.Drawing.Image)(resources.GetObject("lblSortAutomaticRecognition.Image")));
            this.lblSortAutomaticRecognition.Location = new System.Drawing.Point(0, 0);
            this.lblSortAutomaticRecognition.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortAutomaticRecognition.Name = "lblSortAutomaticRecognition";
            this.lblSortAutomaticRecognition.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortAutomaticRecognition.Size = new System.Drawing.Size(18, 44);
            this.lblSortAutomaticRecognition.TabIndex = 21;
            this.lblSortAutomaticRecognition.Click += new System.EventHandler(this.lblSortProdQuota_Click);
            // 
            // openDocumentsPanel
            // 
            this.openDocumentsPanel.Controls.Add(this.lblCountOpenDocuments);
            this.openDocumentsPanel.Controls.Add(this.lblSortCountTraining);
            this.openDocumentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openDocumentsPanel.Location = new System.Drawing.Point(177, 3);
            this.openDocumentsPanel.Name = "openDocumentsPanel";
            this.openDocumentsPanel.Size = new System.Drawing.Size(94, 44);
            this.openDocumentsPanel.TabIndex = 24;
            // 
            // lblCountOpenDocuments
            // 
            this.lblCountOpenDocuments.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCountOpenDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountOpenDocuments.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountOpenDocuments.Location = new System.Drawing.Point(18, 0);
            this.lblCountOpenDocuments.Name = "lblCountOpenDocuments";
            this.lblCountOpenDocuments.Padding = new System.Windows.Forms.Padding(1);
            this.lblCountOpenDocuments.Size = new System.Drawing.Size(76, 44);
            this.lblCountOpenDocuments.TabIndex = 0;
            this.lblCountOpenDocuments.Text = "Noch nicht exportiert";
            this.lblCountOpenDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortCountTraining
            // 
            this.lblSortCountTraining.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortCountTraining.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortCountTraining.Image = ((System.Drawing.Image)(resources.GetObject("lblSortCountTraining.Image")));
            this.lblSortCountTraining.Location = new System.Drawing.Point(0, 0);
            this.lblSortCountTraining.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortCountTraining.Name = "lblSortCountTraining";
            this.lblSortCountTraining.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortCountTraining.Size = new System.Drawing.Size(18, 44);
            this.lblSortCountTraining.TabIndex = 21;
            this.lblSortCountTraining.Click += new System.EventHandler(this.lblSortDocCount_Click);
            // 
            // documentsExportedPanel
            // 
            this.documentsExportedPanel.Controls.Add(this.lblCountAllExportedDocuments);
            this.documentsExportedPanel.Controls.Add(this.lblSortExportCount);
            this.documentsExportedPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentsExportedPanel.Location = new System.Drawing.Point(277, 3);
            this.documentsExportedPanel.Name = "documentsExportedPanel";
            this.documentsExportedPanel.Size = new System.Drawing.Size(94, 44);
            this.documentsExportedPanel.TabIndex = 24;
            // 
            // lblCountAllExportedDocuments
            // 
            this.lblCountAllExportedDocuments.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCountAllExportedDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountAllExportedDocuments.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountAllExportedDocuments.Location = new System.Drawing.Point(18, 0);
            this.lblCountAllExportedDocuments.Name = "lblCountAllExportedDocuments";
            this.lblCountAllExportedDocuments.Padding = new System.Windows.Forms.Padding(1);
            this.lblCountAllExportedDocuments.Size = new System.Drawing.Size(76, 44);
            this.lblCountAllExportedDocuments.TabIndex = 0;
            this.lblCountAllExportedDocuments.Text = "Insgesamt exportiert";
            this.lblCountAllExportedDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortExportCount
            // 
            this.lblSortExportCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortExportCount.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortExportCount.Image = ((System.Drawing.Image)(resources.GetObject("lblSortExportCount.Image")));
            this.lblSortExportCount.Location = new System.Drawing.Point(0, 0);
            this.lblSortExportCount.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortExportCount.Name = "lblSortExportCount";
            this.lblSortExportCount.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortExportCount.Size = new System.Drawing.Size(18, 44);
            this.lblSortExportCount.TabIndex = 21;
            this.lblSortExportCount.Click += new System.EventHandler(this.lblSortExportedCount_Click);
            // 
            // senderNamePanel
            // 
            this.senderNamePanel.Controls.Add(this.lblSenderName);
            this.senderNamePanel.Controls.Add(this.lblSortName);
            this.senderNamePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.senderNamePanel.Location = new System.Drawing.Point(43, 3);
            this.senderNamePanel.Name = "senderNamePanel";
            this.senderNamePanel.Size = new System.Drawing.Size(128, 44);
            this.senderNamePanel.TabIndex = 24;
            // 
            // lblSenderName
            // 
            this.lblSenderName.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSenderName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSenderName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSenderName.Location = new System.Drawing.Point(18, 0);
            this.lblSenderName.Name = "lblSenderName";
            this.lblSenderName.Padding = new System.Windows.Forms.Padding(1);
            this.lblSenderName.Size = new System.Drawing.Size(110, 44);
            this.lblSenderName.TabIndex = 0;
            this.lblSenderName.Text = "Absender";
            this.lblSenderName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortName
            // 
            this.lblSortName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortName.Image = ((System.Drawing.Image)(resources.GetObject("lblSortName.Image")));
            this.lblSortName.Location = new System.Drawing.Point(0, 0);
            this.lblSortName.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortName.Name = "lblSortName";
            this.lblSortName.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortName.Size = new System.Drawing.Size(18, 44);
            this.lblSortName.TabIndex = 21;
            this.lblSortName.Click += new System.EventHandler(this.lblSortSupplierName_Click);
            // 
            // senderNumberPanel
            // 
            this.senderNumberPanel.Controls.Add(this.lblSenderNumber);
            this.senderNumberPanel.Controls.Add(this.lblSortNumber);
            this.senderNumberPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.senderNumberPanel.Location = new System.Drawing.Point(3, 3);
            this.senderNumberPanel.Name = "senderNumberPanel";
            this.senderNumberPanel.Size = new System.Drawing.Size(34, 44);
            this.senderNumberPanel.TabIndex = 24;
            // 
            // lblSenderNumber
            // 
            this.lblSenderNumber.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSenderNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSenderNumber.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSenderNumber.Location = new System.Drawing.Point(18, 0);
            this.lblSenderNumber.Name = "lblSenderNumber";
            this.lblSenderNumber.Padding = new System.Windows.Forms.Padding(1);
            this.lblSenderNumber.Size = new System.Drawing.Size(16, 44);
            this.lblSenderNumber.TabIndex = 0;
            this.lblSenderNumber.Text = "#";
            this.lblSenderNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortNumber
            // 
            this.lblSortNumber.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortNumber.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortNumber.Image = ((System.Drawing.Image)(resources.GetObject("lblSortNumber.Image")));
            this.lblSortNumber.Location = new System.Drawing.Point(0, 0);
            this.lblSortNumber.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortNumber.Name = "lblSortNumber";
            this.lblSortNumber.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortNumber.Size = new System.Drawing.Size(18, 44);
            this.lblSortNumber.TabIndex = 21;
            this.lblSortNumber.Click += new System.EventHandler(this.lblSortSupplierNumber_Click);
            // 
            // pnlTrainingActions
            // 
            this.pnlTrainingActions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTrainingActions.Location = new System.Drawing.Point(867, 3);
            this.pnlTrainingActions.Name = "pnlTrainingActions";
            this.pnlTrainingActions.Size = new System.Drawing.Size(90, 44);
            this.pnlTrainingActions.TabIndex = 25;
            // 
            // knowledgePanel
            // 
            this.knowledgePanel.Controls.Add(this.lblQuotaOfRulefields);
            this.knowledgePanel.Controls.Add(this.lblSortKnowledgeQuote);
            this.knowledgePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.knowledgePanel.Location = new System.Drawing.Point(527, 3);
            this.knowledgePanel.Name = "knowledgePanel";
            this.knowledgePanel.Size = new System.Drawing.Size(144, 44);
            this.knowledgePanel.TabIndex = 26;
            // 
            // lblQuotaOfRulefields
            // 
            this.lblQuotaOfRulefields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfRulefields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfRulefields.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfRulefields.Location = new System.Drawing.Point(18, 0);
            this.lblQuotaOfRulefields.Name = "lblQuotaOfRulefields";
            this.lblQuotaOfRulefields.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfRulefields.Size = new System.Drawing.Size(126, 44);
            this.lblQuotaOfRulefields.TabIndex = 1;
            this.lblQuotaOfRulefields.Text = "Quote* \r\nRegelfelder";
            this.lblQuotaOfRulefields.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQuotaOfRulefields.Click += new System.EventHandler(this.label2_Click);
            // 
            // lblSortKnowledgeQuote
            // 
            this.lblSortKnowledgeQuote.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortKnowledgeQuote.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortKnowledgeQuote.Image = ((System.Drawing.Image)(resources.GetObject("lblSortKnowledgeQuote.Image")));
            this.lblSortKnowledgeQuote.Location = new System.Drawing.Point(0, 0);
            this.lblSortKnowledgeQuote.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortKnowledgeQuote.Name = "lblSortKnowledgeQuote";
            this.lblSortKnowledgeQuote.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortKnowledgeQuote.Size = new System.Drawing.Size(18, 44);
            this.lblSortKnowledgeQuote.TabIndex = 22;
            this.lblSortKnowledgeQuote.Click += new System.EventHandler(this.lblSortKnowledgeQuote_Click);
            // 
            // darkQuotePanel
            // 
            this.darkQuotePanel.Controls.Add(this.lblQuotaOfAutomaticExport);
            this.darkQuotePanel.Controls.Add(this.lblSortDarkProcessingQuota);
            this.darkQuotePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.darkQuotePanel.Location = new System.Drawing.Point(677, 3);
            this.darkQuotePanel.Name = "darkQuotePanel";
            this.darkQuotePanel.Size = new System.Drawing.Size(144, 44);
            this.darkQuotePanel.TabIndex = 24;
            // 
            // lblQuotaOfAutomaticExport
            // 
            this.lblQuotaOfAutomaticExport.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblQuotaOfAutomaticExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuotaOfAutomaticExport.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuotaOfAutomaticExport.Location = new System.Drawing.Point(18, 0);
            this.lblQuotaOfAutomaticExport.Name = "lblQuotaOfAutomaticExport";
            this.lblQuotaOfAutomaticExport.Padding = new System.Windows.Forms.Padding(1);
            this.lblQuotaOfAutomaticExport.Size = new System.Drawing.Size(126, 44);
            this.lblQuotaOfAutomaticExport.TabIndex = 0;
            this.lblQuotaOfAutomaticExport.Text = "Quote* automatischer Export";
            this.lblQuotaOfAutomaticExport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortDarkProcessingQuota
            // 
            this.lblSortDarkProcessingQuota.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortDarkProcessingQuota.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortDarkProcessingQuota.Image = global::valreza.LearningTool.Properties.Resources.ico_sort;
            this.lblSortDarkProcessingQuota.Location = new System.Drawing.Point(0, 0);
            this.lblSortDarkProcessingQuota.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortDarkProcessingQuota.Name = "lblSortDarkProcessingQuota";
            this.lblSortDarkProcessingQuota.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortDarkProcessingQuota.Size = new System.Drawing.Size(18, 44);
            this.lblSortDarkProcessingQuota.TabIndex = 21;
            this.lblSortDarkProcessingQuota.Click += new System.EventHandler(this.lblSortSuppQuota_Click);
            // 
            // TrainingListEntryHeadlineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximumSize = new System.Drawing.Size(2000, 50);
            this.MinimumSize = new System.Drawing.Size(200, 50);
            this.Name = "TrainingListEntryHeadlineControl";
            this.Size = new System.Drawing.Size(960, 50);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.informationPanel.ResumeLayout(false);
            this.openDocumentsPanel.ResumeLayout(false);
            this.documentsExportedPanel.ResumeLayout(false);
            this.senderNamePanel.ResumeLayout(false);
            this.senderNumberPanel.ResumeLayout(false);
            this.knowledgePanel.ResumeLayout(false);
            this.darkQuotePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel darkQuotePanel;
        private System.Windows.Forms.Label lblQuotaOfAutomaticExport;
        private System.Windows.Forms.Label lblSortDarkProcessingQuota;
        private System.Windows.Forms.Panel informationPanel;
        private System.Windows.Forms.Label lblQuotaOfDocumentfields;
        private System.Windows.Forms.Label lblSortAutomaticRecognition;
        private System.Windows.Forms.Panel openDocumentsPanel;
        private System.Windows.Forms.Label lblCountOpenDocuments;
        private System.Windows.Forms.Label lblSortCountTraining;
        private System.Windows.Forms.Panel documentsExportedPanel;
        private System.Windows.Forms.Label lblCountAllExportedDocuments;
        private System.Windows.Forms.Label lblSortExportCount;
        private System.Windows.Forms.Panel senderNamePanel;
        private System.Windows.Forms.Label lblSenderName;
        private System.Windows.Forms.Label lblSortName;
        private System.Windows.Forms.Panel senderNumberPanel;
        private System.Windows.Forms.Label lblSenderNumber;
        private System.Windows.Forms.Label lblSortNumber;
        private System.Windows.Forms.Panel pnlTrainingActions;
        private System.Windows.Forms.Label lblQuotaOfRulefields;
        private System.Windows.Forms.Panel knowledgePanel;
        private System.Windows.Forms.Label lblSortKnowledgeQuote;
    }
}
