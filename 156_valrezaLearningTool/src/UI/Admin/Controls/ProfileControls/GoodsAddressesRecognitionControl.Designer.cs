namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class GoodsAddressesRecognitionControl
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
            this.chkReceiverCompany = new DevExpress.XtraEditors.CheckEdit();
            this.chkReceiverCreditors = new DevExpress.XtraEditors.CheckEdit();
            this.chkReceiverDebitors = new DevExpress.XtraEditors.CheckEdit();
            this.chkSenderCreditors = new DevExpress.XtraEditors.CheckEdit();
            this.chkSenderCompany = new DevExpress.XtraEditors.CheckEdit();
            this.gpSenderData = new System.Windows.Forms.GroupBox();
            this.grpPersonalAccountsSender = new System.Windows.Forms.GroupBox();
            this.chkSenderDebitors = new DevExpress.XtraEditors.CheckEdit();
            this.gpReceiverData = new System.Windows.Forms.GroupBox();
            this.grpPersonalAccountsReceiver = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.infoIcon = new System.Windows.Forms.Label();
            this.infoText = new System.Windows.Forms.Label();
            this.gpSenderData.SuspendLayout();
            this.grpPersonalAccountsSender.SuspendLayout();
            this.gpReceiverData.SuspendLayout();
            this.grpPersonalAccountsReceiver.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkReceiverCompany
            // 
            this.chkReceiverCompany.AutoSize = true;
            this.chkReceiverCompany.Location = new System.Drawing.Point(6, 23);
            this.chkReceiverCompany.Name = "chkReceiverCompany";
            this.chkReceiverCompany.Size = new System.Drawing.Size(57, 17);
            this.chkReceiverCompany.TabIndex = 24;
            this.chkReceiverCompany.Text = "Firmen";
            this.chkReceiverCompany.CheckedChanged += new System.EventHandler(this.chkReceiverCompany_CheckedChanged);
            // 
            // chkReceiverCreditors
            // 
            this.chkReceiverCreditors.AutoSize = true;
            this.chkReceiverCreditors.Location = new System.Drawing.Point(6, 27);
            this.chkReceiverCreditors.Name = "chkReceiverCreditors";
            this.chkReceiverCreditors.Size = new System.Drawing.Size(74, 17);
            this.chkReceiverCreditors.TabIndex = 25;
            this.chkReceiverCreditors.Text = "Kreditoren";
            this.chkReceiverCreditors.CheckedChanged += new System.EventHandler(this.chkReceiverCreditors_CheckedChanged);
            // 
            // chkReceiverDebitors
            // 
            this.chkReceiverDebitors.AutoSize = true;
            this.chkReceiverDebitors.Location = new System.Drawing.Point(6, 50);
            this.chkReceiverDebitors.Name = "chkReceiverDebitors";
            this.chkReceiverDebitors.Size = new System.Drawing.Size(72, 17);
            this.chkReceiverDebitors.TabIndex = 26;
            this.chkReceiverDebitors.Text = "Debitoren";
            this.chkReceiverDebitors.CheckedChanged += new System.EventHandler(this.chkReceiverDebitors_CheckedChanged);
            // 
            // chkSenderCreditors
            // 
            this.chkSenderCreditors.AutoSize = true;
            this.chkSenderCreditors.Location = new System.Drawing.Point(6, 27);
            this.chkSenderCreditors.Name = "chkSenderCreditors";
            this.chkSenderCreditors.Size = new System.Drawing.Size(74, 17);
            this.chkSenderCreditors.TabIndex = 28;
            this.chkSenderCreditors.Text = "Kreditoren";
            this.chkSenderCreditors.CheckedChanged += new System.EventHandler(this.chkSenderCreditors_CheckedChanged);
            // 
            // chkSenderCompany
            // 
            this.chkSenderCompany.AutoSize = true;
            this.chkSenderCompany.Location = new System.Drawing.Point(6, 23);
            this.chkSenderCompany.Name = "chkSenderCompany";
            this.chkSenderCompany.Size = new System.Drawing.Size(57, 17);
            this.chkSenderCompany.TabIndex = 27;
            this.chkSenderCompany.Text = "Firmen";
            this.chkSenderCompany.CheckedChanged += new System.EventHandler(this.chkSenderCompany_CheckedChanged);
            // 
            // gpSenderData
            // 
            this.gpSenderData.Controls.Add(this.grpPersonalAccountsSender);
            this.gpSenderData.Controls.Add(this.chkSenderCompany);
            this.gpSenderData.Location = new System.Drawing.Point(159, 3);
            this.gpSenderData.Name = "gpSenderData";
            this.gpSenderData.Size = new System.Drawing.Size(150, 137);
            this.gpSenderData.TabIndex = 30;
            this.gpSenderData.TabStop = false;
            this.gpSenderData.Text = "Absenderdaten";
            // 
            // grpPersonalAccountsSender
            // 
            this.grpPersonalAccountsSender.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPersonalAccountsSender.Controls.Add(this.chkSenderDebitors);
            this.grpPersonalAccountsSender.Controls.Add(this.chkSenderCreditors);
            this.grpPersonalAccountsSender.Location = new System.Drawing.Point(6, 46);
            this.grpPersonalAccountsSender.Name = "grpPersonalAccountsSender";
            this.grpPersonalAccountsSender.Size = new System.Drawing.Size(138, 80);
            this.grpPersonalAccountsSender.TabIndex = 46;
            this.grpPersonalAccountsSender.TabStop = false;
            this.grpPersonalAccountsSender.Text = "Personenkonten";
            // 
            // chkSenderDebitors
            // 
            this.chkSenderDebitors.AutoSize = true;
            this.chkSenderDebitors.Location = new System.Drawing.Point(6, 50);
            this.chkSenderDebitors.Name = "chkSenderDebitors";
            this.chkSenderDebitors.Size = new System.Drawing.Size(72, 17);
            this.chkSenderDebitors.TabIndex = 29;
            this.chkSenderDebitors.Text = "Debitoren";
            this.chkSenderDebitors.CheckedChanged += new System.EventHandler(this.chkSenderDebitors_CheckedChanged);
            // 
            // gpReceiverData
            // 
            this.gpReceiverData.Controls.Add(this.grpPersonalAccountsReceiver);
            this.gpReceiverData.Controls.Add(this.chkReceiverCompany);
            this.gpReceiverData.Location = new System.Drawing.Point(3, 3);
            this.gpReceiverData.Name = "gpReceiverData";
            this.gpReceiverData.Size = new System.Drawing.Size(150, 137);
            this.gpReceiverData.TabIndex = 31;
            this.gpReceiverData.TabStop = false;
            this.gpReceiverData.Text = "Empfängerdaten";
            // 
            // grpPersonalAccountsReceiver
            // 
            this.grpPersonalAccountsReceiver.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPersonalAccountsReceiver.Controls.Add(this.chkReceiverCreditors);
            this.grpPersonalAccountsReceiver.Controls.Add(this.chkReceiverDebitors);
            this.grpPersonalAccountsReceiver.Location = new System.Drawing.Point(6, 46);
            this.grpPersonalAccountsReceiver.Name = "grpPersonalAccountsReceiver";
            this.grpPersonalAccountsReceiver.Size = new System.Drawing.Size(138, 80);
            this.grpPersonalAccountsReceiver.TabIndex = 27;
            this.grpPersonalAccountsReceiver.TabStop = false;
            this.grpPersonalAccountsReceiver.Text = "Personenkonten";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.infoIcon, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.infoText, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 146);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(530, 130);
            this.tableLayoutPanel2.TabIndex = 45;
            // 
            // infoIcon
            // 
            this.infoIcon.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Warning_16x16_72;
            this.infoIcon.Location = new System.Drawing.Point(3, 0);
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.Size = new System.Drawing.Size(21, 21);
            this.infoIcon.TabIndex = 75;
            // 
            // infoText
            // 
            this.infoText.AutoSize = true;
            this.infoText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoText.Location = new System.Drawing.Point(30, 3);
            this.infoText.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.infoText.Name = "infoText";
            this.infoText.Size = new System.Drawing.Size(497, 127);
            this.infoText.TabIndex = 43;
            this.infoText.Text = "Eine Änderung dieser Einstellung(en) erfordert es, dass die entsprechenden Adress" +
    "daten neu generiert bzw. aktualisiert werden. Dies wird grundsätzlich bei jedem " +
    "Stammdatenimport durchgeführt.";
            // 
            // GoodsAddressesRecognitionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.gpReceiverData);
            this.Controls.Add(this.gpSenderData);
            this.Name = "GoodsAddressesRecognitionControl";
            this.Size = new System.Drawing.Size(536, 279);
            this.gpSenderData.ResumeLayout(false);
            this.gpSenderData.PerformLayout();
            this.grpPersonalAccountsSender.ResumeLayout(false);
            this.grpPersonalAccountsSender.PerformLayout();
            this.gpReceiverData.ResumeLayout(false);
            this.gpReceiverData.PerformLayout();
            this.grpPersonalAccountsReceiver.ResumeLayout(false);
            this.grpPersonalAccountsReceiver.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit chkSenderDebitors;
        private DevExpress.XtraEditors.CheckEdit chkReceiverCompany;
        private DevExpress.XtraEditors.CheckEdit chkReceiverCreditors;
        private DevExpress.XtraEditors.CheckEdit chkReceiverDebitors;
        private DevExpress.XtraEditors.CheckEdit chkSenderCreditors;
        private DevExpress.XtraEditors.CheckEdit chkSenderCompany;
        private System.Windows.Forms.GroupBox gpSenderData;
        private System.Windows.Forms.GroupBox gpReceiverData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label infoIcon;
        private System.Windows.Forms.Label infoText;
        private System.Windows.Forms.GroupBox grpPersonalAccountsSender;
        private System.Windows.Forms.GroupBox grpPersonalAccountsReceiver;
    }
}
