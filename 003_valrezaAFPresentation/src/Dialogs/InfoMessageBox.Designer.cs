namespace valreza.AF.Presentation.Dialogs
{
    partial class InfoMessageBox
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoMessageBox));
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.lblHeadInfo = new System.Windows.Forms.Label();
            this.txtDetailedInfo = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClose.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Appearance.Options.UseFont = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(360, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "OK";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblHeadInfo
            // 
            this.lblHeadInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeadInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeadInfo.Location = new System.Drawing.Point(0, 0);
            this.lblHeadInfo.Name = "lblHeadInfo";
            this.lblHeadInfo.Size = new System.Drawing.Size(795, 72);
            this.lblHeadInfo.TabIndex = 1;
            this.lblHeadInfo.Text = "lblHeadInfo";
            // 
            // txtDetailedInfo
            // 
            this.txtDetailedInfo.AcceptsReturn = true;
            this.txtDetailedInfo.AcceptsTab = true;
            this.txtDetailedInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDetailedInfo.Location = new System.Drawing.Point(0, 0);
            this.txtDetailedInfo.Multiline = true;
            this.txtDetailedInfo.Name = "txtDetailedInfo";
            this.txtDetailedInfo.ReadOnly = true;
            this.txtDetailedInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetailedInfo.Size = new System.Drawing.Size(795, 455);
            this.txtDetailedInfo.TabIndex = 2;
            this.txtDetailedInfo.Text = "txtDetailedInfo";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.lblHeadInfo);
            this.splitContainer1.Panel2.Controls.Add(this.txtDetailedInfo);
            this.splitContainer1.Size = new System.Drawing.Size(795, 534);
            this.splitContainer1.SplitterDistance = 75;
            this.splitContainer1.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 534);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(795, 32);
            this.panel1.TabIndex = 5;
            // 
            // InfoMessageBox
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(795, 566);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(260, 130);
            this.Name = "InfoMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Info";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.SimpleButton btnClose;
        private System.Windows.Forms.Label lblHeadInfo;
        private System.Windows.Forms.TextBox txtDetailedInfo;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
    }
}
