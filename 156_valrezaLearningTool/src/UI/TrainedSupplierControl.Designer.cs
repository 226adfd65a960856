namespace valreza.LearningTool.UI
{
    partial class TrainedSupplierControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlRecogntionQuota = new System.Windows.Forms.Panel();
            this.chartProductionQuota = new DevExpress.XtraCharts.ChartControl();
            this.pcWaitcursor = new System.Windows.Forms.PictureBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.pnlTrainingActions = new System.Windows.Forms.Panel();
            this.btnRemoveTrainedRulesForSender = new System.Windows.Forms.Panel();
            this.chkIgnoreStatistic = new DevExpress.XtraEditors.CheckEdit();
            this.btnTrainSupplier = new DevExpress.XtraEditors.SimpleButton();
            this.lblCountAll = new System.Windows.Forms.Label();
            this.lblSupplierNumber = new System.Windows.Forms.Label();
            this.lblPercentSupplier = new System.Windows.Forms.Label();
            this.lblCountTraining = new System.Windows.Forms.Label();
            this.lblSupplierName = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteRulesOnly = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSendergroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuForTraining = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dokumenteFürSupportSpeichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel2.SuspendLayout();
            this.pnlRecogntionQuota.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursor)).BeginInit();
            this.pnlTrainingActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreStatistic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.contextMenu.SuspendLayout();
            this.contextMenuForTraining.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 7;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 84F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 78F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 192F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.tableLayoutPanel2.Controls.Add(this.lblSupplierName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlRecogntionQuota, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlTrainingActions, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblCountAll, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSupplierNumber, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblPercentSupplier, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblCountTraining, 3, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(825, 71);
            this.tableLayoutPanel2.TabIndex = 26;
            // 
            // pnlRecogntionQuota
            // 
            this.pnlRecogntionQuota.Controls.Add(this.chartProductionQuota);
            this.pnlRecogntionQuota.Controls.Add(this.pcWaitcursor);
            this.pnlRecogntionQuota.Controls.Add(this.lblComment);
            this.pnlRecogntionQuota.Controls.Add(this.lblWarning);
            this.pnlRecogntionQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRecogntionQuota.Location = new System.Drawing.Point(408, 3);
            this.pnlRecogntionQuota.Name = "pnlRecogntionQuota";
            this.pnlRecogntionQuota.Size = new System.Drawing.Size(186, 65);
            this.pnlRecogntionQuota.TabIndex = 28;
            // 
            // chartProductionQuota
            // 
            this.chartProductionQuota.BackColor = System.Drawing.Color.Transparent;
            this.chartProductionQuota.BorderOptions.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartProductionQuota.DataBindings = null;
            this.chartProductionQuota.Legend.Name = "Default Legend";
            this.chartProductionQuota.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartProductionQuota.Location = new System.Drawing.Point(7, 3);
            this.chartProductionQuota.Name = "chartProductionQuota";
            this.chartProductionQuota.PaletteName = "Palette 1";
            this.chartProductionQuota.PaletteRepository.Add("Palette 1", new DevExpress.XtraCharts.Palette("Palette 1", DevExpress.XtraCharts.PaletteScaleMode.Repeat, new DevExpress.XtraCharts.PaletteEntry[] {
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.Silver, System.Drawing.Color.Silver),
                new DevExpress.XtraCharts.PaletteEntry(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))))}));
            pieSeriesLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            pieSeriesLabel1.Border.Color = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            pieSeriesLabel1.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Empty;
            pieSeriesLabel1.LineVisibility = DevExpress.Utils.DefaultBoolean.True;
            pieSeriesLabel1.Position = DevExpress.XtraCharts.PieSeriesLabelPosition.Inside;
            pieSeriesLabel1.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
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
            // pcWaitcursor
            // 
            this.pcWaitcursor.Image = global::valreza.LearningTool.Properties.Resources.waitcursor1;
            this.pcWaitcursor.InitialImage = null;
            this.pcWaitcursor.Location = new System.Drawing.Point(16, 14);
            this.pcWaitcursor.Name = "pcWaitcursor";
            this.pcWaitcursor.Size = new System.Drawing.Size(36, 36);
            this.pcWaitcursor.TabIndex = 58;
            this.pcWaitcursor.TabStop = false;
            this.pcWaitcursor.Visible = false;
            // 
            // lblComment
            // 
            this.lblComment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblComment.Image = global::valreza.LearningTool.Properties.Resources.CAD_Piktogramm_RGB_dunkelgrau_Sprechblase_1_42x42;
            this.lblComment.Location = new System.Drawing.Point(130, 12);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(42, 42);
            this.lblComment.TabIndex = 57;
            this.lblComment.Click += new System.EventHandler(this.lblComment_Click);
            // 
            // lblWarning
            // 
            this.lblWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarning.ForeColor = System.Drawing.Color.Red;
            this.lblWarning.Location = new System.Drawing.Point(74, 15);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(29, 36);
            this.lblWarning.TabIndex = 7;
            this.lblWarning.Text = "!";
            this.lblWarning.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlTrainingActions
            // 
            this.pnlTrainingActions.Controls.Add(this.btnRemoveTrainedRulesForSender);
            this.pnlTrainingActions.Controls.Add(this.chkIgnoreStatistic);
            this.pnlTrainingActions.Controls.Add(this.btnTrainSupplier);
            this.pnlTrainingActions.Location = new System.Drawing.Point(732, 3);
            this.pnlTrainingActions.Name = "pnlTrainingActions";
            this.pnlTrainingActions.Size = new System.Drawing.Size(79, 64);
            this.pnlTrainingActions.TabIndex = 6;
            // 
            // btnRemoveTrainedRulesForSender
            // 
            this.btnRemoveTrainedRulesForSender.BackgroundImage = global::valreza.LearningTool.Properties.Resources.ico_del;
            this.btnRemoveTrainedRulesForSender.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemoveTrainedRulesForSender.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemoveTrainedRulesForSender.Location = new System.Drawing.Point(8, 36);
            this.btnRemoveTrainedRulesForSender.Name = "btnRemoveTrainedRulesForSender";
            this.btnRemoveTrainedRulesForSender.Size = new System.Drawing.Size(23, 20);
            this.btnRemoveTrainedRulesForSender.TabIndex = 16;
            this.btnRemoveTrainedRulesForSender.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // chkIgnoreStatistic
            // 
            this.chkIgnoreStatistic.Location = new System.Drawing.Point(48, 39);
            this.chkIgnoreStatistic.Name = "chkIgnoreStatistic";
            this.chkIgnoreStatistic.Properties.Caption = "";
            this.chkIgnoreStatistic.Size = new System.Drawing.Size(19, 19);
            this.chkIgnoreStatistic.TabIndex = 6;
            this.chkIgnoreStatistic.CheckedChanged += new System.EventHandler(this.chkIgnoreStat_CheckedChanged);
            // 
            // btnTrainSupplier
            // 
            this.btnTrainSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTrainSupplier.Location = new System.Drawing.Point(3, 5);
            this.btnTrainSupplier.Name = "btnTrainSupplier";
            this.btnTrainSupplier.Size = new System.Drawing.Size(73, 25);
            this.btnTrainSupplier.TabIndex = 15;
            this.btnTrainSupplier.Text = "Trainieren";
            this.btnTrainSupplier.Click += new System.EventHandler(this.btnTrain_Click);
            this.btnTrainSupplier.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTrainSupplier_MouseDown);
            // 
            // lblCountAll
            // 
            this.lblCountAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountAll.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountAll.Location = new System.Drawing.Point(246, 0);
            this.lblCountAll.Margin = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.lblCountAll.Name = "lblCountAll";
            this.lblCountAll.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.lblCountAll.Size = new System.Drawing.Size(80, 71);
            this.lblCountAll.TabIndex = 8;
            this.lblCountAll.Text = "0";
            this.lblCountAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSupplierNumber
            // 
            this.lblSupplierNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSupplierNumber.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSupplierNumber.Location = new System.Drawing.Point(3, 0);
            this.lblSupplierNumber.Name = "lblSupplierNumber";
            this.lblSupplierNumber.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.lblSupplierNumber.Size = new System.Drawing.Size(114, 71);
            this.lblSupplierNumber.TabIndex = 2;
            this.lblSupplierNumber.Text = "000000000";
            this.lblSupplierNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSupplierNumber.MouseEnter += new System.EventHandler(this.lblSupplierNumber_MouseEnter);
            // 
            // lblPercentSupplier
            // 
            this.lblPercentSupplier.AutoSize = true;
            this.lblPercentSupplier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPercentSupplier.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPercentSupplier.Location = new System.Drawing.Point(600, 0);
            this.lblPercentSupplier.Name = "lblPercentSupplier";
            this.lblPercentSupplier.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblPercentSupplier.Size = new System.Drawing.Size(126, 71);
            this.lblPercentSupplier.TabIndex = 13;
            this.lblPercentSupplier.Text = "0 %";
            this.lblPercentSupplier.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCountTraining
            // 
            this.lblCountTraining.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountTraining.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F);
            this.lblCountTraining.Location = new System.Drawing.Point(330, 0);
            this.lblCountTraining.Name = "lblCountTraining";
            this.lblCountTraining.Padding = new System.Windows.Forms.Padding(0, 0, 14, 0);
            this.lblCountTraining.Size = new System.Drawing.Size(72, 71);
            this.lblCountTraining.TabIndex = 29;
            this.lblCountTraining.Text = "0";
            this.lblCountTraining.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSupplierName
            // 
            this.lblSupplierName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSupplierName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSupplierName.Location = new System.Drawing.Point(123, 0);
            this.lblSupplierName.Name = "lblSupplierName";
            this.lblSupplierName.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblSupplierName.Size = new System.Drawing.Size(117, 71);
            this.lblSupplierName.TabIndex = 3;
            this.lblSupplierName.Text = "<NAME>";
            this.lblSupplierName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSupplierName.Click += new System.EventHandler(this.lblSupplierName_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeleteRulesOnly,
            this.tsmiDeleteAll,
            this.deleteSendergroupToolStripMenuItem});
            this.contextMenu.Name = "contextMenuForTraining";
            this.contextMenu.Size = new System.Drawing.Size(190, 70);
            // 
            // tsmiDeleteRulesOnly
            // 
            this.tsmiDeleteRulesOnly.Name = "tsmiDeleteRulesOnly";
            this.tsmiDeleteRulesOnly.Size = new System.Drawing.Size(189, 22);
            this.tsmiDeleteRulesOnly.Text = "Nur Regeln löschen";
            this.tsmiDeleteRulesOnly.Click += new System.EventHandler(this.deleteRulesOnlyToolStripMenuItem_Click);
            // 
            // tsmiDeleteAll
            // 
            this.tsmiDeleteAll.Name = "tsmiDeleteAll";
            this.tsmiDeleteAll.Size = new System.Drawing.Size(189, 22);
            this.tsmiDeleteAll.Text = "Alles löschen";
            this.tsmiDeleteAll.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // deleteSendergroupToolStripMenuItem
            // 
            this.deleteSendergroupToolStripMenuItem.Name = "deleteSendergroupToolStripMenuItem";
            this.deleteSendergroupToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.deleteSendergroupToolStripMenuItem.Text = "Gruppierung auflösen";
            this.deleteSendergroupToolStripMenuItem.Visible = false;
            this.deleteSendergroupToolStripMenuItem.Click += new System.EventHandler(this.deleteSendergroupToolStripMenuItem_Click);
            // 
            // contextMenuForTraining
            // 
            this.contextMenuForTraining.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dokumenteFürSupportSpeichernToolStripMenuItem});
            this.contextMenuForTraining.Name = "contextMenuForTraining";
            this.contextMenuForTraining.Size = new System.Drawing.Size(254, 26);
            // 
            // dokumenteFürSupportSpeichernToolStripMenuItem
            // 
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Name = "dokumenteFürSupportSpeichernToolStripMenuItem";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Text = "Dokumente für Support speichern";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Click += new System.EventHandler(this.dokumenteFürSupportSpeichernToolStripMenuItem_Click);
            // 
            // TrainedSupplierControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "TrainedSupplierControl";
            this.Size = new System.Drawing.Size(825, 71);
            this.SizeChanged += new System.EventHandler(this.TrainedSupplierControl_SizeChanged);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.pnlRecogntionQuota.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pieSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartProductionQuota)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcWaitcursor)).EndInit();
            this.pnlTrainingActions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreStatistic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.contextMenu.ResumeLayout(false);
            this.contextMenuForTraining.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblSupplierNumber;
        private System.Windows.Forms.Label lblSupplierName;
        private System.Windows.Forms.Label lblCountAll;
        private System.Windows.Forms.Label lblPercentSupplier;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        public DevExpress.XtraEditors.SimpleButton btnTrainSupplier;
        private DevExpress.XtraCharts.ChartControl chartProductionQuota;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel pnlRecogntionQuota;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblCountTraining;
        public System.Windows.Forms.Panel pnlTrainingActions;
        public DevExpress.XtraEditors.CheckEdit chkIgnoreStatistic;
        public System.Windows.Forms.Panel btnRemoveTrainedRulesForSender;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.PictureBox pcWaitcursor;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteRulesOnly;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteAll;
        private System.Windows.Forms.ToolStripMenuItem deleteSendergroupToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuForTraining;
        private System.Windows.Forms.ToolStripMenuItem dokumenteFürSupportSpeichernToolStripMenuItem;
    }
}
