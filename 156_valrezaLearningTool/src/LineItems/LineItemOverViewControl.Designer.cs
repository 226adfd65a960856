namespace valreza.LearningTool.LineItems
{
  partial class LineItemOverviewControl
  {
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Panel lineItemOverviewPanel;
    private System.Windows.Forms.Label trainedCellsLabel;
    private System.Windows.Forms.Label lineItemTypeLabel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.ToolTip trainedCellsToolTip;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lineItemOverviewPanel = new System.Windows.Forms.Panel();
      this.trainedCellsLabel = new System.Windows.Forms.Label();
      this.lineItemTypeLabel = new System.Windows.Forms.Label();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.trainedCellsToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lineItemOverviewPanel
      // 
      this.lineItemOverviewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lineItemOverviewPanel.AutoScroll = true;
      this.lineItemOverviewPanel.Location = new System.Drawing.Point(3, 72);
      this.lineItemOverviewPanel.Name = "lineItemOverviewPanel";
      this.lineItemOverviewPanel.Size = new System.Drawing.Size(676, 488);
      this.lineItemOverviewPanel.TabIndex = 7;
      // 
      // trainedCellsLabel
      // 
      this.trainedCellsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.trainedCellsLabel.Location = new System.Drawing.Point(123, 0);
      this.trainedCellsLabel.Name = "trainedCellsLabel";
      this.trainedCellsLabel.Size = new System.Drawing.Size(349, 63);
      this.trainedCellsLabel.TabIndex = 3;
      this.trainedCellsLabel.Text = "Trainierter Inhalt";
      this.trainedCellsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lineItemTypeLabel
      // 
      this.lineItemTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lineItemTypeLabel.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F);
      this.lineItemTypeLabel.Location = new System.Drawing.Point(3, 0);
      this.lineItemTypeLabel.Name = "lineItemTypeLabel";
      this.lineItemTypeLabel.Size = new System.Drawing.Size(114, 63);
      this.lineItemTypeLabel.TabIndex = 2;
      this.lineItemTypeLabel.Text = "Zeilentyp";
      this.lineItemTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 3;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel1.Controls.Add(this.trainedCellsLabel, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.lineItemTypeLabel, 0, 0);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(675, 63);
      this.tableLayoutPanel1.TabIndex = 24;
      // 
      // LineItemOverviewControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.lineItemOverviewPanel);
      this.Name = "LineItemOverviewControl";
      this.Size = new System.Drawing.Size(682, 563);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
