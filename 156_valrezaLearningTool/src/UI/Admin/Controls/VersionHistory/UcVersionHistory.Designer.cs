namespace valreza.LearningTool.UI.Admin.Controls.VersionHistory
{
  partial class UcVersionHistory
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
      dgvMainView = new System.Windows.Forms.DataGridView();
      ((System.ComponentModel.ISupportInitialize)dgvMainView).BeginInit();
      SuspendLayout();

      dgvMainView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      dgvMainView.Dock = System.Windows.Forms.DockStyle.Fill;
      dgvMainView.Location = new System.Drawing.Point(0, 0);
      dgvMainView.Name = "dgvMainView";
      dgvMainView.Size = new System.Drawing.Size(573, 416);
      dgvMainView.TabIndex = 1;

      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      AutoScroll = true;
      Controls.Add(dgvMainView);
      Name = "UcVersionHistory";
      Size = new System.Drawing.Size(573, 416);
      ((System.ComponentModel.ISupportInitialize)dgvMainView).EndInit();
      ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.DataGridView dgvMainView;
  }
}
