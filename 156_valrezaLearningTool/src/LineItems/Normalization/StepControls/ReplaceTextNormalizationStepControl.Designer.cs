namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  partial class ReplaceTextNormalizationStepControl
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
      this.btnRemoveTextReplacement = new DevExpress.XtraEditors.SimpleButton();
      this.btnAddTextReplacement = new DevExpress.XtraEditors.SimpleButton();
      this.lstReplaceExplicit = new System.Windows.Forms.ListBox();
      this.lblTextToReplace = new System.Windows.Forms.Label();
      this.tbTextTarget = new System.Windows.Forms.TextBox();
      this.tbTextReplacement = new System.Windows.Forms.TextBox();
      this.lblReplacementText = new System.Windows.Forms.Label();
      this.lblStepTitle = new System.Windows.Forms.Label();
      this.cbAbortAfterFirstMatch = new DevExpress.XtraEditors.CheckEdit();
      ((System.ComponentModel.ISupportInitialize)(this.cbAbortAfterFirstMatch.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // btnRemoveTextReplacement
      // 
      this.btnRemoveTextReplacement.ImageOptions.Image = global::valreza.LearningTool.Properties.Resources.Cancel_color;
      this.btnRemoveTextReplacement.ImageOptions.ImageIndex = 0;
      this.btnRemoveTextReplacement.Location = new System.Drawing.Point(397, 42);
      this.btnRemoveTextReplacement.Name = "btnRemoveTextReplacement";
      this.btnRemoveTextReplacement.Size = new System.Drawing.Size(24, 24);
      this.btnRemoveTextReplacement.TabIndex = 79;
      this.btnRemoveTextReplacement.Click += new System.EventHandler(this.btnRemoveCharReplacement_Click);
      // 
      // btnAddTextReplacement
      // 
      this.btnAddTextReplacement.ImageOptions.Image = global::valreza.LearningTool.Properties.Resources._1289225112_add_small;
      this.btnAddTextReplacement.ImageOptions.ImageIndex = 0;
      this.btnAddTextReplacement.Location = new System.Drawing.Point(157, 42);
      this.btnAddTextReplacement.Name = "btnAddTextReplacement";
      this.btnAddTextReplacement.Size = new System.Drawing.Size(24, 24);
      this.btnAddTextReplacement.TabIndex = 78;
      this.btnAddTextReplacement.Click += new System.EventHandler(this.btnAddCharReplacement_Click);
      // 
      // lstReplaceExplicit
      // 
      this.lstReplaceExplicit.FormattingEnabled = true;
      this.lstReplaceExplicit.Location = new System.Drawing.Point(199, 42);
      this.lstReplaceExplicit.Name = "lstReplaceExplicit";
      this.lstReplaceExplicit.Size = new System.Drawing.Size(192, 108);
      this.lstReplaceExplicit.TabIndex = 44;
      this.lstReplaceExplicit.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstReplaceExplicit_MouseClick);
      // 
      // lblTextToReplace
      // 
      this.lblTextToReplace.AutoSize = true;
      this.lblTextToReplace.Location = new System.Drawing.Point(18, 42);
      this.lblTextToReplace.Margin = new System.Windows.Forms.Padding(0);
      this.lblTextToReplace.Name = "lblTextToReplace";
      this.lblTextToReplace.Size = new System.Drawing.Size(102, 13);
      this.lblTextToReplace.TabIndex = 39;
      this.lblTextToReplace.Text = "Zu ersetzender Text";
      // 
      // tbTextTarget
      // 
      this.tbTextTarget.Location = new System.Drawing.Point(18, 58);
      this.tbTextTarget.Name = "tbTextTarget";
      this.tbTextTarget.Size = new System.Drawing.Size(114, 20);
      this.tbTextTarget.TabIndex = 40;
      // 
      // tbTextReplacement
      // 
      this.tbTextReplacement.Location = new System.Drawing.Point(18, 105);
      this.tbTextReplacement.Name = "tbTextReplacement";
      this.tbTextReplacement.Size = new System.Drawing.Size(113, 20);
      this.tbTextReplacement.TabIndex = 41;
      // 
      // lblReplacementText
      // 
      this.lblReplacementText.AutoSize = true;
      this.lblReplacementText.Location = new System.Drawing.Point(18, 88);
      this.lblReplacementText.Name = "lblReplacementText";
      this.lblReplacementText.Size = new System.Drawing.Size(76, 13);
      this.lblReplacementText.TabIndex = 43;
      this.lblReplacementText.Text = "Ersetzungstext";
      // 
      // lblStepTitle
      // 
      this.lblStepTitle.AutoSize = true;
      this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
      this.lblStepTitle.Name = "lblStepTitle";
      this.lblStepTitle.Size = new System.Drawing.Size(71, 13);
      this.lblStepTitle.TabIndex = 45;
      this.lblStepTitle.Text = "Text ersetzen";
      // 
      // cbAbortAfterFirstMatch
      // 
      this.cbAbortAfterFirstMatch.Location = new System.Drawing.Point(18, 156);
      this.cbAbortAfterFirstMatch.Name = "cbAbortAfterFirstMatch";
      this.cbAbortAfterFirstMatch.Properties.Caption = "Nach erstem Treffer abbrechen";
      this.cbAbortAfterFirstMatch.Size = new System.Drawing.Size(373, 19);
      this.cbAbortAfterFirstMatch.TabIndex = 80;
      this.cbAbortAfterFirstMatch.CheckedChanged += new System.EventHandler(this.cbAbortAfterFirstMatch_CheckedChanged);
      // 
      // ReplaceTextNormalizationStepControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbAbortAfterFirstMatch);
      this.Controls.Add(this.btnRemoveTextReplacement);
      this.Controls.Add(this.btnAddTextReplacement);
      this.Controls.Add(this.lblStepTitle);
      this.Controls.Add(this.lblReplacementText);
      this.Controls.Add(this.lstReplaceExplicit);
      this.Controls.Add(this.tbTextReplacement);
      this.Controls.Add(this.lblTextToReplace);
      this.Controls.Add(this.tbTextTarget);
      this.Name = "ReplaceTextNormalizationStepControl";
      this.Size = new System.Drawing.Size(443, 196);
      ((System.ComponentModel.ISupportInitialize)(this.cbAbortAfterFirstMatch.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ListBox lstReplaceExplicit;
    private System.Windows.Forms.Label lblTextToReplace;
    private System.Windows.Forms.TextBox tbTextTarget;
    private System.Windows.Forms.TextBox tbTextReplacement;
    private System.Windows.Forms.Label lblReplacementText;
    private DevExpress.XtraEditors.SimpleButton btnAddTextReplacement;
    private DevExpress.XtraEditors.SimpleButton btnRemoveTextReplacement;
    private System.Windows.Forms.Label lblStepTitle;
    private DevExpress.XtraEditors.CheckEdit cbAbortAfterFirstMatch;
  }
}
