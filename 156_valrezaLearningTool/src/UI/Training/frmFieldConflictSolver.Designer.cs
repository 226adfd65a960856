namespace valreza.LearningTool.UI.Training {
    partial class frmFieldConflictSolver {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent() {
            this.ignoreButton = new DevExpress.XtraEditors.SimpleButton();
            this.checkButton = new DevExpress.XtraEditors.SimpleButton();
            this.trainButton = new DevExpress.XtraEditors.SimpleButton();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ignoreButton
            // 
            this.ignoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ignoreButton.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
            this.ignoreButton.Appearance.Options.UseFont = true;
            this.ignoreButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ignoreButton.Location = new System.Drawing.Point(572, 165);
            this.ignoreButton.Name = "ignoreButton";
            this.ignoreButton.Size = new System.Drawing.Size(147, 34);
            this.ignoreButton.TabIndex = 28;
            this.ignoreButton.TabStop = false;
            this.ignoreButton.Text = "Ignorieren";
            this.ignoreButton.Click += new System.EventHandler(this.ignoreButton_Click);
            // 
            // checkButton
            // 
            this.checkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkButton.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
            this.checkButton.Appearance.Options.UseFont = true;
            this.checkButton.Location = new System.Drawing.Point(725, 165);
            this.checkButton.Name = "checkButton";
            this.checkButton.Size = new System.Drawing.Size(147, 34);
            this.checkButton.TabIndex = 29;
            this.checkButton.TabStop = false;
            this.checkButton.Text = "Erneut prüfen";
            this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
            // 
            // trainButton
            // 
            this.trainButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.trainButton.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
            this.trainButton.Appearance.Options.UseFont = true;
            this.trainButton.Location = new System.Drawing.Point(12, 165);
            this.trainButton.Name = "trainButton";
            this.trainButton.Size = new System.Drawing.Size(147, 34);
            this.trainButton.TabIndex = 33;
            this.trainButton.TabStop = false;
            this.trainButton.Text = "Trainieren";
            this.trainButton.Visible = false;
            this.trainButton.Click += new System.EventHandler(this.trainButton_Click);
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.contentPanel.AutoScroll = true;
            this.contentPanel.Location = new System.Drawing.Point(12, 12);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(860, 147);
            this.contentPanel.TabIndex = 34;
            // 
            // frmFieldConflictSolver
            // 
            this.AcceptButton = this.checkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ignoreButton;
            this.ClientSize = new System.Drawing.Size(884, 211);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.trainButton);
            this.Controls.Add(this.ignoreButton);
            this.Controls.Add(this.checkButton);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(900, 250);
            this.Name = "frmFieldConflictSolver";
            this.Text = "Feldkonflikt";
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel contentPanel;
        private DevExpress.XtraEditors.SimpleButton ignoreButton;
        private DevExpress.XtraEditors.SimpleButton checkButton;
        private DevExpress.XtraEditors.SimpleButton trainButton;
    }
}
