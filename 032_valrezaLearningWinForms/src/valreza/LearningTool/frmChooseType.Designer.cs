namespace valreza.LearningTool
{
    partial class frmChooseType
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.chkAssemblies = new System.Windows.Forms.CheckedListBox();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.upDownPanel = new System.Windows.Forms.Panel();
            this.actionPanel = new System.Windows.Forms.Panel();
            this.upDownPanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(165, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "Übernehmen";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Location = new System.Drawing.Point(275, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkAssemblies
            // 
            this.chkAssemblies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAssemblies.FormattingEnabled = true;
            this.chkAssemblies.Location = new System.Drawing.Point(0, 0);
            this.chkAssemblies.Name = "chkAssemblies";
            this.chkAssemblies.Size = new System.Drawing.Size(491, 317);
            this.chkAssemblies.TabIndex = 6;
            this.chkAssemblies.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkAssemblies_ItemCheck);
            this.chkAssemblies.SelectedIndexChanged += new System.EventHandler(this.chkAssemblies_SelectedIndexChanged);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnUp.Location = new System.Drawing.Point(9, 132);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(32, 23);
            this.btnUp.TabIndex = 7;
            this.btnUp.Text = "UP";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnDown.Location = new System.Drawing.Point(9, 161);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(32, 23);
            this.btnDown.TabIndex = 8;
            this.btnDown.Text = "DN";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // upDownPanel
            // 
            this.upDownPanel.Controls.Add(this.btnDown);
            this.upDownPanel.Controls.Add(this.btnUp);
            this.upDownPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.upDownPanel.Location = new System.Drawing.Point(491, 0);
            this.upDownPanel.Name = "upDownPanel";
            this.upDownPanel.Size = new System.Drawing.Size(53, 317);
            this.upDownPanel.TabIndex = 9;
            // 
            // actionPanel
            // 
            this.actionPanel.Controls.Add(this.btnCancel);
            this.actionPanel.Controls.Add(this.btnOK);
            this.actionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.actionPanel.Location = new System.Drawing.Point(0, 317);
            this.actionPanel.Name = "actionPanel";
            this.actionPanel.Size = new System.Drawing.Size(544, 45);
            this.actionPanel.TabIndex = 10;
            // 
            // frmChooseType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 362);
            this.Controls.Add(this.chkAssemblies);
            this.Controls.Add(this.upDownPanel);
            this.Controls.Add(this.actionPanel);
            this.MaximumSize = new System.Drawing.Size(1300, 900);
            this.MinimumSize = new System.Drawing.Size(350, 200);
            this.Name = "frmChooseType";
            this.ShowIcon = false;
            this.Text = "Typen auswählen";
            this.upDownPanel.ResumeLayout(false);
            this.actionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.CheckedListBox chkAssemblies;
        private DevExpress.XtraEditors.SimpleButton btnUp;
        private DevExpress.XtraEditors.SimpleButton btnDown;
        private System.Windows.Forms.Panel upDownPanel;
        private System.Windows.Forms.Panel actionPanel;
    }
}
