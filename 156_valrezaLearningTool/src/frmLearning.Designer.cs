namespace valreza.LearningTool
{
    partial class frmLearning
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblAssistentType;
        private System.Windows.Forms.Panel headlinePanel;
        private MainLearningControl mainLearningControl;
        private System.Windows.Forms.Label lblLogout;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label loggedInLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tlpProduktAndType;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLearning));
            this.headlinePanel = new System.Windows.Forms.Panel();
            this.tlpProduktAndType = new System.Windows.Forms.TableLayoutPanel();
            this.lblAssistentType = new System.Windows.Forms.Label();
            this.lblProductName = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblLogout = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.loggedInLabel = new System.Windows.Forms.Label();
            this.mainLearningControl = new MainLearningControl();
            this.headlinePanel.SuspendLayout();
            this.tlpProduktAndType.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // headlinePanel
            // 
            this.headlinePanel.BackColor = System.Drawing.Color.FromArgb(24, 36, 89);
            this.headlinePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.headlinePanel.Controls.Add(this.tlpProduktAndType);
            this.headlinePanel.Controls.Add(this.tableLayoutPanel1);
            this.headlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlinePanel.Location = new System.Drawing.Point(0, 0);
            this.headlinePanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.headlinePanel.Name = "headlinePanel";
            this.headlinePanel.Size = new System.Drawing.Size(1105, 39);
            this.headlinePanel.TabIndex = 0;
            this.headlinePanel.Click += new System.EventHandler(this.headlinePanel_Click);
            // 
            // tlpProduktAndType
            // 
            this.tlpProduktAndType.ColumnCount = 3;
            this.tlpProduktAndType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpProduktAndType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProduktAndType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpProduktAndType.Controls.Add(this.lblAssistentType, 1, 0);
            this.tlpProduktAndType.Controls.Add(this.lblProductName, 0, 0);
            this.tlpProduktAndType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpProduktAndType.Location = new System.Drawing.Point(0, 0);
            this.tlpProduktAndType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tlpProduktAndType.Name = "tlpProduktAndType";
            this.tlpProduktAndType.RowCount = 1;
            this.tlpProduktAndType.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProduktAndType.Size = new System.Drawing.Size(949, 39);
            this.tlpProduktAndType.TabIndex = 3;
            this.tlpProduktAndType.Click += new System.EventHandler(this.headlinePanel_Click);
            // 
            // lblAssistentType
            // 
            this.lblAssistentType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAssistentType.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lblAssistentType.ForeColor = System.Drawing.Color.White;
            this.lblAssistentType.Location = new System.Drawing.Point(103, 0);
            this.lblAssistentType.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblAssistentType.Name = "lblAssistentType";
            this.lblAssistentType.Size = new System.Drawing.Size(820, 39);
            this.lblAssistentType.TabIndex = 3;
            this.lblAssistentType.Text = "Buchhalter / Postverteiler";
            this.lblAssistentType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAssistentType.Click += new System.EventHandler(this.headlinePanel_Click);
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblProductName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lblProductName.ForeColor = System.Drawing.Color.White;
            this.lblProductName.Location = new System.Drawing.Point(3, 0);
            this.lblProductName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(100, 39);
            this.lblProductName.TabIndex = 4;
            this.lblProductName.Text = "VALREZA";
            this.lblProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblProductName.Click += new System.EventHandler(this.headlinePanel_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblLogout, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUser, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.loggedInLabel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(949, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(156, 39);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // lblLogout
            // 
            this.lblLogout.AutoSize = true;
            this.lblLogout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblLogout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLogout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblLogout.ForeColor = System.Drawing.Color.FromArgb(224, 230, 236);
            this.lblLogout.Location = new System.Drawing.Point(81, 0);
            this.lblLogout.Name = "lblLogout";
            this.lblLogout.Size = new System.Drawing.Size(72, 39);
            this.lblLogout.TabIndex = 0;
            this.lblLogout.Text = "   Abmelden   ";
            this.lblLogout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLogout.Click += new System.EventHandler(this.lblLogout_Click);
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUser.ForeColor = System.Drawing.Color.FromArgb(224, 230, 236);
            this.lblUser.Location = new System.Drawing.Point(75, 0);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(1, 39);
            this.lblUser.TabIndex = 2;
            this.lblUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUser.Click += new System.EventHandler(this.lblUser_Click);
            // 
            // loggedInLabel
            // 
            this.loggedInLabel.AutoSize = true;
            this.loggedInLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.loggedInLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loggedInLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.loggedInLabel.ForeColor = System.Drawing.Color.FromArgb(224, 230, 236);
            this.loggedInLabel.Location = new System.Drawing.Point(3, 0);
            this.loggedInLabel.Name = "loggedInLabel";
            this.loggedInLabel.Size = new System.Drawing.Size(66, 39);
            this.loggedInLabel.TabIndex = 1;
            this.loggedInLabel.Text = "Angemeldet:";
            this.loggedInLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mainLearningControl
            // 
            this.mainLearningControl.BackColor = System.Drawing.Color.FromArgb(224, 230, 236);
            this.mainLearningControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLearningControl.Location = new System.Drawing.Point(0, 39);
            this.mainLearningControl.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.mainLearningControl.Name = "mainLearningControl";
            this.mainLearningControl.Prefix = null;
            this.mainLearningControl.Size = new System.Drawing.Size(1105, 825);
            this.mainLearningControl.TabIndex = 1;
            // 
            // frmLearning
            // 
            this.Appearance.ForeColor = System.Drawing.Color.FromArgb(24, 36, 89);
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1105, 864);
            this.Controls.Add(this.mainLearningControl);
            this.Controls.Add(this.headlinePanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.MinimumSize = new System.Drawing.Size(740, 740);
            this.Name = "frmLearning";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.frmLearning_Load);
            this.Resize += new System.EventHandler(this.frmLearning_Resize);
            this.headlinePanel.ResumeLayout(false);
            this.headlinePanel.PerformLayout();
            this.tlpProduktAndType.ResumeLayout(false);
            this.tlpProduktAndType.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
