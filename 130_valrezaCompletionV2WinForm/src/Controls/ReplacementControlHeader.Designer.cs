namespace valreza.CompletionV2.WinForm.Controls
{
    partial class ReplacementControlHeader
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
            this.lblText = new System.Windows.Forms.Label();
            this.lblErsetzen = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(4, 1);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(28, 13);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Text";
            // 
            // lblErsetzen
            // 
            this.lblErsetzen.AutoSize = true;
            this.lblErsetzen.Location = new System.Drawing.Point(220, 2);
            this.lblErsetzen.Name = "lblErsetzen";
            this.lblErsetzen.Size = new System.Drawing.Size(78, 13);
            this.lblErsetzen.TabIndex = 1;
            this.lblErsetzen.Text = "Ersetzen durch";
            // 
            // ReplacementControlHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblErsetzen);
            this.Controls.Add(this.lblText);
            this.Name = "ReplacementControlHeader";
            this.Size = new System.Drawing.Size(468, 17);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Label lblErsetzen;
    }
}
