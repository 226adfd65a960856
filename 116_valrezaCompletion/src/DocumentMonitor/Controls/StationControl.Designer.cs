namespace valreza.Completion.DocumentMonitor.Controls
{
  partial class StationControl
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

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lblStationname = new System.Windows.Forms.Label();
      this.lblActiveDocuments = new System.Windows.Forms.Label();
      this.lblStoppedDocuments = new System.Windows.Forms.Label();
      this.lblErrorDocuments = new System.Windows.Forms.Label();
      this.btnDeleteAll = new DevExpress.XtraEditors.SimpleButton();

      this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
      this.btnSuspend = new DevExpress.XtraEditors.SimpleButton();
      this.btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.inStationVerschiebenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.belegeAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.contextMenuStrip1.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
            this.lblStationname.AutoSize = true;
            this.lblStationname.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStationname.Location = new System.Drawing.Point(17, 14);
            this.lblStationname.Name = "lblStationname";
            this.lblStationname.Size = new System.Drawing.Size(97, 16);
            this.lblStationname.TabIndex = 0;
            this.lblStationname.Text = "Stationsname";
            this.lblStationname.Click += new System.EventHandler(this.lblStationname_Click);

            this.lblActiveDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblActiveDocuments.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActiveDocuments.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.lblActiveDocuments.Location = new System.Drawing.Point(9, 0);
            this.lblActiveDocuments.Name = "lblActiveDocuments";
            this.lblActiveDocuments.Size = new System.Drawing.Size(80, 23);
            this.lblActiveDocuments.TabIndex = 1;
            this.lblActiveDocuments.Text = "0";
            this.lblActiveDocuments.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblActiveDocuments.Click += new System.EventHandler(this.lblActiveDocuments_Click);

            this.lblStoppedDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblStoppedDocuments.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStoppedDocuments.ForeColor = System.Drawing.Color.Yellow;
            this.lblStoppedDocuments.Location = new System.Drawing.Point(95, 0);
            this.lblStoppedDocuments.Name = "lblStoppedDocuments";
            this.lblStoppedDocuments.Size = new System.Drawing.Size(80, 23);
            this.lblStoppedDocuments.TabIndex = 2;
            this.lblStoppedDocuments.Text = "0";
            this.lblStoppedDocuments.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblStoppedDocuments.Click += new System.EventHandler(this.lblStoppedDocuments_Click);

            this.lblErrorDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblErrorDocuments.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorDocuments.ForeColor = System.Drawing.Color.Red;
            this.lblErrorDocuments.Location = new System.Drawing.Point(181, 0);
            this.lblErrorDocuments.Name = "lblErrorDocuments";
            this.lblErrorDocuments.Size = new System.Drawing.Size(80, 23);
            this.lblErrorDocuments.TabIndex = 3;
            this.lblErrorDocuments.Text = "0";
            this.lblErrorDocuments.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblErrorDocuments.Click += new System.EventHandler(this.lblErrorDocuments_Click);

            this.btnDeleteAll.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDeleteAll.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteAll.Appearance.Options.UseFont = true;
            this.btnDeleteAll.Location = new System.Drawing.Point(473, 3);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(97, 23);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.Text = "Alle löschen";
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);

            this.btnActivate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnActivate.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnActivate.Appearance.Options.UseFont = true;
            this.btnActivate.Location = new System.Drawing.Point(267, 3);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(97, 23);
            this.btnActivate.TabIndex = 5;
            this.btnActivate.Text = "Alle aktivieren";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);

            this.btnSuspend.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSuspend.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSuspend.Appearance.Options.UseFont = true;
            this.btnSuspend.Location = new System.Drawing.Point(370, 3);
            this.btnSuspend.Name = "btnSuspend";
            this.btnSuspend.Size = new System.Drawing.Size(97, 23);
            this.btnSuspend.TabIndex = 6;
            this.btnSuspend.Text = "Alle anhalten";
            this.btnSuspend.Click += new System.EventHandler(this.btnSuspend_Click);

            this.btnMoreOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnMoreOptions.Location = new System.Drawing.Point(576, 3);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(36, 23);
            this.btnMoreOptions.TabIndex = 7;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);

            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inStationVerschiebenToolStripMenuItem,
            this.belegeAnzeigenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(214, 48);

            this.inStationVerschiebenToolStripMenuItem.Name = "inStationVerschiebenToolStripMenuItem";
            this.inStationVerschiebenToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.inStationVerschiebenToolStripMenuItem.Text = "Alle in Station verschieben";
            
            this.belegeAnzeigenToolStripMenuItem.Name = "belegeAnzeigenToolStripMenuItem";
            this.belegeAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.belegeAnzeigenToolStripMenuItem.Text = "Dokumente anzeigen";
            this.belegeAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.belegeAnzeigenToolStripMenuItem_Click);
            
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel1.Controls.Add(this.btnMoreOptions);
            this.flowLayoutPanel1.Controls.Add(this.btnDeleteAll);
            this.flowLayoutPanel1.Controls.Add(this.btnSuspend);
            this.flowLayoutPanel1.Controls.Add(this.btnActivate);
            this.flowLayoutPanel1.Controls.Add(this.lblErrorDocuments);
            this.flowLayoutPanel1.Controls.Add(this.lblStoppedDocuments);
            this.flowLayoutPanel1.Controls.Add(this.lblActiveDocuments);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(140, 8);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(615, 29);
            this.flowLayoutPanel1.TabIndex = 8;
            this.flowLayoutPanel1.Click += new System.EventHandler(this.flowLayoutPanel1_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Gray;
      this.Controls.Add(this.flowLayoutPanel1);
      this.Controls.Add(this.lblStationname);
      this.Name = "StationControl";
      this.Size = new System.Drawing.Size(758, 45);
            this.contextMenuStrip1.ResumeLayout(false);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblStationname;
    private System.Windows.Forms.Label lblActiveDocuments;
    private System.Windows.Forms.Label lblStoppedDocuments;
    private System.Windows.Forms.Label lblErrorDocuments;
    private DevExpress.XtraEditors.SimpleButton btnDeleteAll;
    private DevExpress.XtraEditors.SimpleButton btnActivate;
    private DevExpress.XtraEditors.SimpleButton btnSuspend;
    private DevExpress.XtraEditors.SimpleButton btnMoreOptions;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem inStationVerschiebenToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem belegeAnzeigenToolStripMenuItem;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
  }
}
