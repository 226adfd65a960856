/*
 * Lets the user edit a DateTimeFormatProvider's format mask and test it. Initialize stores the
 * format, and setting the mask text raises txtMask_TextChanged. That handler writes the mask into
 * the provider, formats the picker's date with it and shows the result as a sample. An empty mask
 * or an empty formatted result marks the text box with an error and sets HasErrors, while a
 * successful sample clears both and is saved as the provider's Sample. Changing the picker's date
 * reruns the same check.
 */
namespace valreza.LearningTool.UI.CI.Format
{
  using valreza.CaptureThis.Common.Presentation;
  using valreza.CaptureIntelligence.Services.FormatProvider;
  using valreza.Learning.CI.Formats;
  using valreza.Learning.Domain.Entities.CI;
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;

  /// <summary>
  /// UserControl Klasse zur Definition des Datums Formats.
  /// </summary>
  public class DateControl : ControlBase, ICiFormatControl
  {
    private Format format = null;
    private WorkingObject workingObject = null;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox txtMask;
    private System.Windows.Forms.DateTimePicker dateTimePicker1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtSample;
    private System.Windows.Forms.Label label3;
    private ErrorProvider errorProvider1;
    /// <summary>
    /// Provider taken from the format in Initialize. The handlers assume it has been set.
    /// </summary>
    private DateTimeFormatProvider dateFormat = null;
    private bool hasErrors = false;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="DateControl" /> Klasse.
    /// </summary>
    public DateControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Reagiert auf ändern des Anzeige Formates und prüft ob wir ein Gültiges Format erzeugen.
    /// </summary>
    /// <param name="sender">Objekt das Event ausgelöst hat.</param>
    /// <param name="e"><see cref="System.EventArgs" /> der Operation.</param>
    private void txtMask_TextChanged(object sender, System.EventArgs e)
    {
      // An empty mask is rejected before it reaches the provider, so the provider keeps its
      // previous FormatString.
      if (string.IsNullOrEmpty(this.txtMask.Text))
      {
        this.errorProvider1.SetError(this.txtMask, "Das Format das Sie eingegeben haben ist ungültig");
        this.hasErrors = true;
      }
      else
      {
        this.dateFormat.FormatString = this.txtMask.Text;
        string sample = this.dateFormat.ToString(this.dateTimePicker1.Value);
        // An empty string from the provider is treated the same as an invalid mask.
        if (!string.IsNullOrEmpty(sample))
        { 
          this.txtSample.Text = sample;
          // The displayed sample is stored on the provider alongside the mask that produced it.
          this.dateFormat.Sample = this.txtSample.Text;
          this.hasErrors = false;
          // Setting an empty message removes the error icon from the text box.
          this.errorProvider1.SetError(this.txtMask, string.Empty);
        }
        else
        {
          this.hasErrors = true;
          this.errorProvider1.SetError(this.txtMask, "Das Format das Sie eingegeben haben ist ungültig");
        }
      }
    }

    /// <summary>
    /// Wird aufgerufen wenn das UserControl das Format setzten soll.
    /// </summary>
    /// <param name="workingObject">Working Object.</param>
    /// <param name="format">CI Format.</param>
    public void Initialize(object workingObject, Format format)
    {
      this.format = format;

      this.dateFormat = format.FormatProvider as DateTimeFormatProvider;

      // Assigning the mask raises TextChanged when the text differs, which validates the mask and
      // fills the sample.
      this.txtMask.Text = (format.FormatProvider as DateTimeFormatProvider).FormatString;
      this.chkInvariant.Checked = this.dateFormat.InvariantCulture;
    }

    /// <summary>
    /// Gibt einen Wert zurück, der angibt, ob Fehler ausstehen.
    /// </summary>
    public bool HasErrors
    {
      get
      {
        return this.hasErrors;
      }
      set
      {
        this.hasErrors = value;
      }
    }

    private void dateTimePicker1_ValueChanged(object sender, System.EventArgs e)
    {
      // The handler ignores its arguments, so passing null is enough to rerun validation against
      // the new date.
      this.txtMask_TextChanged(null, null);
    }

    private void chkInvariant_CheckedChanged(object sender, System.EventArgs e)
    {
      this.dateFormat.InvariantCulture = this.chkInvariant.Checked;
    }

    #region Vom Komponenten-Designer generierter Code
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.label1 = new System.Windows.Forms.Label();
      this.txtMask = new System.Windows.Forms.TextBox();
      this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
      this.label2 = new System.Windows.Forms.Label();
      this.txtSample = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.chkInvariant = new DevExpress.XtraEditors.CheckEdit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 5);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(77, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Format Maske:";
      // 
      // txtMask
      // 
      this.txtMask.Location = new System.Drawing.Point(12, 22);
      this.txtMask.Name = "txtMask";
      this.txtMask.Size = new System.Drawing.Size(200, 20);
      this.txtMask.TabIndex = 1;
      this.txtMask.TextChanged += new System.EventHandler(this.txtMask_TextChanged);
      // 
      // dateTimePicker1
      // 
      this.dateTimePicker1.Location = new System.Drawing.Point(12, 59);
      this.dateTimePicker1.Name = "dateTimePicker1";
      this.dateTimePicker1.Size = new System.Drawing.Size(200, 20);
      this.dateTimePicker1.TabIndex = 2;
      this.dateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 43);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(74, 13);
      this.label2.TabIndex = 3;
      this.label2.Text = "Format testen:";
      // 
      // txtSample
      // 
      this.txtSample.Enabled = false;
      this.txtSample.Location = new System.Drawing.Point(12, 100);
      this.txtSample.Name = "txtSample";
      this.txtSample.Size = new System.Drawing.Size(200, 20);
      this.txtSample.TabIndex = 4;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(9, 84);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(100, 13);
      this.label3.TabIndex = 5;
      this.label3.Text = "Beispiel (Übersetzt):";
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // chkInvariant
      // 
      this.chkInvariant.AutoSize = true;
      this.chkInvariant.Location = new System.Drawing.Point(12, 126);
      this.chkInvariant.Name = "chkInvariant";
      this.chkInvariant.Size = new System.Drawing.Size(159, 17);
      this.chkInvariant.TabIndex = 19;
      this.chkInvariant.Text = "Invariante Kultur verwenden";
      this.chkInvariant.CheckedChanged += new System.EventHandler(this.chkInvariant_CheckedChanged);
      // 
      // DateControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chkInvariant);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.txtSample);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.dateTimePicker1);
      this.Controls.Add(this.txtMask);
      this.Controls.Add(this.label1);
      this.Name = "DateControl";
      this.Size = new System.Drawing.Size(222, 153);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion


    private DevExpress.XtraEditors.CheckEdit chkInvariant;
  }
}
