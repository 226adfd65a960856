namespace valreza.Learning.WinForms.Lookups
{
    partial class ConflictCheckControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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
            this.pElements = new System.Windows.Forms.Panel();
            this.listSwitcherControl1 = new valreza.AF.Presentation.ListSwitcherControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnResolved = new DevExpress.XtraEditors.SimpleButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pElements
            // 
            this.pElements.AutoScroll = true;
            this.pElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pElements.Location = new System.Drawing.Point(0, 0);
            this.pElements.Name = "pElements";
            this.pElements.Size = new System.Drawing.Size(652, 391);
            this.pElements.TabIndex = 3;
            // 
            // listSwitcherControl1
            // 
            this.listSwitcherControl1.Beschriftung = "Regeln";
            this.listSwitcherControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listSwitcherControl1.Location = new System.Drawing.Point(0, 391);
            this.listSwitcherControl1.Name = "listSwitcherControl1";
            this.listSwitcherControl1.Size = new System.Drawing.Size(652, 48);
            this.listSwitcherControl1.TabIndex = 4;
            this.listSwitcherControl1.TypeOfPanelToCreate = null;
            this.listSwitcherControl1.ViewingCountPerGroup = 5;
            this.listSwitcherControl1.PanelControlAdded += new valreza.AF.Presentation.PanelControlAddedEventHandler(this.listSwitcherControl1_PanelControlAdded);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnResolved);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 439);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(652, 43);
            this.panel1.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(491, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(152, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnResolved
            // 
            this.btnResolved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResolved.Location = new System.Drawing.Point(333, 9);
            this.btnResolved.Name = "btnResolved";
            this.btnResolved.Size = new System.Drawing.Size(152, 23);
            this.btnResolved.TabIndex = 0;
            this.btnResolved.Text = "Gelöst";
            this.btnResolved.Click += new System.EventHandler(this.btnResolved_Click);
            // 
            // ConflictCheckControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pElements);
            this.Controls.Add(this.listSwitcherControl1);
            this.Controls.Add(this.panel1);
            this.Name = "ConflictCheckControl";
            this.Size = new System.Drawing.Size(652, 482);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pElements;
        private valreza.AF.Presentation.ListSwitcherControl listSwitcherControl1;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnResolved;
    }
}
