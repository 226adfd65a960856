using System.Windows.Forms;
namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  partial class FormatControlBase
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
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(FormatControlBase));
      this.btnShowPreview = new DevExpress.XtraEditors.SimpleButton();
      this.btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.label1 = new System.Windows.Forms.Label();
      this.rtbPreview = new System.Windows.Forms.RichTextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.formatImportSettings1 = new valreza.LearningTool.UI.Admin.Controls.FormatControls.FormatImportSettings();
      this.SuspendLayout();
      // 
      // btnShowPreview
      // 
      this.btnShowPreview.Location = new System.Drawing.Point(524, 463);
      this.btnShowPreview.Name = "btnShowPreview";
      this.btnShowPreview.Size = new System.Drawing.Size(128, 23);
      this.btnShowPreview.TabIndex = 1;
      this.btnShowPreview.Text = "Vorschau";
      this.btnShowPreview.Click += new System.EventHandler(this.btnShowPreview_Click);
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(524, 492);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(128, 23);
      this.btnOK.TabIndex = 2;
      this.btnOK.Text = "Übernehmen";
      this.btnOK.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(11, 14);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(129, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "Format Einstellungen:";
      // 
      // rtbPreview
      // 
      this.rtbPreview.Location = new System.Drawing.Point(370, 30);
      this.rtbPreview.Name = "rtbPreview";
      this.rtbPreview.ReadOnly = true;
      this.rtbPreview.Size = new System.Drawing.Size(282, 427);
      this.rtbPreview.TabIndex = 4;
      this.rtbPreview.Text = "";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(367, 14);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(211, 13);
      this.label2.TabIndex = 5;
      this.label2.Text = "Vorschau (die ersten 1000 Einträge)";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label3.Location = new System.Drawing.Point(11, 108);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(126, 13);
      this.label3.TabIndex = 6;
      this.label3.Text = "Import Einstellungen:";
      // 
      // formatImportSettings1
      // 
      this.formatImportSettings1.Location = new System.Drawing.Point(3, 30);
      this.formatImportSettings1.Name = "formatImportSettings1";
      this.formatImportSettings1.Size = new System.Drawing.Size(256, 81);
      this.formatImportSettings1.TabIndex = 0;
      // 
      // FormatControlBase
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(660, 527);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.rtbPreview);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnShowPreview);
      this.Controls.Add(this.formatImportSettings1);
      this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
      this.Name = "FormatControlBase";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private FormatImportSettings formatImportSettings1;
    private DevExpress.XtraEditors.SimpleButton btnShowPreview;
    private DevExpress.XtraEditors.SimpleButton btnOK;
    private System.Windows.Forms.Label label1;
    private RichTextBox rtbPreview;
    private Label label2;
    private Label label3;
  }
}
