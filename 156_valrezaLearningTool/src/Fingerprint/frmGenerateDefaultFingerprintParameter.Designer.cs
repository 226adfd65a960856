namespace valreza.LearningTool.Fingerprint
{
    partial class frmGenerateDefaultFingerprintParameter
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterLabel = new System.Windows.Forms.Label();
            this.cmbDefaultTypes = new System.Windows.Forms.ComboBox();
            this.btnGenerate = new DevExpress.XtraEditors.SimpleButton();
            this.lbInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // parameterLabel
            // 
            this.parameterLabel.AutoSize = true;
            this.parameterLabel.Location = new System.Drawing.Point(12, 9);
            this.parameterLabel.Name = "parameterLabel";
            this.parameterLabel.Size = new System.Drawing.Size(58, 13);
            this.parameterLabel.TabIndex = 0;
            this.parameterLabel.Text = "Parameter:";
            // 
            // cmbDefaultTypes
            // 
            this.cmbDefaultTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultTypes.Location = new System.Drawing.Point(87, 6);
            this.cmbDefaultTypes.Name = "cmbDefaultTypes";
            this.cmbDefaultTypes.Size = new System.Drawing.Size(176, 21);
            this.cmbDefaultTypes.TabIndex = 3;
            // 
            // btnGenerate
            // 
            this.btnGenerate.Location = new System.Drawing.Point(87, 33);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new System.Drawing.Size(84, 35);
            this.btnGenerate.TabIndex = 4;
            this.btnGenerate.Text = "Erzeugen";
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // lbInfo
            // 
            this.lbInfo.AutoSize = true;
            this.lbInfo.Location = new System.Drawing.Point(205, 44);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(25, 13);
            this.lbInfo.TabIndex = 5;
            this.lbInfo.Text = "Info";
            // 
            // frmGenerateDefaultFingerprintParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(271, 73);
            this.Controls.Add(this.lbInfo);
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.cmbDefaultTypes);
            this.Controls.Add(this.parameterLabel);
            this.Name = "frmGenerateDefaultFingerprintParameter";
            this.Text = "Parameter Generator";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label parameterLabel;
        private System.Windows.Forms.ComboBox cmbDefaultTypes;
        private DevExpress.XtraEditors.SimpleButton btnGenerate;
        private System.Windows.Forms.Label lbInfo;
    }
}
