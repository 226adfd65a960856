namespace valreza.CompletionV2.WinForm.Controls
{
    partial class SearchRegionControl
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbRegionText = new System.Windows.Forms.TextBox();
            this.btnRemove = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbRegionText
            // 
            this.tbRegionText.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbRegionText.Location = new System.Drawing.Point(0, 0);
            this.tbRegionText.Multiline = true;
            this.tbRegionText.Name = "tbRegionText";
            this.tbRegionText.Size = new System.Drawing.Size(280, 124);
            this.tbRegionText.TabIndex = 0;
            this.tbRegionText.TextChanged += new System.EventHandler(this.tbRegionText_TextChanged);
            this.tbRegionText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbRegionText_MouseUp);
            // 
            // btnRemove
            // 
            this.btnRemove.AutoSize = true;
            this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemove.Image = global::valreza.CompletionV2.WinForm.Properties.Resources.ico_del;
            this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnRemove.Location = new System.Drawing.Point(280, 0);
            this.btnRemove.MinimumSize = new System.Drawing.Size(24, 24);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(24, 24);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // SearchRegionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Controls.Add(this.tbRegionText);
            this.Controls.Add(this.btnRemove);
            this.Name = "SearchRegionControl";
            this.Size = new System.Drawing.Size(304, 127);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbRegionText;
        private System.Windows.Forms.Label btnRemove;
    }
}
