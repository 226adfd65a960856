namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  partial class LowerCaseNormalizationStepControl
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
      this.lblLowerCase = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // lblLowerCase
      // 
      this.lblLowerCase.AutoSize = true;
      this.lblLowerCase.Location = new System.Drawing.Point(12, 12);
      this.lblLowerCase.Name = "lblLowerCase";
      this.lblLowerCase.Size = new System.Drawing.Size(158, 13);
      this.lblLowerCase.TabIndex = 0;
      this.lblLowerCase.Text = "In Kleinbuchstaben umwandeln ";
      // 
      // LowerCaseNormalizationStepControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblLowerCase);
      this.Name = "LowerCaseNormalizationStepControl";
      this.Size = new System.Drawing.Size(360, 36);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblLowerCase;
  }
}
