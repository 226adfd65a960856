namespace valreza.CompletionV2.WinForm.Supplier
{
    partial class ClientControl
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

        private void InitializeComponent()
        {
            this.addressControl1 = new valreza.CompletionV2.WinForm.Supplier.Address.AddressControl();
            this.lblCaption = new System.Windows.Forms.Label();
            this.recognitionSourceIcon = new valreza.CompletionV2.WinForm.BaseControls.RecognitionSourceIcon();
            this.numberPanel = new System.Windows.Forms.Panel();
            this.txtContactNumber = new System.Windows.Forms.TextBox();
            this.lblContactNumber = new System.Windows.Forms.Label();
            this.numberPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // addressControl1
            // 
            this.addressControl1.Location = new System.Drawing.Point(3, 63);
            this.addressControl1.Name = "addressControl1";
            this.addressControl1.Size = new System.Drawing.Size(353, 82);
            this.addressControl1.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(3, 3);
            this.lblCaption.Margin = new System.Windows.Forms.Padding(3);
            this.lblCaption.MinimumSize = new System.Drawing.Size(120, 23);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(120, 29);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "Mandant:";
            // 
            // recognitionSourceIcon
            // 
            this.recognitionSourceIcon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.recognitionSourceIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.recognitionSourceIcon.Location = new System.Drawing.Point(93, 30);
            this.recognitionSourceIcon.Name = "recognitionSourceIcon";
            this.recognitionSourceIcon.Size = new System.Drawing.Size(32, 32);
            this.recognitionSourceIcon.TabIndex = 45;
            // 
            // numberPanel
            // 
            this.numberPanel.Controls.Add(this.txtContactNumber);
            this.numberPanel.Location = new System.Drawing.Point(127, 33);
            this.numberPanel.Margin = new System.Windows.Forms.Padding(0);
            this.numberPanel.Name = "numberPanel";
            this.numberPanel.Size = new System.Drawing.Size(229, 27);
            this.numberPanel.TabIndex = 44;
            // 
            // txtContactNumber
            // 
            this.txtContactNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtContactNumber.BackColor = System.Drawing.SystemColors.Control;
            this.txtContactNumber.Enabled = false;
            this.txtContactNumber.Location = new System.Drawing.Point(3, 3);
            this.txtContactNumber.Name = "txtContactNumber";
            this.txtContactNumber.Size = new System.Drawing.Size(223, 21);
            this.txtContactNumber.TabIndex = 1;
            this.txtContactNumber.TextChanged += new System.EventHandler(this.txtContactNumber_TextChanged);
            this.txtContactNumber.Enter += new System.EventHandler(this.txtContactNumber_Enter);
            this.txtContactNumber.Leave += new System.EventHandler(this.txtContactNumber_Leave);
            this.txtContactNumber.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtContactNumber_MouseDoubleClick);
            // 
            // lblContactNumber
            // 
            this.lblContactNumber.AutoSize = true;
            this.lblContactNumber.Location = new System.Drawing.Point(8, 38);
            this.lblContactNumber.Name = "lblContactNumber";
            this.lblContactNumber.Size = new System.Drawing.Size(50, 13);
            this.lblContactNumber.TabIndex = 43;
            this.lblContactNumber.Text = "Nummer:";
            // 
            // ClientControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.recognitionSourceIcon);
            this.Controls.Add(this.numberPanel);
            this.Controls.Add(this.lblContactNumber);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.addressControl1);
            this.Name = "ClientControl";
            this.Size = new System.Drawing.Size(367, 150);
            this.numberPanel.ResumeLayout(false);
            this.numberPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private valreza.CompletionV2.WinForm.Supplier.Address.AddressControl addressControl1;
        private System.Windows.Forms.Label lblCaption;
        private valreza.CompletionV2.WinForm.BaseControls.RecognitionSourceIcon recognitionSourceIcon;
        private System.Windows.Forms.Panel numberPanel;
        private System.Windows.Forms.TextBox txtContactNumber;
        private System.Windows.Forms.Label lblContactNumber;
    }
}
