namespace valreza.Learning.WinForms.Lookups
{
    partial class ConflictCheckForm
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
            this.conflictCheckControl1 = new valreza.Learning.WinForms.Lookups.ConflictCheckControl();
            this.SuspendLayout();
            // 
            // conflictCheckControl1
            // 
            this.conflictCheckControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conflictCheckControl1.Location = new System.Drawing.Point(0, 0);
            this.conflictCheckControl1.Name = "conflictCheckControl1";
            this.conflictCheckControl1.Size = new System.Drawing.Size(660, 489);
            this.conflictCheckControl1.TabIndex = 0;
            // 
            // ConflictCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 489);
            this.Controls.Add(this.conflictCheckControl1);
            this.Name = "ConflictCheckForm";
            this.Text = "Konflikte lösen";
            this.ResumeLayout(false);
        }

        private valreza.Learning.WinForms.Lookups.ConflictCheckControl conflictCheckControl1;
    }
}
