namespace valreza.CompletionV2.WinForm.Controls.Fields
{
    partial class FieldTextForm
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.fieldTextControl1 = new FieldTextControl();
            this.SuspendLayout();
            // 
            // fieldTextControl1
            // 
            this.fieldTextControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldTextControl1.Location = new System.Drawing.Point(0, 0);
            this.fieldTextControl1.Name = "fieldTextControl1";
            this.fieldTextControl1.Size = new System.Drawing.Size(613, 320);
            this.fieldTextControl1.TabIndex = 0;
            // 
            // FieldTextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 320);
            this.Controls.Add(this.fieldTextControl1);
            this.MinimumSize = new System.Drawing.Size(269, 148);
            this.Name = "FieldTextForm";
            this.Text = "Details";
            this.ResumeLayout(false);
        }

        #endregion

        private FieldTextControl fieldTextControl1;
    }
}
