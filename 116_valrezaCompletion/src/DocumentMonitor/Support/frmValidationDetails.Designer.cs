namespace valreza.Completion.DocumentMonitor.Support
{
  partial class frmValidationDetails
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmValidationDetails));
      this.dgDetails = new System.Windows.Forms.DataGridView();
      this.cmDetails = new System.Windows.Forms.ContextMenuStrip();
      this.tsmiCSVexport = new System.Windows.Forms.ToolStripMenuItem();
      this.btnSearch = new DevExpress.XtraEditors.SimpleButton();
      this.txtBarcodeOrDocumentId = new System.Windows.Forms.TextBox();
      this.cbStation = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblStationFilter = new System.Windows.Forms.Label();
      this.btnExportForSupport = new DevExpress.XtraEditors.SimpleButton();
      this.headlinePanel = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.analyzeButton = new DevExpress.XtraEditors.SimpleButton();
      this.cbRevision = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblRevision = new System.Windows.Forms.Label();
      this.cbLogFilter = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblLogFilter = new System.Windows.Forms.Label();
      this.barcodeSearchLabel = new System.Windows.Forms.Label();
      this.documentContainerDetailPanel = new DocumentContainerDetailPanel();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.toolTip1 = new System.Windows.Forms.ToolTip();
      ((System.ComponentModel.ISupportInitialize)(this.dgDetails)).BeginInit();
      this.cmDetails.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbStation.Properties)).BeginInit();
      this.headlinePanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbRevision.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLogFilter.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // dgDetails
      // 
      this.dgDetails.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
      this.dgDetails.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.dgDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgDetails.ContextMenuStrip = this.cmDetails;
      this.dgDetails.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgDetails.Location = new System.Drawing.Point(0, 0);
      this.dgDetails.Name = "dgDetails";
      this.dgDetails.Size = new System.Drawing.Size(913, 302);
      this.dgDetails.TabIndex = 0;
      this.dgDetails.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgDetails_CellPainting);
      this.dgDetails.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgDetails_RowEnter);
      this.dgDetails.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.dgDetails_PreviewKeyDown);
      // 
      // cmDetails
      // 
      this.cmDetails.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCSVexport});
      this.cmDetails.Name = "contextMenuStrip1";
      this.cmDetails.Size = new System.Drawing.Size(133, 26);
      // 
      // tsmiCSVexport
      // 
      this.tsmiCSVexport.Name = "tsmiCSVexport";
      this.tsmiCSVexport.Size = new System.Drawing.Size(132, 22);
      this.tsmiCSVexport.Text = "CSV Export";
      this.tsmiCSVexport.Click += new System.EventHandler(this.tsmiCSVexport_Click);
      // 
      // btnSearch
      // 
      this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSearch.Location = new System.Drawing.Point(405, 8);
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Size = new System.Drawing.Size(75, 23);
      this.btnSearch.TabIndex = 1;
      this.btnSearch.Text = "Suchen";
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      // 
      // txtBarcodeOrDocumentId
      // 
      this.txtBarcodeOrDocumentId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtBarcodeOrDocumentId.Location = new System.Drawing.Point(81, 9);
      this.txtBarcodeOrDocumentId.Name = "txtBarcodeOrDocumentId";
      this.txtBarcodeOrDocumentId.Size = new System.Drawing.Size(318, 21);
      this.txtBarcodeOrDocumentId.TabIndex = 0;
      this.txtBarcodeOrDocumentId.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtBarcodeOrDocumentId_PreviewKeyDown);
      // 
      // cbStation
      // 
      this.cbStation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbStation.Location = new System.Drawing.Point(593, 12);
      this.cbStation.Name = "cbStation";
      this.cbStation.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbStation.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbStation.Size = new System.Drawing.Size(120, 20);
      this.cbStation.TabIndex = 2;
      this.cbStation.SelectedIndexChanged += new System.EventHandler(this.cbStation_SelectedIndexChanged);
      // 
      // lblStationFilter
      // 
      this.lblStationFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblStationFilter.Location = new System.Drawing.Point(473, 16);
      this.lblStationFilter.Name = "lblStationFilter";
      this.lblStationFilter.Size = new System.Drawing.Size(108, 13);
      this.lblStationFilter.TabIndex = 3;
      this.lblStationFilter.Text = "Station:";
      this.lblStationFilter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblStationFilter.Click += new System.EventHandler(this.lblStationFilter_Click);
      // 
      // btnExportForSupport
      // 
      this.btnExportForSupport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnExportForSupport.Location = new System.Drawing.Point(719, 8);
      this.btnExportForSupport.Name = "btnExportForSupport";
      this.btnExportForSupport.Size = new System.Drawing.Size(172, 23);
      this.btnExportForSupport.TabIndex = 4;
      this.btnExportForSupport.Text = "Dokument für Support speichern";
      this.btnExportForSupport.Click += new System.EventHandler(this.btnExportForSupport_Click);
      // 
      // headlinePanel
      // 
      this.headlinePanel.Controls.Add(this.label1);
      this.headlinePanel.Controls.Add(this.analyzeButton);
      this.headlinePanel.Controls.Add(this.cbRevision);
      this.headlinePanel.Controls.Add(this.lblRevision);
      this.headlinePanel.Controls.Add(this.cbLogFilter);
      this.headlinePanel.Controls.Add(this.lblLogFilter);
      this.headlinePanel.Controls.Add(this.barcodeSearchLabel);
      this.headlinePanel.Controls.Add(this.btnSearch);
      this.headlinePanel.Controls.Add(this.txtBarcodeOrDocumentId);
      this.headlinePanel.Controls.Add(this.btnExportForSupport);
      this.headlinePanel.Controls.Add(this.cbStation);
      this.headlinePanel.Controls.Add(this.lblStationFilter);
      this.headlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.headlinePanel.Location = new System.Drawing.Point(0, 0);
      this.headlinePanel.Name = "headlinePanel";
      this.headlinePanel.Size = new System.Drawing.Size(913, 114);
      this.headlinePanel.TabIndex = 6;
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(512, 84);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(69, 22);
      this.label1.TabIndex = 12;
      this.label1.Text = "Hinweis:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // analyzeButton
      // 
      this.analyzeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.analyzeButton.Location = new System.Drawing.Point(719, 34);
      this.analyzeButton.Name = "analyzeButton";
      this.analyzeButton.Size = new System.Drawing.Size(172, 23);
      this.analyzeButton.TabIndex = 11;
      this.analyzeButton.Text = "Analysieren";
      this.analyzeButton.Visible = false;
      this.analyzeButton.Click += new System.EventHandler(this.analyzeButton_Click);
      // 
      // cbRevision
      // 
      this.cbRevision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbRevision.Location = new System.Drawing.Point(593, 63);
      this.cbRevision.Name = "cbRevision";
      this.cbRevision.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbRevision.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbRevision.Size = new System.Drawing.Size(120, 20);
      this.cbRevision.TabIndex = 10;
      this.cbRevision.Visible = false;
      this.cbRevision.SelectedIndexChanged += new System.EventHandler(this.cbRevision_SelectedIndexChanged);
      // 
      // lblRevision
      // 
      this.lblRevision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblRevision.Location = new System.Drawing.Point(473, 65);
      this.lblRevision.Name = "lblRevision";
      this.lblRevision.Size = new System.Drawing.Size(108, 13);
      this.lblRevision.TabIndex = 9;
      this.lblRevision.Text = "Revision:";
      this.lblRevision.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblRevision.Visible = false;
      this.lblRevision.Click += new System.EventHandler(this.lblRevision_Click);
      // 
      // cbLogFilter
      // 
      this.cbLogFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbLogFilter.Location = new System.Drawing.Point(593, 37);
      this.cbLogFilter.Name = "cbLogFilter";
      this.cbLogFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbLogFilter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbLogFilter.Size = new System.Drawing.Size(120, 20);
      this.cbLogFilter.TabIndex = 8;
      this.cbLogFilter.Visible = false;
      this.cbLogFilter.SelectedIndexChanged += new System.EventHandler(this.cbLogFilter_SelectedIndexChanged);
      // 
      // lblLogFilter
      // 
      this.lblLogFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblLogFilter.Location = new System.Drawing.Point(473, 39);
      this.lblLogFilter.Name = "lblLogFilter";
      this.lblLogFilter.Size = new System.Drawing.Size(108, 13);
      this.lblLogFilter.TabIndex = 7;
      this.lblLogFilter.Text = "Log-Filter:";
      this.lblLogFilter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblLogFilter.Visible = false;
      this.lblLogFilter.Click += new System.EventHandler(this.lblLogFilter_Click);
      // 
      // barcodeSearchLabel
      // 
      this.barcodeSearchLabel.Location = new System.Drawing.Point(3, 13);
      this.barcodeSearchLabel.Name = "barcodeSearchLabel";
      this.barcodeSearchLabel.Size = new System.Drawing.Size(72, 13);
      this.barcodeSearchLabel.TabIndex = 6;
      this.barcodeSearchLabel.Text = "Dokument:";
      this.barcodeSearchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // documentContainerDetailPanel
      // 
      this.documentContainerDetailPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.documentContainerDetailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.documentContainerDetailPanel.Location = new System.Drawing.Point(0, 0);
      this.documentContainerDetailPanel.Name = "documentContainerDetailPanel";
      this.documentContainerDetailPanel.ShowDocumentFromStatistic = false;
      this.documentContainerDetailPanel.Size = new System.Drawing.Size(913, 300);
      this.documentContainerDetailPanel.TabIndex = 5;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 114);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.dgDetails);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.documentContainerDetailPanel);
      this.splitContainer1.Size = new System.Drawing.Size(913, 606);
      this.splitContainer1.SplitterDistance = 302;
      this.splitContainer1.TabIndex = 7;
      // 
      // frmValidationDetails
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(913, 720);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.headlinePanel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(800, 720);
      this.Name = "frmValidationDetails";
      this.Text = "Details für das Dokument anzeigen";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmValidationDetails_KeyDown);
      ((System.ComponentModel.ISupportInitialize)(this.dgDetails)).EndInit();
      this.cmDetails.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.cbStation.Properties)).EndInit();
      this.headlinePanel.ResumeLayout(false);
      this.headlinePanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbRevision.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLogFilter.Properties)).EndInit();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.DataGridView dgDetails;
    private DevExpress.XtraEditors.SimpleButton btnSearch;
    private System.Windows.Forms.TextBox txtBarcodeOrDocumentId;
    private DevExpress.XtraEditors.ComboBoxEdit cbStation;
    private System.Windows.Forms.Label lblStationFilter;
    private DevExpress.XtraEditors.SimpleButton btnExportForSupport;
    private DocumentContainerDetailPanel documentContainerDetailPanel;
    private System.Windows.Forms.Panel headlinePanel;
    private System.Windows.Forms.Label barcodeSearchLabel;
    private System.Windows.Forms.ContextMenuStrip cmDetails;
    private System.Windows.Forms.ToolStripMenuItem tsmiCSVexport;
    private DevExpress.XtraEditors.ComboBoxEdit cbLogFilter;
    private System.Windows.Forms.Label lblLogFilter;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private DevExpress.XtraEditors.ComboBoxEdit cbRevision;
    private System.Windows.Forms.Label lblRevision;
    private System.Windows.Forms.ToolTip toolTip1;
    private DevExpress.XtraEditors.SimpleButton analyzeButton;
    private System.Windows.Forms.Label label1;
  }
}
