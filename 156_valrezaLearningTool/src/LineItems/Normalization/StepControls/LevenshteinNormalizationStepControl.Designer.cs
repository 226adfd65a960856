namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  partial class LevenshteinNormalizationStepControl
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
      this.panel5 = new System.Windows.Forms.Panel();
      this.lblStepTitle = new System.Windows.Forms.Label();
      this.tlblLevenshteinValue = new System.Windows.Forms.Label();
      this.lblReferenceWord = new System.Windows.Forms.Label();
      this.lblAllowedCharDistance = new System.Windows.Forms.Label();
      this.lblLevenshteinValue = new System.Windows.Forms.Label();
      this.trbLevensteinValue = new DevExpress.XtraEditors.TrackBarControl();
      this.allowedCharDistance = new System.Windows.Forms.TextBox();
      this.tbLevenshteinReference = new System.Windows.Forms.TextBox();
      this.panel5.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trbLevensteinValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.trbLevensteinValue.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // panel5
      // 
      this.panel5.Controls.Add(this.lblStepTitle);
      this.panel5.Controls.Add(this.tlblLevenshteinValue);
      this.panel5.Controls.Add(this.lblReferenceWord);
      this.panel5.Controls.Add(this.lblAllowedCharDistance);
      this.panel5.Controls.Add(this.lblLevenshteinValue);
      this.panel5.Controls.Add(this.trbLevensteinValue);
      this.panel5.Controls.Add(this.allowedCharDistance);
      this.panel5.Controls.Add(this.tbLevenshteinReference);
      this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel5.Location = new System.Drawing.Point(0, 0);
      this.panel5.Name = "panel5";
      this.panel5.Size = new System.Drawing.Size(459, 169);
      this.panel5.TabIndex = 65;
      // 
      // lblStepTitle
      // 
      this.lblStepTitle.AutoSize = true;
      this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
      this.lblStepTitle.Name = "lblStepTitle";
      this.lblStepTitle.Size = new System.Drawing.Size(122, 13);
      this.lblStepTitle.TabIndex = 64;
      this.lblStepTitle.Text = "Textunschärfe erlauben";
      // 
      // tlblLevenshteinValue
      // 
      this.tlblLevenshteinValue.Location = new System.Drawing.Point(176, 87);
      this.tlblLevenshteinValue.Name = "tlblLevenshteinValue";
      this.tlblLevenshteinValue.Size = new System.Drawing.Size(47, 15);
      this.tlblLevenshteinValue.TabIndex = 63;
      // 
      // lblReferenceWord
      // 
      this.lblReferenceWord.AutoSize = true;
      this.lblReferenceWord.Location = new System.Drawing.Point(12, 36);
      this.lblReferenceWord.Name = "lblReferenceWord";
      this.lblReferenceWord.Size = new System.Drawing.Size(70, 13);
      this.lblReferenceWord.TabIndex = 61;
      this.lblReferenceWord.Text = "Referenzwort";
      // 
      // lblAllowedCharDistance
      // 
      this.lblAllowedCharDistance.AutoSize = true;
      this.lblAllowedCharDistance.Location = new System.Drawing.Point(239, 89);
      this.lblAllowedCharDistance.Name = "lblAllowedCharDistance";
      this.lblAllowedCharDistance.Size = new System.Drawing.Size(161, 13);
      this.lblAllowedCharDistance.TabIndex = 60;
      this.lblAllowedCharDistance.Text = "Erlaubte Abweichung in Zeichen";
      // 
      // lblLevenshteinValue
      // 
      this.lblLevenshteinValue.AutoSize = true;
      this.lblLevenshteinValue.Location = new System.Drawing.Point(12, 87);
      this.lblLevenshteinValue.Name = "lblLevenshteinValue";
      this.lblLevenshteinValue.Size = new System.Drawing.Size(158, 13);
      this.lblLevenshteinValue.TabIndex = 60;
      this.lblLevenshteinValue.Text = "Erlaubte Abweichung in Prozent";
      // 
      // trbLevensteinValue
      // 
      this.trbLevensteinValue.EditValue = 12;
      this.trbLevensteinValue.Location = new System.Drawing.Point(15, 103);
      this.trbLevensteinValue.Name = "trbLevensteinValue";
      this.trbLevensteinValue.Properties.Maximum = 50;
      this.trbLevensteinValue.Properties.Minimum = 1;
      this.trbLevensteinValue.Size = new System.Drawing.Size(221, 45);
      this.trbLevensteinValue.TabIndex = 24;
      this.trbLevensteinValue.Value = 12;
      this.trbLevensteinValue.ValueChanged += new System.EventHandler(this.trbLevensteinValue_ValueChanged);
      // 
      // allowedCharDistance
      // 
      this.allowedCharDistance.Location = new System.Drawing.Point(242, 119);
      this.allowedCharDistance.Name = "allowedCharDistance";
      this.allowedCharDistance.Size = new System.Drawing.Size(158, 20);
      this.allowedCharDistance.TabIndex = 59;
      this.allowedCharDistance.TextChanged += new System.EventHandler(this.allowedCharDistance_TextChanged);
      // 
      // tbLevenshteinReference
      // 
      this.tbLevenshteinReference.Location = new System.Drawing.Point(12, 54);
      this.tbLevenshteinReference.Name = "tbLevenshteinReference";
      this.tbLevenshteinReference.Size = new System.Drawing.Size(388, 20);
      this.tbLevenshteinReference.TabIndex = 59;
      this.tbLevenshteinReference.TextChanged += new System.EventHandler(this.tbLevenshteinReference_TextChanged);
      // 
      // LevenshteinNormalizationStepControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel5);
      this.Name = "LevenshteinNormalizationStepControl";
      this.Size = new System.Drawing.Size(459, 169);
      this.panel5.ResumeLayout(false);
      this.panel5.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trbLevensteinValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.trbLevensteinValue)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.Label lblReferenceWord;
    private System.Windows.Forms.Label lblLevenshteinValue;
    private DevExpress.XtraEditors.TrackBarControl trbLevensteinValue;
    private System.Windows.Forms.TextBox tbLevenshteinReference;
    private System.Windows.Forms.Label tlblLevenshteinValue;
    private System.Windows.Forms.Label lblStepTitle;
    private System.Windows.Forms.Label lblAllowedCharDistance;
    private System.Windows.Forms.TextBox allowedCharDistance;
  }
}
